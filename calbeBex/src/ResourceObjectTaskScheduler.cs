/*
 * Serializable record of one scheduled task: its location, action, run times and trigger type. The
 * full constructor also builds TriggerDisplay, a readable summary of the trigger. Example: with
 * Trigger "Weekly" and a NextRunTime on a Tuesday at 3:00 PM in an en-US culture, the summary
 * reads "Weekly starting at Tuesday at 3:00 PM".
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using System;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectTaskScheduler
    {
        public String TaskPath;
        public String TaskName;
        public String TaskAction;
        public DateTime LastRunTime;
        public DateTime NextRunTime;

        public String Trigger;
        public String TriggerDisplay;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectTaskScheduler() 
        { 

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectTaskScheduler(String TaskPath, String TaskName, String TaskAction, DateTime LastRunTime, DateTime NextRunTime, String Trigger)
        {
            this.TaskPath = TaskPath;
            this.TaskName = TaskName;
            this.TaskAction = TaskAction;
            this.LastRunTime = LastRunTime;
            this.NextRunTime = NextRunTime;
            this.Trigger = Trigger;
           
            // A null Trigger throws on ToLower and is caught here, leaving TriggerDisplay null.
            // Trigger names that match no branch also leave it null.
            try
            {
                // "Once" is shown only when NextRunTime's text does not contain the default
                // DateTime text; the other date branches drop just the time part in that case.
                if (Trigger.ToLower() == "Once".ToLower() && !NextRunTime.ToString().Contains("1/1/0001 12:00:00 AM"))
                {
                    this.TriggerDisplay = "One time starting at " + NextRunTime.ToShortDateString() + " at " + NextRunTime.ToShortTimeString();
                }
                // This starts a new if chain, separate from the "Once" test above, and every
                // comparison is case-insensitive.
                if (Trigger.ToLower() == "Daily".ToLower())
                {
                    this.TriggerDisplay = "Daily starting at " + (!NextRunTime.ToString().Contains("1/1/0001 12:00:00 AM") ? " at " + NextRunTime.ToShortTimeString() : "");
                }
                else if (Trigger.ToLower() == "Weekly".ToLower())
                {
                    this.TriggerDisplay = "Weekly starting at " + (!NextRunTime.ToString().Contains("1/1/0001 12:00:00 AM") ? NextRunTime.DayOfWeek + " at " + NextRunTime.ToShortTimeString() : "");
                }
                else if (Trigger.ToLower() == "Monthly".ToLower() || Trigger.ToLower() == "MonthlyDOW".ToLower())
                {
                    this.TriggerDisplay = "Monthly starting on " + (!NextRunTime.ToString().Contains("1/1/0001 12:00:00 AM") ? NextRunTime.DayOfWeek + " at " + NextRunTime.ToShortTimeString() : "");
                }
                else if (Trigger.ToLower() == "RegistrationTime".ToLower())
                {
                    this.TriggerDisplay = "Registering starting at " + (!NextRunTime.ToString().Contains("1/1/0001 12:00:00 AM") ? NextRunTime.DayOfWeek + " at " + NextRunTime.ToShortTimeString() : "");
                }
                else if (Trigger.ToLower() == "Logon".ToLower())
                {
                    // Event-based triggers get fixed text with no time.
                    this.TriggerDisplay = "Logon";
                }
                else if (Trigger.ToLower() == "BootTime".ToLower())
                {
                    this.TriggerDisplay = "Boot";
                }
                else if (Trigger.ToLower() == "SessionStateChange".ToLower())
                {
                    this.TriggerDisplay = "Change in account logon/logoff";
                }
                else if (Trigger.ToLower() == "IdleTrigger".ToLower())
                {
                    this.TriggerDisplay = "When computer is idle for set time";
                }
            }
            catch { }
        }
    }
}
