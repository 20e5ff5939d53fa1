using System;
using System.Diagnostics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the console program's Main with piped input, as a user at its menu would, against
    /// the stand-in cloud service. The menu ends with a full scan (choice 1), so one run serves.
    /// </summary>
    public class ConsoleProgramTests
    {
        private static readonly Lazy<string> Output = new Lazy<string>(() =>
            Programs.Run("herdProtectScanCmd", new string[0], "7\n" + Process.GetCurrentProcess().Id + "\n7\n0\nscan please\n4\n1\n"));

        [Fact]
        public void GetFileDataListsAProcessAndRejectsABadPid()
        {
            string pidBlock = Output.Value.Substring(Output.Value.IndexOf("  PID: " + Process.GetCurrentProcess().Id));
            Assert.StartsWith("  PID: " + Process.GetCurrentProcess().Id + Environment.NewLine + "  File: " + ProcessesUtilsPath(), pidBlock);
            Assert.Contains("  OK: " + typeof(calbeBex.Manager).Assembly.Location, pidBlock);
            Assert.Contains("FAILS: Invalid PID", Output.Value);
        }

        [Fact]
        public void AnInvalidChoiceIsReported()
        {
            Assert.Contains("ERROR: Invalid Input", Output.Value);
        }

        [Fact]
        public void NetworkStackTestReachesTheService()
        {
            Assert.Contains("SUCCESS: Network Stack test succeeded.", Output.Value);
        }

        [Fact]
        public void FullScanCompletesWithItsStatistics()
        {
            string results = Output.Value.Substring(Output.Value.IndexOf("Script Results:"));
            Assert.Contains("The machine appears to be CLEAN.", results);
            Assert.Matches("Processes Scanned: [1-9]", results);
            Assert.Matches("Files Scanned: [1-9]", results);
            Assert.Contains("Number of Files Sent for Analysis:", results);
        }

        private static string ProcessesUtilsPath()
        {
            return calbeBex.Utilities.ProcessesUtils.getFilePathFromPID(Process.GetCurrentProcess().Id);
        }
    }
}
