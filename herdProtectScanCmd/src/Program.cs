/*
 * Runs a console menu that either runs single checks against the herdProtect API and local
 * machine, or breaks out to run a full bulk scan. Menu choices 1 to 3 leave the loop with
 * verbosity flags set. The scan then enables debug mode, initializes the Manager with a hash of
 * the machine UUID, and subscribes static handlers to the ScanManager events. It checks that the
 * API is reachable, runs the scan, and prints each detection and the totals. When something is
 * detected, it also writes a text log into a logs folder beside the executable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

using calbeBex;
using calbeBex.Utilities;

namespace herdProtectScanCmd
{
    /// <summary>
    /// Holds only static members, so the event handlers and helpers share no instance state and
    /// rely on the ScanManager and Manager statics.
    /// </summary>
    class Program
    {
        #region "Part 1 - Command prompt"

        /// <summary>
        /// Nothing in the menu loop sets _continue to false, so the loop ends only through the
        /// break in choices 1, 2 or 3, and the scan section below then runs.
        /// </summary>
        static void Main(string[] args)
        {
            Console.Title = "herdProtect Scan Utility";
            // Mono can't size the buffer of a real terminal; the menu then runs in the window as it is.
            try { Console.SetBufferSize(180, 2000); } catch (NotImplementedException) { }

            string num;
            bool _continue = true;
            // Choice 2 sets only verbose and choice 3 sets both flags; they become the third and
            // fourth arguments of runBulkScan, and choice 1 leaves both false.
            bool verbose = false;
            bool verbose2 = false;
            do
            {

                Console.WriteLine("--------------------------------------------------------------------------------");
                Console.WriteLine("");

                Console.WriteLine(@"1. Perform Full Scan on All Processes, ASEPs and Files in Startup folders");
                Console.WriteLine(@"2. Perform Verbose Full Scan on All Processes, ASEPs and Files in Startup folders");
                Console.WriteLine(@"3. Perform Verbose Full Scan on All Processes, ASEPs and Files in Startup folders and Display Clean Objects");
                Console.WriteLine(@"4. Test Network Stack");
                Console.WriteLine(@"5. Test Shell Folders");
                Console.WriteLine(@"6. Test Browser Engine");
                Console.WriteLine(@"7. Get File Data");
                Console.WriteLine(@"8. About");

                Console.WriteLine("");
                Console.WriteLine(@"Choose: ");

                num = Console.ReadLine();

                // The comparisons are exact after ToUpper, so input such as " 1" or "1." with
                // extra characters falls through to the invalid-input branch and the menu repeats.
                if (num.ToUpper() == "1")
                {
                    break;
                }
                else if (num.ToUpper() == "2")
                {
                    verbose = true;
                    break;
                }

                else if (num.ToUpper() == "3")
                {
                    verbose = true;
                    verbose2 = true;
                    break;
                }
                else if (num.ToUpper() == "4")
                {
                    Console.WriteLine(@"---- Network Stack ----");
                    // Each test choice calls one APIManager method, prints SUCCESS or FAILS from
                    // its boolean result, and then returns to the menu.
                    if (APIManager.sendNetworkStack())
                    {
                        Console.WriteLine(@"SUCCESS: Network Stack test succeeded.");
                    }
                    else
                    {
                        Console.WriteLine(@"FAILS: Network Stack test failed.");
                    }
                    Console.WriteLine("");
                }
                else if (num.ToUpper() == "5")
                {
                    Console.WriteLine(@"---- Shell Folders ----");
                    if (APIManager.sendASEPs(true))
                    {
                        Console.WriteLine(@"SUCCESS: Shell Folders test succeeded.");
                    }
                    else
                    {
                        Console.WriteLine(@"FAILS: Shell Folders test failed.");
                    }
                    Console.WriteLine("");
                }
                else if (num.ToUpper() == "6")
                {
                    Console.WriteLine(@"---- Browser Engine ----");
                    if (APIManager.sendURLs())
                    {
                        Console.WriteLine(@"SUCCESS: Browser Engine test succeeded.");
                    }
                    else
                    {
                        Console.WriteLine(@"FAILS: Browser Engine test failed.");
                    }
                    Console.WriteLine("");
                }
                else if (num.ToUpper() == "7")
                {
                    Console.WriteLine(@"---- Get File Data ----");
                    // The PID is read from a second ReadLine with no prompt. TryParse leaves pid
                    // at 0 on failure, so "abc" gives 0 and "-5" gives -5, and both are rejected
                    // as invalid.
                    string pidStr = Console.ReadLine();
                    int pid = 0;
                    int.TryParse(pidStr, out pid);
                    if (pid > 0)
                    {
                        getFileData(pid);
                    }
                    else
                    {
                        Console.WriteLine(@"FAILS: Invalid PID");
                    }
                    Console.WriteLine("");
                }
                else if (num.ToUpper() == "8")
                {
                    Console.WriteLine(@"---- System Info ----");

                    // Reports whether each browser is installed, as returned by the
                    // WebBrowserUtils checks.
                    Console.WriteLine(@"  isInstalledGoogleChrome: " + WebBrowserUtils.isInstalledGoogleChrome().ToString());
                    Console.WriteLine(@"  isInstalledMozillaFirefox: " + WebBrowserUtils.isInstalledMozillaFirefox().ToString());
                    Console.WriteLine(@"  isInstalledInternetExplorer: " + WebBrowserUtils.isInstalledInternetExplorer().ToString());
                    Console.WriteLine("");
                }
                else
                {
                    Console.WriteLine(@"ERROR: Invalid Input");
                    Console.WriteLine("");
                }

            } while (_continue);

            Console.WriteLine("");

            // _continue is still true here because the loop never changes it, so this block always
            // runs once the loop exits.
            if (_continue)
            {
                try
                {
                    // Process.EnterDebugMode enables SeDebugPrivilege for this process so it can
                    // inspect other processes. If it throws, the program waits for a key and
                    // returns without scanning.
                    Process.EnterDebugMode();
                }
                catch (Exception Ex)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(@"ERROR: Failed to Enter Debug Mode: " + Ex.Message + @".  Unable to continue...");

                    Console.WriteLine("");
                    Console.WriteLine(@"Press any key to quit");
                    Console.ReadKey();
                    return;
                }

                // Scan-only mode is set before initialize is called. The value passed to
                // initialize is an MD5 hash of the machine UUID, not the UUID itself.
                calbeBex.Manager.ScanOnlyMode = true;
                Manager.initialize(StringUtils.createMD5Hash(Manager.UUID));


                // All four handlers are attached before runBulkScan is called, so progress and
                // detection events raised during the scan reach them.
                ScanManager.BulkScanProgressEvent += new ScanManager.BulkScanProgressEventHandler(__Progress);
                ScanManager.BulkScanDetection += new ScanManager.BulkScanDetectionEventHandler(ScanManager_BulkScanDetection);
                ScanManager.BulkScanErrorEvent += new ScanManager.BulkScanErrorEventHandler(__BulkScanErrorEvent);
                ScanManager.BulkScanCompletedEvent += new ScanManager.BulkScanCompletedEventHandler(__Completed);

                Console.WriteLine(@"Waiting for API to start...");
                // The cached connection state is cleared first, so canConnectToAPI re-checks the
                // API. On failure, the error type it returns is shown in the message and no scan
                // runs.
                APIManager.clearCanConnectToAPI();
                APIManager.canConnectToAPI_Errors errorType = APIManager.canConnectToAPI_Errors.None;
                if (APIManager.canConnectToAPI(out errorType) == false)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(@"Verify that herdProtect is correctly installed and running on this machine and you are connected to the internet.  (error type:" + errorType.ToString() + @")");

                    Console.WriteLine("");
                }
                else
                {
                    Console.WriteLine(@"  OK");
                    Console.WriteLine("");

                    Console.WriteLine(@"");
                    Console.WriteLine(@"UUID for Machine: " + Manager.UUID);
                    Console.WriteLine("");

                    // scanResults stays null if runBulkScan throws. The "Script Results" header
                    // still prints, but the detections and stats block below is skipped.
                    ScanManager.resultsBulkScan scanResults = null;
                    try
                    {
                        scanResults = ScanManager.runBulkScan(false, true, verbose, verbose2, true, true, true, true, false, true);
                    }
                    catch (Exception Ex)
                    {
                        Console.ForegroundColor = ConsoleColor.Red;
                        Console.WriteLine(@"ERROR:" + Ex.Message + @".  Unable to continue...");
                        Console.ResetColor();
                    }


                    Console.WriteLine("");
                    Console.WriteLine("");
                    Console.WriteLine(@"Script Results:");
                    Console.WriteLine("");
                    Console.WriteLine(@"-----------------------------------------------------------------------------");
                    Console.WriteLine("");
                    if (scanResults != null)
                    {
                        if (scanResults.detectedFileObjects.Count == 0)
                        {
                            Console.ForegroundColor = ConsoleColor.DarkGreen;
                            Console.WriteLine(@"The machine appears to be CLEAN.");
                            Console.ResetColor();
                        }
                        else
                        {
                            Console.ForegroundColor = ConsoleColor.DarkRed;
                            // The count is printed with a plural suffix, so 3 detections print "3
                            // infected files were found." and 1 prints "1 infected file".
                            Console.WriteLine(scanResults.detectedFileObjects.Count + @" infected file" + (scanResults.detectedFileObjects.Count == 1 ? "" : "s") + @" were found.");
                            Console.ResetColor();

                            // Each detected file is printed through the same PrintDetectedFile
                            // used by the live detection handler.
                            foreach (FileObject fileObj in scanResults.detectedFileObjects)
                            {
                                PrintDetectedFile(fileObj);
                            }

                            ////// Debug output to log file
                            try
                            {
                                // The log repeats the console details for each detected file and
                                // adds its MD5, SHA1, creation time and per-engine determinations.
                                StringBuilder builder = new StringBuilder();
                                builder.AppendLine(@"New Herd Immunity Scan Utility - Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + @" - " + @"Scan at at ");
                                builder.AppendLine(@"");
                                builder.AppendLine(@"Date/Time: " + DateTime.Now.ToString());
                                builder.AppendLine(@"Detected Files: " + scanResults.detectedFileObjects.Count.ToString());
                                builder.AppendLine(@"");
                                builder.AppendLine(@"");

                                foreach (FileObject fileObj in scanResults.detectedFileObjects)
                                {
                                    builder.AppendLine(@"Filename: " + fileObj.FilePath);
                                    builder.AppendLine(@"  MD5: " + fileObj.MD5);
                                    builder.AppendLine(@"  SHA1: " + fileObj.SHA1);
                                    builder.AppendLine(@"  Created: " + FileSystemUtils.getFileCreationTime(fileObj.FilePath));
                                    builder.AppendLine(@"  Number of Detections: " + fileObj.ScanObject.ScanDetections.Count.ToString());
                                    builder.AppendLine(@"  Determination: " + fileObj.ScanObject.ScanDetermination.ToString());

                                    foreach (ScanDetection detectionObj in fileObj.ScanObject.ScanDetections)
                                    {
                                        builder.AppendLine(@"  -->  Detection by:" + detectionObj.EngineName + @" - " + detectionObj.DetectionName + @" - Determination: " + detectionObj.Determination.ToString());
                                    }

                                    builder.AppendLine(@"");
                                    builder.AppendLine(@"");
                                }

                                // The logs folder is resolved next to the executing assembly, not
                                // the current directory, and is created if it does not exist.
                                String directory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "logs");
                                if (!System.IO.Directory.Exists(directory))
                                {
                                    System.IO.Directory.CreateDirectory(directory);
                                }

                                // The file name includes DateTime.Now.Ticks, so each scan that
                                // finds something writes a separate log file instead of
                                // overwriting the last one.
                                FileSystemUtils.writeFile(Path.Combine(directory, @"HerdProtect_Debug_" + DateTime.Now.Ticks.ToString() + @".txt"), builder.ToString(), false);
                            }
                            catch (Exception Ex)
                            {

                            }
                        }



                        Console.WriteLine("");
                        Console.WriteLine(@"Scan Stats:");
                        Console.WriteLine(@"-----------------------------------------------------------------------");
                        // "N0" formats with group separators and no decimals; in an en-US culture,
                        // 12345 prints as "12,345".
                        Console.WriteLine(@"  Detected files: " + scanResults.detectedFileObjects.Count.ToString(@"N0"));
                        Console.WriteLine(@"  Files Scanned: " + scanResults.statFilesCount.ToString(@"N0"));
                        Console.WriteLine(@"  Processes Scanned: " + scanResults.statProcessesCount.ToString(@"N0"));
                        Console.WriteLine(@"  Modules Scanned: " + scanResults.statModulesCount.ToString(@"N0"));
                        Console.WriteLine(@"  ShellFolders (ASEPs) Scanned: " + scanResults.statASEPsCount.ToString(@"N0"));
                        Console.WriteLine(@"  Downloads Scanned: " + scanResults.statDownloadsCount.ToString(@"N0"));
                        Console.WriteLine(@"  Scan Info Stored: " + scanResults.statSendReportsCount.ToString(@"N0"));
                        Console.WriteLine(@"  Number of Files Sent for Analysis: " + scanResults.statSendFilesCount.ToString(@"N0"));
                        Console.WriteLine(@"-----------------------------------------------------------------------");

                        Console.WriteLine("");
                        Console.WriteLine(@"Scan Detections:");
                    }

                }

            }

            // Every path reaches this prompt except the debug-mode failure, which shows its own
            // prompt and returns early.
            Console.WriteLine("");
            Console.WriteLine(@"Press any key to quit");
            Console.ReadKey();
        }

        /// <summary>
        /// Prints one detection in dark red: the file name, the PID when it is positive, the path,
        /// the engine count and total determination, and one line per engine. The color is then
        /// reset.
        /// </summary>
        static void PrintDetectedFile(FileObject fileObj)
        {
            Console.ForegroundColor = ConsoleColor.DarkRed;
            Console.WriteLine("");
            // The PID suffix appears only when PID is greater than 0, for example "Found object:
            // a.exe (pid: 1234):"; otherwise the name is followed directly by the colon.
            Console.WriteLine(@"Found object: " + fileObj.FileName + (fileObj.PID>0 ? @" (pid: " + fileObj.PID.ToString() + @")" : "") + @":");
            Console.WriteLine(@"Path: " + fileObj.FilePath);
            // The plural suffix follows the detection count, so one engine prints "1 engine" and
            // two print "2 engines".
            Console.WriteLine(@"Detection found by " + fileObj.ScanObject.ScanDetections.Count.ToString() + @" engine" + (fileObj.ScanObject.ScanDetections.Count == 1 ? "" : "s") + @" - total determination (" + fileObj.ScanObject.ScanDetermination);

            foreach (ScanDetection detectionObj in fileObj.ScanObject.ScanDetections)
            {
                Console.WriteLine(@"  -->  Detection by:" + detectionObj.EngineName + @" - " + detectionObj.DetectionName + @" - Determination: " + detectionObj.Determination.ToString());
            }

            Console.WriteLine("");
            Console.WriteLine("");
            // Resetting the color here keeps the dark red from carrying over into later console
            // output.
            Console.ResetColor();
        }

        /// <summary>
        /// Handles a detection raised while the scan runs. Objects that are null or have no
        /// ScanObject are ignored, since PrintDetectedFile reads ScanObject.ScanDetections.
        /// </summary>
        static void ScanManager_BulkScanDetection(FileObject fileObj)
        {
            if (fileObj != null && fileObj.ScanObject != null)
            {
                PrintDetectedFile(fileObj);
            }
        }

        /// <summary>
        /// Newlines in the status text are replaced with spaces so it stays on one line. It is then
        /// passed to StringUtils.TrimString with a limit of 100 and the suffix "...".
        /// </summary>
        static void __Progress(int progress, String currentOp)
        {
            // Console.Write adds no newline, so successive progress updates are written one after
            // another on the same output line.
            Console.Write(@"{0}", progress.ToString() + @"% complete - status: " + StringUtils.TrimString(currentOp.Replace(Environment.NewLine, " "), 100, "..."));
        }

        /// <summary>
        /// Receives error strings raised by the bulk scan and prints nothing.
        /// </summary>
        static void __BulkScanErrorEvent(String ErrorStr)
        {

        }

        /// <summary>
        /// Receives the scan's completion event and does nothing; the results are printed after
        /// runBulkScan returns.
        /// </summary>
        static void __Completed()
        {

        }

        /// <summary>
        /// Prints the executable path and WOW64 status of the given process, then lists its loaded
        /// modules, leaving out the process's own executable.
        /// </summary>
        static void getFileData(int pid)
        {
            Console.WriteLine(@"  PID: " + pid.ToString());

            string pidFile = ProcessesUtils.getFilePathFromPID(pid);
            Console.WriteLine(@"  File: " + pidFile);
            Console.WriteLine(@"  isWow64Process: " + ProcessesUtils.IsWow64Process(pid));

            // The count printed includes every returned module, including the executable itself
            // and any entries that the filter below skips.
            List<string> pidLoadedModules = ProcessesUtils.getProcessModules(pid);
            Console.WriteLine(pidLoadedModules.Count.ToString() + @" modules loaded in this process");
            
            foreach (string moduleFile in pidLoadedModules)
            {
                try
                {
                    // A module is listed only if its path is not empty, differs from the process
                    // file when compared in lower case, and exists on disk.
                    if (moduleFile.Length > 0 && moduleFile.ToLower() != pidFile.ToLower() && File.Exists(moduleFile))
                    {
                        Console.WriteLine(@"  OK: " + moduleFile);
                    }
                }
                catch (Exception Ex)
                {
                    // An exception from one module is reported here and the loop continues with
                    // the remaining modules.
                    Console.WriteLine(@"  ERROR: Module Path " + moduleFile + @" generated an exception: " + Ex.Message);
                }
            }
        }

        #endregion
    }
}
