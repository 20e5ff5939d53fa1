/*
 * Polls the running processes on a System.Threading.Timer and keeps a per-PID ProcessObject record
 * for each one it has seen. Each pass lists the current processes through ProcessesUtils and
 * compares them with _ActivePIDs. PIDs that have disappeared are marked exited. New PIDs get a
 * ProcessObject built from process, WMI and service data. Known PIDs have their file objects' scan
 * statuses re-queued or settled with ScanManager. Until the first pass finishes (UpdateCount 0),
 * only the load started, progress and completed events fire; after that, per-process started,
 * exited and updated events fire instead. updateScanObject and updateScanObjectsStatus set the
 * Updated flag on records, and a later pass turns that flag into ProcessUpdatedEvent.
 * locker_ActivePIDs guards the PID list and locker_ProcessObjects guards the record dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using calbeBex.Utilities;

namespace calbeBex
{
    /// <summary>
    /// This class represents the ProcessManager
    /// </summary>
    public static class ProcessManager
    {
        /// <summary>
        /// Set by start and stop only; nothing in this class reads it to decide whether a pass
        /// runs.
        /// </summary>
        internal static bool IsRunning = false;
        /// <summary>
        /// Stamped with the local time at the end of every pass that reaches its last step.
        /// </summary>
        internal static DateTime LastUpdate = DateTime.MinValue;
        /// <summary>
        /// Zero means the first pass is still running; it switches the class from load-progress
        /// events to per-process events. It is incremented only after a pass completes, so the
        /// first pass keeps raising load events throughout.
        /// </summary>
        internal static long UpdateCount = 0;

        /// <summary>
        /// Separate lock objects let PID list readers and record dictionary readers proceed without
        /// waiting on each other.
        /// </summary>
        private static readonly object locker_ActivePIDs = new object();
        private static readonly object locker_ProcessObjects = new object();
        /// <summary>
        /// PIDs currently considered alive. A PID is added only once its ProcessObject is stored,
        /// and removed by onProcessExited.
        /// </summary>
        private static List<int> _ActivePIDs = new List<int>();
        /// <summary>
        /// Records stay here after their process exits, with PID_ExitTime set. A later process that
        /// reuses the PID replaces the old record.
        /// </summary>
        internal static Dictionary<int, ProcessObject> ProcessObjects = new Dictionary<int, ProcessObject>();

        #region LoadStartedEvent

        /// <summary>
        /// Subscribers are called at the start of the first pass only.
        /// </summary>
        internal delegate void LoadStartedEventHandler();
        /// <summary>
        /// Backing delegate; the timer code invokes this field directly rather than the event.
        /// </summary>
        private static LoadStartedEventHandler _LoadStartedEvent;
        /// <summary>
        /// Custom accessors update the backing field without a lock by using a compare-and-swap
        /// loop; the other events below use the same pattern.
        /// </summary>
        internal static event LoadStartedEventHandler LoadStartedEvent
        {
            add
            {
                // Snapshot of the current invocation list that the first attempt builds on.
                LoadStartedEventHandler LoadStartedEventHandler_Temp = _LoadStartedEvent;
                LoadStartedEventHandler LoadStartedEventHandler_Comparer;

                do
                {
                    // Each retry starts from whatever value CompareExchange last found in the
                    // field.
                    LoadStartedEventHandler_Comparer = LoadStartedEventHandler_Temp;
                    LoadStartedEventHandler LoadStartedEventHandler_Combined = (LoadStartedEventHandler)Delegate.Combine(LoadStartedEventHandler_Comparer, value);
                    // Writes the combined delegate only if the field still holds the snapshot, and
                    // returns the value it found; a mismatch means another thread changed the
                    // field first, so the loop retries.
                    LoadStartedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<LoadStartedEventHandler>(ref _LoadStartedEvent, LoadStartedEventHandler_Combined, LoadStartedEventHandler_Comparer);
                } while (LoadStartedEventHandler_Temp != LoadStartedEventHandler_Comparer);
            }
            remove
            {
                // Removal mirrors add: Delegate.Remove on a snapshot, retried until no other
                // thread has changed the field in between.
                LoadStartedEventHandler LoadStartedEventHandler_Temp = _LoadStartedEvent;
                LoadStartedEventHandler LoadStartedEventHandler_Comparer;

                do
                {
                    LoadStartedEventHandler_Comparer = LoadStartedEventHandler_Temp;
                    LoadStartedEventHandler LoadStartedEventHandler_Removed = (LoadStartedEventHandler)Delegate.Remove(LoadStartedEventHandler_Comparer, value);
                    // Delegate.Remove returns the list unchanged when the handler is absent, so
                    // removing an unknown handler still ends the loop after one swap.
                    LoadStartedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<LoadStartedEventHandler>(ref _LoadStartedEvent, LoadStartedEventHandler_Removed, LoadStartedEventHandler_Comparer);
                } while (LoadStartedEventHandler_Temp != LoadStartedEventHandler_Comparer);
            }

        }

        #endregion

        #region LoadCompletedEvent

        /// <summary>
        /// Raised once, at the end of the first pass, after every listed process has been handled.
        /// </summary>
        internal delegate void LoadCompletedEventHandler();
        private static LoadCompletedEventHandler _LoadCompletedEvent;
        /// <summary>
        /// Uses the same lock-free add/remove loop as LoadStartedEvent.
        /// </summary>
        internal static event LoadCompletedEventHandler LoadCompletedEvent
        {
            add
            {
                LoadCompletedEventHandler LoadCompletedEventHandler_Temp = _LoadCompletedEvent;
                LoadCompletedEventHandler LoadCompletedEventHandler_Comparer;

                do
                {
                    LoadCompletedEventHandler_Comparer = LoadCompletedEventHandler_Temp;
                    LoadCompletedEventHandler LoadCompletedEventHandler_Combined = (LoadCompletedEventHandler)Delegate.Combine(LoadCompletedEventHandler_Comparer, value);
                    LoadCompletedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<LoadCompletedEventHandler>(ref _LoadCompletedEvent, LoadCompletedEventHandler_Combined, LoadCompletedEventHandler_Comparer);
                } while (LoadCompletedEventHandler_Temp != LoadCompletedEventHandler_Comparer);
            }
            remove
            {
                LoadCompletedEventHandler LoadCompletedEventHandler_Temp = _LoadCompletedEvent;
                LoadCompletedEventHandler LoadCompletedEventHandler_Comparer;

                do
                {
                    LoadCompletedEventHandler_Comparer = LoadCompletedEventHandler_Temp;
                    LoadCompletedEventHandler LoadCompletedEventHandler_Removed = (LoadCompletedEventHandler)Delegate.Remove(LoadCompletedEventHandler_Comparer, value);
                    LoadCompletedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<LoadCompletedEventHandler>(ref _LoadCompletedEvent, LoadCompletedEventHandler_Removed, LoadCompletedEventHandler_Comparer);
                } while (LoadCompletedEventHandler_Temp != LoadCompletedEventHandler_Comparer);
            }

        }

        #endregion

        #region LoadProgressEvent

        /// <summary>
        /// Progress runs from 0 to 100. The first pass reports 0 before the WMI query, 15 after the
        /// queries, and then scales through the process list up to 100.
        /// </summary>
        internal delegate void LoadProgressEventHandler(int pgBarPrcnt, string Msgtxt);
        private static LoadProgressEventHandler _LoadProgressEvent;
        /// <summary>
        /// Uses the same lock-free add/remove loop as the other events.
        /// </summary>
        internal static event LoadProgressEventHandler LoadProgressEvent
        {
            add
            {
                LoadProgressEventHandler LoadProgressEventHandler_Temp = _LoadProgressEvent;
                LoadProgressEventHandler LoadProgressEventHandler_Comparer;

                do
                {
                    LoadProgressEventHandler_Comparer = LoadProgressEventHandler_Temp;
                    LoadProgressEventHandler LoadProgressEventHandler_Combined = (LoadProgressEventHandler)Delegate.Combine(LoadProgressEventHandler_Comparer, value);
                    LoadProgressEventHandler_Temp = System.Threading.Interlocked.CompareExchange<LoadProgressEventHandler>(ref _LoadProgressEvent, LoadProgressEventHandler_Combined, LoadProgressEventHandler_Comparer);
                } while (LoadProgressEventHandler_Temp != LoadProgressEventHandler_Comparer);
            }
            remove
            {
                LoadProgressEventHandler LoadProgressEventHandler_Temp = _LoadProgressEvent;
                LoadProgressEventHandler LoadProgressEventHandler_Comparer;

                do
                {
                    LoadProgressEventHandler_Comparer = LoadProgressEventHandler_Temp;
                    LoadProgressEventHandler LoadProgressEventHandler_Removed = (LoadProgressEventHandler)Delegate.Remove(LoadProgressEventHandler_Comparer, value);
                    LoadProgressEventHandler_Temp = System.Threading.Interlocked.CompareExchange<LoadProgressEventHandler>(ref _LoadProgressEvent, LoadProgressEventHandler_Removed, LoadProgressEventHandler_Comparer);
                } while (LoadProgressEventHandler_Temp != LoadProgressEventHandler_Comparer);
            }

        }

        #endregion

        #region ProcessStartedEvent

        /// <summary>
        /// Receives the PID of a process first seen after the first pass has completed.
        /// </summary>
        internal delegate void ProcessStartedEventHandler(int pid);
        private static ProcessStartedEventHandler _ProcessStartedEvent;
        /// <summary>
        /// Uses the same lock-free add/remove loop as the other events.
        /// </summary>
        internal static event ProcessStartedEventHandler ProcessStartedEvent
        {
            add
            {
                ProcessStartedEventHandler ProcessStartedEventHandler_Temp = _ProcessStartedEvent;
                ProcessStartedEventHandler ProcessStartedEventHandler_Comparer;

                do
                {
                    ProcessStartedEventHandler_Comparer = ProcessStartedEventHandler_Temp;
                    ProcessStartedEventHandler ProcessStartedEventHandler_Combined = (ProcessStartedEventHandler)Delegate.Combine(ProcessStartedEventHandler_Comparer, value);
                    ProcessStartedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<ProcessStartedEventHandler>(ref _ProcessStartedEvent, ProcessStartedEventHandler_Combined, ProcessStartedEventHandler_Comparer);
                } while (ProcessStartedEventHandler_Temp != ProcessStartedEventHandler_Comparer);
            }
            remove
            {
                ProcessStartedEventHandler ProcessStartedEventHandler_Temp = _ProcessStartedEvent;
                ProcessStartedEventHandler ProcessStartedEventHandler_Comparer;

                do
                {
                    ProcessStartedEventHandler_Comparer = ProcessStartedEventHandler_Temp;
                    ProcessStartedEventHandler ProcessStartedEventHandler_Removed = (ProcessStartedEventHandler)Delegate.Remove(ProcessStartedEventHandler_Comparer, value);
                    ProcessStartedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<ProcessStartedEventHandler>(ref _ProcessStartedEvent, ProcessStartedEventHandler_Removed, ProcessStartedEventHandler_Comparer);
                } while (ProcessStartedEventHandler_Temp != ProcessStartedEventHandler_Comparer);
            }

        }

        #endregion

        #region ProcessExitedEvent

        /// <summary>
        /// Receives the PID of a tracked process that is no longer listed or has exited; raised
        /// only after the first pass.
        /// </summary>
        internal delegate void ProcessExitedEventHandler(int pid);
        private static ProcessExitedEventHandler _ProcessExitedEvent;
        /// <summary>
        /// Uses the same lock-free add/remove loop as the other events.
        /// </summary>
        internal static event ProcessExitedEventHandler ProcessExitedEvent
        {
            add
            {
                ProcessExitedEventHandler ProcessExitedEventHandler_Temp = _ProcessExitedEvent;
                ProcessExitedEventHandler ProcessExitedEventHandler_Comparer;

                do
                {
                    ProcessExitedEventHandler_Comparer = ProcessExitedEventHandler_Temp;
                    ProcessExitedEventHandler ProcessExitedEventHandler_Combined = (ProcessExitedEventHandler)Delegate.Combine(ProcessExitedEventHandler_Comparer, value);
                    ProcessExitedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<ProcessExitedEventHandler>(ref _ProcessExitedEvent, ProcessExitedEventHandler_Combined, ProcessExitedEventHandler_Comparer);
                } while (ProcessExitedEventHandler_Temp != ProcessExitedEventHandler_Comparer);
            }
            remove
            {
                ProcessExitedEventHandler ProcessExitedEventHandler_Temp = _ProcessExitedEvent;
                ProcessExitedEventHandler ProcessExitedEventHandler_Comparer;

                do
                {
                    ProcessExitedEventHandler_Comparer = ProcessExitedEventHandler_Temp;
                    ProcessExitedEventHandler ProcessExitedEventHandler_Removed = (ProcessExitedEventHandler)Delegate.Remove(ProcessExitedEventHandler_Comparer, value);
                    ProcessExitedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<ProcessExitedEventHandler>(ref _ProcessExitedEvent, ProcessExitedEventHandler_Removed, ProcessExitedEventHandler_Comparer);
                } while (ProcessExitedEventHandler_Temp != ProcessExitedEventHandler_Comparer);
            }

        }

        #endregion

        #region ProcessUpdatedEvent

        /// <summary>
        /// Receives the PID of a known process whose record had its Updated flag set or whose scan
        /// statuses changed during a pass.
        /// </summary>
        internal delegate void ProcessUpdatedEventHandler(int pid);
        private static ProcessUpdatedEventHandler _ProcessUpdatedEvent;
        /// <summary>
        /// Uses the same lock-free add/remove loop as the other events.
        /// </summary>
        internal static event ProcessUpdatedEventHandler ProcessUpdatedEvent
        {
            add
            {
                ProcessUpdatedEventHandler ProcessUpdatedEventHandler_Temp = _ProcessUpdatedEvent;
                ProcessUpdatedEventHandler ProcessUpdatedEventHandler_Comparer;

                do
                {
                    ProcessUpdatedEventHandler_Comparer = ProcessUpdatedEventHandler_Temp;
                    ProcessUpdatedEventHandler ProcessUpdatedEventHandler_Combined = (ProcessUpdatedEventHandler)Delegate.Combine(ProcessUpdatedEventHandler_Comparer, value);
                    ProcessUpdatedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<ProcessUpdatedEventHandler>(ref _ProcessUpdatedEvent, ProcessUpdatedEventHandler_Combined, ProcessUpdatedEventHandler_Comparer);
                } while (ProcessUpdatedEventHandler_Temp != ProcessUpdatedEventHandler_Comparer);
            }
            remove
            {
                ProcessUpdatedEventHandler ProcessUpdatedEventHandler_Temp = _ProcessUpdatedEvent;
                ProcessUpdatedEventHandler ProcessUpdatedEventHandler_Comparer;

                do
                {
                    ProcessUpdatedEventHandler_Comparer = ProcessUpdatedEventHandler_Temp;
                    ProcessUpdatedEventHandler ProcessUpdatedEventHandler_Removed = (ProcessUpdatedEventHandler)Delegate.Remove(ProcessUpdatedEventHandler_Comparer, value);
                    ProcessUpdatedEventHandler_Temp = System.Threading.Interlocked.CompareExchange<ProcessUpdatedEventHandler>(ref _ProcessUpdatedEvent, ProcessUpdatedEventHandler_Removed, ProcessUpdatedEventHandler_Comparer);
                } while (ProcessUpdatedEventHandler_Temp != ProcessUpdatedEventHandler_Comparer);
            }

        }

        #endregion

        /// <summary>
        /// Builds a new list while holding the lock, so callers can enumerate the result while the
        /// timer thread adds or removes PIDs.
        /// </summary>
        internal static List<int> ActivePIDs { get { List<int> lstCopy; lock (locker_ActivePIDs) { lstCopy = ObjectUtils.Clone(_ActivePIDs).ToList(); } return lstCopy; } }
        /// <summary>
        /// Membership test taken under the same lock as the writers.
        /// </summary>
        internal static bool existActivePIDs(int pid) { bool result = false; lock (locker_ActivePIDs) { result = _ActivePIDs.Contains(pid); } return result; }

        /// <summary>
        /// Null while stopped; OnProcessTimerUpdate checks this field to know whether to run a
        /// pass.
        /// </summary>
        private static System.Threading.Timer threadProcessTimer = null;
        /// <summary>
        /// Period in milliseconds (30000 = 30 s). It is read at start and again each time a pass
        /// re-arms the timer, so a change takes effect after the current pass.
        /// </summary>
        internal static int threadProcessTimerPeriod = 30000;

        #region start/stop

        /// <summary>
        /// This starts the ProcessManager object.
        /// </summary>
        public static void start()
        {
            // The due time of 0 makes the first pass run at once on a thread-pool thread.
            ProcessManager.IsRunning = true;

            // start the timer
            threadProcessTimer = new System.Threading.Timer(OnProcessTimerUpdate, null, 0, threadProcessTimerPeriod);
        }

        /// <summary>
        /// This stops the ProcessManager object
        /// </summary>
        public static void stop()
        {
            // Cleared before the timer is torn down; a pass already running continues to
            // completion.
            ProcessManager.IsRunning = false;

            // stop the timer
            if (threadProcessTimer != null)
            {
                // Infinite due time and period (-1) stop further callbacks before Dispose releases
                // the timer.
                threadProcessTimer.Change(-1, -1);
                threadProcessTimer.Dispose();
                // Clearing the reference makes a running pass skip its re-arm and makes any late
                // callback return immediately.
                threadProcessTimer = null;
            }
        }

        #endregion

        #region OnProcessTimerUpdate

        /// <summary>
        /// One polling pass, run on a thread-pool thread by the timer. Exited PIDs are handled
        /// first, then WMI and service data is fetched if any PID is new, then each listed process
        /// is either recorded as new or checked for scan updates. The pass ends by re-arming the
        /// timer and updating the counters.
        /// </summary>
        internal static void OnProcessTimerUpdate(object InCallback)
        {
            // A null timer means stop has run, so the pass does nothing.
            if (threadProcessTimer == null) return;
            // Suspends the timer for the duration of the pass, so a pass that takes longer than
            // the period cannot overlap the next one; the timer is re-armed at the end.
            threadProcessTimer.Change(-1, -1);

            if (ProcessManager.UpdateCount == 0)
            {
                // First pass only, raised before any data is collected.
                if (ProcessManager._LoadStartedEvent != null) { ProcessManager._LoadStartedEvent(); }
            }

            Dictionary<int, string> dicProcessCommandLines = null;
            Dictionary<int, List<string>> dicProcessServices = null;
            List<int> ProcessIDs = new List<int>();

            // These Process objects are used for the whole pass and disposed one by one in the
            // main loop.
            List<Process> ProcessesEx = ProcessesUtils.getProcessesEx();
            foreach (Process p in ProcessesEx)
            {
                ProcessIDs.Add(p.Id);
            }

            // Exited PIDs are collected into a separate list before handling, because
            // onProcessExited removes entries from _ActivePIDs and that list cannot change while
            // it is being enumerated.
            List<int> lstExitedPIDs = new List<int>();
            foreach (int PID in ProcessManager._ActivePIDs)
            {
                if (!ProcessIDs.Contains(PID))
                {
                    lstExitedPIDs.Add(PID);
                }
            }
            foreach (int PID in lstExitedPIDs)
            {
                onProcessExited(PID);
            }

            // A PID counts as new when it is not yet in _ActivePIDs, including a PID that was
            // skipped by an exception in an earlier pass.
            List<int> lstNewPIDs = new List<int>();
            foreach (int PID in ProcessIDs)
            {
                if (!ProcessManager._ActivePIDs.Contains(PID))
                {
                    lstNewPIDs.Add(PID);
                }
            }
            // The WMI and service queries run only when at least one PID is new. If they are
            // skipped or throw, both dictionaries stay null.
            if (lstNewPIDs.Count > 0)
            {
                try
                {
                    if (ProcessManager.UpdateCount == 0)
                    {
                        // Progress 0 is reported only on the first pass, before the command-line
                        // query.
                        if (ProcessManager._LoadProgressEvent != null) { ProcessManager._LoadProgressEvent(0, "Querying WMI for process command lines..."); }
                    }
                    dicProcessCommandLines = ProcessesUtils.getProcessCommandLinesWMI();
                    dicProcessServices = ProcessesUtils.getProcessServices();
                }
                catch (Exception) { }
            }

            if (ProcessManager.UpdateCount == 0)
            {
                // Progress 15 marks the end of the query stage; the per-process loop covers the
                // remaining 85 points.
                if (ProcessManager._LoadProgressEvent != null) { ProcessManager._LoadProgressEvent(15, "Processing data from queries..."); }
            }

            // Per-process share of the remaining 85 points. For example, with 170 processes each
            // counts 0.5, so the 10th reports (int)(10*0.5)+15 = 20 and the 170th reports 100;
            // Math.Min caps the value at 100.
            float fProgressPercentage = 85f / ProcessesEx.Count;
            int iCurrentProcess = 0;
            ProcessObject ProcObject;
            foreach (Process p in ProcessesEx)
            {
                iCurrentProcess++;
                if (ProcessManager.UpdateCount == 0)
                {
                    // Reported only on the first pass, once per listed process, including
                    // processes that are already known.
                    if (ProcessManager._LoadProgressEvent != null) { ProcessManager._LoadProgressEvent((int)Math.Min((int)(iCurrentProcess * fProgressPercentage) + 15, 100), "Processing data for process: " + p.Id); }
                }

                // Unknown PIDs get a new record; known PIDs go to the scan-status check in the
                // else branch.
                if (!ProcessManager._ActivePIDs.Contains(p.Id))
                {
                    // A process that has exited since it was listed goes to onProcessExited. For a
                    // new PID, that only stamps an exit time on any old record that shares the
                    // PID.
                    if (p != null && !p.HasExited)
                    {
                        // Any exception while reading process details skips this process for this
                        // pass. Its PID is not added, so the next pass treats it as new again.
                        try
                        {
                            // The command line comes from the WMI dictionary, or an empty string
                            // when this PID is missing from it.
                            ProcObject = new ProcessObject(p, dicProcessCommandLines.ContainsKey(p.Id) ? dicProcessCommandLines[p.Id] : "");
                            ProcObject.PID_StartTime = p.StartTime;
                            ProcObject.PID_Parent = ProcessesUtils.getProcessParentPID(p);
                            ProcObject.PID_Owner = ProcessesUtils.getProcessOwner(p);
                            // An empty owner string is recorded as SYSTEM.
                            if (ProcObject.PID_Owner.Length == 0) { ProcObject.PID_Owner = "SYSTEM"; }
                            ProcObject.PID_IntegrityLevel = ProcessesUtils.getProcessIntegrityLevel(p);
                            ProcObject.PID_BasePriority = p.BasePriority;
                            ProcObject.PID_PriorityClass = (int)p.PriorityClass;
                            ProcObject.PID_PriorityBoostEnabled = p.PriorityBoostEnabled;
                            // Defaults to the main window title; the branch below can replace it.
                            ProcObject.PID_WindowTitle = p.MainWindowTitle;

                            // check if this is iexplore, then get tab names
                            if (ProcObject.MainModule.FileName.ToLower() == "iexplore.exe" && ProcObject.MainModule.FilePublisher.ToLower().Contains("microsoft"))
                            {
                                // get the tabs
                                Dictionary<int, string> dicHostsPID = WebBrowserUtils.getInternetExplorerTabs();
                                if (dicHostsPID.ContainsKey(p.Id))
                                {
                                    ProcObject.PID_WindowTitle = dicHostsPID[p.Id];
                                }
                            }

                            // check if the process is run as a service
                            if (dicProcessServices.ContainsKey(p.Id))
                            {
                                ProcObject.PID_Service = true;
                                ProcObject.PID_Services = dicProcessServices[p.Id];
                            }
                            else
                            {
                                // detecting svchosts services is buggy
                                // try to detect instead if the process is ran as a service
                                // by checking if the process is ran as SYSTEM, LOCAL SERVICE or NETWORK SERVICE accounts
                                if (p.ProcessName == "svchost" && (ProcObject.PID_Owner.ToUpper() == "SYSTEM" || ProcObject.PID_Owner.ToUpper() == "LOCAL SERVICE" || ProcObject.PID_Owner.ToUpper() == "NETWORK SERVICE"))
                                {
                                    ProcObject.PID_Service = true;
                                    ProcObject.PID_Services = new List<string>();
                                }
                                else
                                {
                                    // try to detect the process by PID via services using unmanaged api
                                    if (ProcessesUtils.isProcessService(p.Id))
                                    {
                                        ProcObject.PID_Service = true;
                                        ProcObject.PID_Services = new List<string>();
                                    }
                                }
                            }

                            // Registration happens only after every detail above has been read
                            // without error; the PID goes into the list first and the record
                            // second.
                            lock (locker_ActivePIDs) { ProcessManager._ActivePIDs.Add(p.Id); }
                            lock (locker_ProcessObjects)
                            {
                                // Removes a record left by an earlier process with the same PID,
                                // so Add cannot throw on a duplicate key.
                                if (ProcessManager.ProcessObjects.ContainsKey(p.Id))
                                {
                                    ProcessManager.ProcessObjects.Remove(p.Id);
                                }
                                ProcessManager.ProcessObjects.Add(p.Id, ProcObject);
                            }

                            // Processes found during the first pass are reported through the load
                            // events, not this one.
                            if (ProcessManager.UpdateCount > 0)
                            {
                                if (ProcessManager._ProcessStartedEvent != null) { ProcessManager._ProcessStartedEvent(p.Id); }
                            }
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        onProcessExited(p.Id);
                    }
                }
                else
                {
                    // check for updated status on the scanobjects
                    bool boolUpdated = false;
                    // Scan state is checked and changed under the record lock, and the updated
                    // event is raised only after the lock is released.
                    lock (locker_ProcessObjects)
                    {
                        if (ProcessManager.ProcessObjects.ContainsKey(p.Id))
                        {
                            // The flag is set by updateScanObject or updateScanObjectsStatus and
                            // cleared by onProcessUpdated.
                            if (ProcessManager.ProcessObjects[p.Id].Updated) { boolUpdated = true; }

                            // get updated scanobject status
                            if (ProcessManager.ProcessObjects[p.Id].MainModule != null && ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject != null)
                            {
                                // Statuses are rechecked only when the main module was last
                                // scanned more than an hour ago; for example, 90 minutes gives 1.5
                                // hours, which passes. The module loop below is also inside this
                                // check.
                                if (new TimeSpan(DateTime.Now.Ticks - ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject.LastScannedInternal.Ticks).TotalHours > 1)
                                {
                                    if (ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject.ScanStatus == ScanObject.ScanStatuses.Completed)
                                    {
                                        // A completed result that is not safe and has expired is
                                        // sent back to the ScanManager queue and marked Queued.
                                        if (!ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject.IsSafe && ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject.IsExpired)
                                        {
                                            ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject.ScanStatus = ScanObject.ScanStatuses.Queued;
                                            ScanManager.addToScanQueue(ProcessManager.ProcessObjects[p.Id].MainModule.SHA1);
                                            boolUpdated = true;
                                        }
                                    }
                                    else if (!ScanManager.existsScanQueue(ProcessManager.ProcessObjects[p.Id].MainModule.SHA1) && ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject.ScanStatus == ScanObject.ScanStatuses.Queued)
                                    {
                                        ProcessManager.ProcessObjects[p.Id].MainModule.ScanObject.ScanStatus = ScanObject.ScanStatuses.Completed;
                                        boolUpdated = true;
                                    }

                                    // Each loaded module goes through the same re-queue and settle
                                    // rules as the main module.
                                    if (ProcessManager.ProcessObjects[p.Id].Modules != null && ProcessManager.ProcessObjects[p.Id].Modules.Count > 0)
                                    {
                                        foreach (FileObject f in ProcessManager.ProcessObjects[p.Id].Modules)
                                        {
                                            if (f.ScanObject != null)
                                            {
                                                if (f.ScanObject.ScanStatus == ScanObject.ScanStatuses.Completed)
                                                {
                                                    if (!f.ScanObject.IsSafe && f.ScanObject.IsExpired)
                                                    {
                                                        f.ScanObject.ScanStatus = ScanObject.ScanStatuses.Queued;
                                                        ScanManager.addToScanQueue(f.SHA1);
                                                        boolUpdated = true;
                                                    }
                                                }
                                                else if (!ScanManager.existsScanQueue(f.SHA1) && f.ScanObject.ScanStatus == ScanObject.ScanStatuses.Queued)
                                                {
                                                    f.ScanObject.ScanStatus = ScanObject.ScanStatuses.Completed;
                                                    boolUpdated = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // Called after the lock is released; onProcessUpdated takes the lock again to
                    // clear the flag.
                    if (boolUpdated) { onProcessUpdated(p.Id); }
                }

                // Runs for new and known processes alike, including after a swallowed exception,
                // because the try/catch is inside the branch.
                p.Dispose();
            }

            if (ProcessManager.UpdateCount == 0)
            {
                // First pass only; the UpdateCount increment below ends first-pass mode.
                if (ProcessManager._LoadCompletedEvent != null) { ProcessManager._LoadCompletedEvent(); }
            }

            // This re-arms the timer after the pass. If stop() ran during the pass,
            // threadProcessTimer is null or disposed here, and the timer is left stopped.
            System.Threading.Timer timerRearm = threadProcessTimer;
            if (timerRearm != null)
            {
                // ObjectDisposedException covers stop disposing the timer between the read above
                // and this call.
                try { timerRearm.Change(threadProcessTimerPeriod, threadProcessTimerPeriod); }
                catch (ObjectDisposedException) { }
            }
            // Set after re-arming, so these counters describe the pass that just finished.
            ProcessManager.LastUpdate = DateTime.Now;
            ProcessManager.UpdateCount++;
        }

        /// <summary>
        /// Performed when an exited process is detected. Removes the PID from the active list and marks the ProcessObject's exit time
        /// </summary>
        /// <param name="PID"></param>
        private static void onProcessExited(int PID)
        {
            // Exceptions, including any thrown by ProcessExitedEvent handlers, are swallowed.
            try
            {
                // Only tracked PIDs are removed and reported; the exit time below is stamped
                // whether or not the PID was tracked.
                if (ProcessManager._ActivePIDs.Contains(PID))
                {
                    lock (locker_ActivePIDs) { ProcessManager._ActivePIDs.Remove(PID); }

                    if (ProcessManager.UpdateCount > 0)
                    {
                        // No event fires during the first pass.
                        if (ProcessManager._ProcessExitedEvent != null) { ProcessManager._ProcessExitedEvent(PID); }
                    }
                }
                lock (locker_ProcessObjects)
                {
                    if (ProcessManager.ProcessObjects.ContainsKey(PID))
                    {
                        // The record is kept, not removed, so queries by PID still find it after
                        // the process has exited.
                        ProcessManager.ProcessObjects[PID].PID_ExitTime = DateTime.Now;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Performed when a ProcessObject is updated.
        /// </summary>
        /// <param name="PID"></param>
        private static void onProcessUpdated(int PID)
        {
            // The event is raised only when a record exists, and only after the lock is released,
            // so handlers do not run while holding it.
            bool boolUpdateEvent = false;
            lock (locker_ProcessObjects)
            {
                if (ProcessManager.ProcessObjects.ContainsKey(PID))
                {
                    // Clearing the flag stops the next pass from raising the same update again
                    // unless something sets the flag anew.
                    ProcessManager.ProcessObjects[PID].Updated = false;
                    boolUpdateEvent = true;
                }
            }

            if (boolUpdateEvent)
            {
                if (ProcessManager._ProcessUpdatedEvent != null) { ProcessManager._ProcessUpdatedEvent(PID); }
            }
        }

        #endregion

        #region ScanObject manipulation

        /// <summary>
        /// Attaches the same ScanObject instance to every file object whose SHA1 matches,
        /// case-insensitively: the main module, the host module and the loaded modules of each
        /// record. It returns the number of matches. For example, two processes sharing a main
        /// module plus one process loading that file as a module give 3.
        /// </summary>
        internal static int updateScanObject(ScanObject oScanObject)
        {
            int result = 0;
            lock (locker_ProcessObjects)
            {
                foreach (int pid in ProcessManager.ProcessObjects.Keys)
                {
                    if (ProcessManager.ProcessObjects[pid].MainModule.SHA1.Equals(oScanObject.SHA1, StringComparison.OrdinalIgnoreCase))
                    {
                        // Setting Updated makes the next pass raise ProcessUpdatedEvent for this
                        // PID.
                        ProcessManager.ProcessObjects[pid].MainModule.ScanObject = oScanObject;
                        ProcessManager.ProcessObjects[pid].Updated = true;
                        result++;
                    }
                    if (ProcessManager.ProcessObjects[pid].MainModuleHost != null && ProcessManager.ProcessObjects[pid].MainModuleHost.SHA1.Equals(oScanObject.SHA1, StringComparison.OrdinalIgnoreCase))
                    {
                        ProcessManager.ProcessObjects[pid].MainModuleHost.ScanObject = oScanObject;
                        ProcessManager.ProcessObjects[pid].Updated = true;
                        result++;
                    }
                    foreach (FileObject f in ProcessManager.ProcessObjects[pid].Modules)
                    {
                        if (f.SHA1.Equals(oScanObject.SHA1, StringComparison.OrdinalIgnoreCase))
                        {
                            // Find returns the first module with the matching hash, which is the
                            // one receiving the assignment.
                            ProcessManager.ProcessObjects[pid].Modules.Find(x => x.SHA1.Equals(oScanObject.SHA1, StringComparison.OrdinalIgnoreCase)).ScanObject = oScanObject;
                            ProcessManager.ProcessObjects[pid].Updated = true;
                            result++;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets only the status on matching file objects; each matched object is expected to
        /// already carry a ScanObject. It returns the number of matches, counted the same way as
        /// updateScanObject.
        /// </summary>
        internal static int updateScanObjectsStatus(string SHA1, ScanObject.ScanStatuses ScanStatus)
        {
            int result = 0;
            lock (locker_ProcessObjects)
            {
                foreach (int pid in ProcessManager.ProcessObjects.Keys)
                {
                    if (ProcessManager.ProcessObjects[pid].MainModule.SHA1.Equals(SHA1, StringComparison.OrdinalIgnoreCase))
                    {
                        ProcessManager.ProcessObjects[pid].MainModule.ScanObject.ScanStatus = ScanStatus;
                        ProcessManager.ProcessObjects[pid].Updated = true;
                        result++;
                    }
                    if (ProcessManager.ProcessObjects[pid].MainModuleHost != null && ProcessManager.ProcessObjects[pid].MainModuleHost.SHA1.Equals(SHA1, StringComparison.OrdinalIgnoreCase))
                    {
                        // The host module is checked only when one exists for the record.
                        ProcessManager.ProcessObjects[pid].MainModuleHost.ScanObject.ScanStatus = ScanStatus;
                        ProcessManager.ProcessObjects[pid].Updated = true;
                        result++;
                    }
                    foreach (FileObject f in ProcessManager.ProcessObjects[pid].Modules)
                    {
                        if (f.SHA1.Equals(SHA1, StringComparison.OrdinalIgnoreCase))
                        {
                            // As in updateScanObject, the first module found with the hash
                            // receives the status.
                            ProcessManager.ProcessObjects[pid].Modules.Find(x => x.SHA1.Equals(SHA1, StringComparison.OrdinalIgnoreCase)).ScanObject.ScanStatus = ScanStatus;
                            ProcessManager.ProcessObjects[pid].Updated = true;
                            result++;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        #region File Accessible Methods

        /// <summary>
        /// Returns the first file object with this hash, or null when there is none.
        /// </summary>
        internal static FileObject getFileObject(string SHA1)
        {
            FileObject result = null;
            List<FileObject> lstFileObjectsBySHA1 = ProcessManager.getFileObjects(SHA1);
            if (lstFileObjectsBySHA1.Count > 0)
            {
                result = lstFileObjectsBySHA1.FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Collects distinct file objects with this hash from every record, including records of
        /// exited processes. The empty list is returned when there are no matches.
        /// </summary>
        internal static List<FileObject> getFileObjects(string SHA1)
        {
            List<FileObject> result = new List<FileObject>();
            // ToList takes a copy of the values before the loop, so the loop iterates that copy
            // rather than the live dictionary.
            foreach (ProcessObject p in ProcessManager.ProcessObjects.Values.ToList())
            {
                if (p.MainModule.SHA1.Equals(SHA1, StringComparison.OrdinalIgnoreCase))
                {
                    // Contains skips an object already collected, so an object reached twice is
                    // added once.
                    if (!result.Contains(p.MainModule)) result.Add(p.MainModule);
                }
                if (p.MainModuleHost != null && p.MainModuleHost.SHA1.Equals(SHA1, StringComparison.OrdinalIgnoreCase))
                {
                    if (!result.Contains(p.MainModuleHost)) result.Add(p.MainModuleHost);
                }
                foreach (FileObject f in p.Modules)
                {
                    if (f.SHA1.Equals(SHA1, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!result.Contains(f)) result.Add(f);
                    }
                }
            }
            return result;
        }

        #endregion

        #region Retrieve Children PIDs

        /// <summary>
        /// Child PIDs come from records whose PID_Parent equals parentPID. Only PIDs still in
        /// _ActivePIDs are kept, so children that have exited are dropped.
        /// </summary>
        internal static List<int> getChildPIDs(int parentPID)
        {
            List<int> result = new List<int>();
            List<int> lstParentChildPIDs = new List<int>();
            lstParentChildPIDs = ProcessObjects.Values.Where(p => p.PID_Parent.Equals(parentPID)).Select(p => p.PID).ToList();
            foreach (int pid in lstParentChildPIDs)
            {
                if (ProcessManager._ActivePIDs.Contains(pid)) result.Add(pid);
            }
            return result;
        }

        #endregion
    }
}
