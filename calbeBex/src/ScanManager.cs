/*
 * ScanManager looks up files by SHA1 hash with a cloud service and turns the answers into cached
 * results and detection prompts. Single files enter through loadFileObject or addToScanQueue; the
 * shared ScanQueue is drained on a thread-pool worker that calls scan(SHA1, ...) for each hash.
 * That call fetches and decrypts an XML answer, handles report, file and icon upload requests,
 * records the status in ScanResults and the ScanObject cache, and hands positive determinations to
 * MalwareDetectionQueue. runBulkScan gathers many files, sends all their hashes in one request,
 * and handles each result node the same way. handleMalwareDetection then quarantines detections or
 * raises events that ask the user.
 */
using calbeBex.Utilities;
using Reason;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

namespace calbeBex {
    /// <summary>
    /// Every member is static, so the queues, result maps, flags and counters below are shared by
    /// the worker thread, bulk scans and any caller thread. Only ScanQueue, ScanResults and
    /// MalwareDetectionQueue have their own lock objects; the bool flags and counters are plain
    /// fields.
    /// </summary>
    internal static class ScanManager {
        /// <summary>
        /// These values are read straight from the cloud's scanResult element by casting the parsed
        /// integer, so a number outside -1..5 becomes an unnamed enum value rather than failing. A
        /// scanResult that fails to parse leaves 0, which is Undefined.
        /// </summary>
        internal enum ScanResultStatuses {
            Failed = -1,
            Undefined = 0,
            HasResults = 1,
            Clean = 2,
            SendReport = 3,
            Rescan = 4,
            Undefined_SendFile = 5
        }

        /// <summary>
        /// Parsed from the jSendRequest attribute of a result node and cast the same way as
        /// ScanResultStatuses. With no explicit values, None is 0, Icon 1, File 2, Report 3 and URL
        /// 4, so a missing or unparsable attribute means None.
        /// </summary>
        public enum ScanSendRequests {
            None,
            Icon,
            File,
            Report,
            URL
        }

        // event ScanCompleted
        internal delegate void ScanCompletedEventHandler(string SHA1);
        /// <summary>
        /// Raised by scan(SHA1, ...) near its end, after the ScanObject is marked Completed, on
        /// whatever thread ran that scan. It is not raised when the scan returns early from
        /// ScannedSHA1s or from a fresh cache entry.
        /// </summary>
        internal static event ScanCompletedEventHandler ScanCompletedEvent;

        // event ScanStarted
        internal delegate void ScanStartedEventHandler(string SHA1);
        /// <summary>
        /// Raised only when scan(SHA1, ...) is about to query the cloud, so listeners may see a
        /// start without a completion if an exception is thrown in between.
        /// </summary>
        internal static event ScanStartedEventHandler ScanStartedEvent;

        // event BulkScanCompleted
        internal delegate void BulkScanCompletedEventHandler();
        /// <summary>
        /// Raised once runBulkScan has cleared IsRunningBulkScan, either at the COMPLETED label or
        /// from its outer catch.
        /// </summary>
        internal static event BulkScanCompletedEventHandler BulkScanCompletedEvent;

        // event BulkScanProgress
        internal delegate void BulkScanProgressEventHandler(int Value, string Info);
        /// <summary>
        /// Value is the bulk scan's float progress truncated to an int, moving from 0 to 100; Info
        /// is the text shown with it and may span two lines.
        /// </summary>
        internal static event BulkScanProgressEventHandler BulkScanProgressEvent;

        // event BulkScanDetection
        internal delegate void BulkScanDetectionEventHandler(FileObject detectedFileObject);
        /// <summary>
        /// Raised for a bulk scan file whose determination is positive, and also for one whose
        /// determination is Ignore; the rescan step raises it again for positive rescans.
        /// </summary>
        internal static event BulkScanDetectionEventHandler BulkScanDetection;

        // event BulkScanFile
        internal delegate void BulkScanFileEventHandler(FileObject FoundFileObject, bool ReadyToSendReport);
        /// <summary>
        /// The bool is true just before a report is sent for the file and false when the file is
        /// only collected or its cloud result has been applied.
        /// </summary>
        internal static event BulkScanFileEventHandler BulkScanFileEvent;

        // event BulkScanError
        internal delegate void BulkScanErrorEventHandler(string Value);
        /// <summary>
        /// Carries a message for a failure that the bulk scan reports to listeners and then carries
        /// on from.
        /// </summary>
        internal static event BulkScanErrorEventHandler BulkScanErrorEvent;

        // event BulkScanStage
        internal enum stageBulkScan {
            pre = 0,
            scanProcesses = 1,
            scanASEPs = 2,
            scanDownloads = 3,
            scanCriticals = 4,
            connectToCloud = 5,
            analysis = 6,
            post = 7
        }
        /// <summary>
        /// Stage changes are raised on the thread that runs runBulkScan, ahead of the progress
        /// messages of that stage.
        /// </summary>
        internal delegate void BulkScanStageEventHandler(stageBulkScan Value);
        internal static event BulkScanStageEventHandler BulkScanStageEvent;

        /// <summary>
        /// Pending hashes for the background worker. Enqueue, Dequeue and Contains run under
        /// locker_ScanQueue; reads of Count are made without it.
        /// </summary>
        internal static Queue<string> ScanQueue = new Queue<string>();
        private static readonly Object locker_ScanQueue = new Object();

        /// <summary>
        /// Last known status per hash. scan(SHA1, ...) uses the hash exactly as passed, while
        /// runBulkScan uses the lower-cased jSHA1 attribute, so the same file may sit under keys
        /// that differ only in case. Writes happen under locker_ScanResults.
        /// </summary>
        internal static Dictionary<string, ScanResultStatuses> ScanResults = new Dictionary<string, ScanResultStatuses>();
        private static readonly Object locker_ScanResults = new Object();

        /// <summary>
        /// Set by the worker while it drains ScanQueue; addToScanQueue and scan() read it to avoid
        /// posting a second worker while one is draining.
        /// </summary>
        internal static bool IsRunning = false;

        /// <summary>
        /// Counts each scan(SHA1, ...) call that gets past the empty-hash and ScannedSHA1s checks,
        /// including ones then answered from cache.
        /// </summary>
        internal static long ScanCount = 0;
        /// <summary>
        /// Counts only the calls that go on to send a request to the cloud, so ScanRequestCount
        /// never exceeds ScanCount when both start at zero.
        /// </summary>
        internal static long ScanRequestCount = 0;

        /// <summary>
        /// While true, scan() posts no worker, so hashes added to ScanQueue during a bulk scan wait
        /// until a later call to scan().
        /// </summary>
        internal static bool IsRunningBulkScan = false;
        /// <summary>
        /// Cleared at the start of runBulkScan and checked at loop points inside it; when set,
        /// control jumps to COMPLETED, skipping the remaining stages, the detected list, saving and
        /// the settings update.
        /// </summary>
        internal static bool cancelBulkScan = false;

        /// <summary>
        /// Filled by runBulkScan with a 30 minute expiry per hash; while a hash is listed, an
        /// unforced scan(SHA1, ...) returns the stored ScanResults status without asking the cloud.
        /// </summary>
        internal static ExpiringList<string> ScannedSHA1s = new ExpiringList<string>();

        /// <summary>
        /// A List rather than a queue: entries stay after being shown, flagged through IsDisplayed,
        /// and leave only through removeFromMalwareDetectionQueue. Adds and removals run under
        /// locker_MalwareDetectionQueue.
        /// </summary>
        internal static List<MalwareDetection> MalwareDetectionQueue = new List<MalwareDetection>();
        private static readonly Object locker_MalwareDetectionQueue = new Object();

        // event MalwareDetection
        internal delegate void MalwareDetectionEventHandler(MalwareDetection oMalwareDetection);
        /// <summary>
        /// Raised from a thread-pool callback after a Malware determination was quarantined and a
        /// non-empty quarantine id was returned.
        /// </summary>
        internal static event MalwareDetectionEventHandler MalwareDetectionEvent;

        // event MalwareDetectionAsk
        internal delegate void MalwareDetectionAskEventHandler(MalwareDetection oMalwareDetection);
        /// <summary>
        /// Raised from a thread-pool callback when quarantine gave no id, or when the determination
        /// is anything other than Malware.
        /// </summary>
        internal static event MalwareDetectionAskEventHandler MalwareDetectionAskEvent;

        /// <summary>
        /// True when the proxy configuration file named in the Internet options is a file on this
        /// machine; with queueForScan it is also loaded for the cloud scan like any other file.
        /// </summary>
        internal static bool isProxyFileDetected(String FilePath, bool queueForScan) {
            if(!File.Exists(FilePath)) {
                return false;
            }
            // The FileObject returned by loadFileObject is discarded here; only its side effect of
            // possibly queuing the hash matters.
            if(queueForScan) {
                loadFileObject(FilePath);
            }
            return true;
        }

        /// <summary>
        /// Builds the FileObject, which computes the hash, then picks a ScanObject status from four
        /// cases. Not cached and IsSafe: marked safe and Completed with no cloud call. Not cached
        /// otherwise: Queued and hash enqueued. Cached but expired: Queued and enqueued again.
        /// Cached and fresh: Completed. If an exception is thrown, it is logged and the FileObject
        /// is still returned with whatever ScanObject state was reached.
        /// </summary>
        internal static FileObject loadFileObject(String FilePath) {
            FileObject fobj = new FileObject(FilePath);
            try {
                fobj.ScanObject = new ScanObject(fobj.SHA1);
                if(!fobj.ScanObject.IsCached) {
                    if(fobj.IsSafe()) {
                        fobj.ScanObject.IsSafe = true;
                        fobj.ScanObject.ScanStatus = ScanObject.ScanStatuses.Completed;
                    } else {
                        fobj.ScanObject.ScanStatus = ScanObject.ScanStatuses.Queued;
                        addToScanQueue(fobj.SHA1);
                    }
                } else if(fobj.ScanObject.IsCached && fobj.ScanObject.IsExpired) {
                    fobj.ScanObject.ScanStatus = ScanObject.ScanStatuses.Queued;
                    addToScanQueue(fobj.SHA1);
                } else if(fobj.ScanObject.IsCached) {
                    fobj.ScanObject.ScanStatus = ScanObject.ScanStatuses.Completed;
                }
            } catch(Exception ex) {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "FilePath :: " + FilePath, ex);
            }
            return fobj;
        }

        /// <summary>
        /// Deduplicates only against hashes still waiting in ScanQueue, not ones being scanned or
        /// already scanned, so a hash can be queued again as soon as the worker has dequeued it.
        /// The check and the Enqueue take the lock separately.
        /// </summary>
        internal static void addToScanQueue(String SHA1) {
            try {
                if(!existsScanQueue(SHA1)) {
                    lock(locker_ScanQueue) {
                        ScanQueue.Enqueue(SHA1);
                    }
                    // If a worker is already draining, it picks this hash up because its loop
                    // re-reads the queue count after each item.
                    if(!IsRunning) { ScanManager.scan(); }
                }
            } catch(Exception ex) {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "SHA1 :: ", ex);
            }
        }

        /// <summary>
        /// Uses Queue.Contains, a linear search with ordinal string equality, so hashes that differ
        /// only in letter case count as different entries.
        /// </summary>
        internal static bool existsScanQueue(String SHA1) {
            bool result = false;
            lock(locker_ScanQueue) {
                result = ScanQueue.Contains(SHA1);
            }
            return result;
        }

        /// <summary>
        /// Only starts work; the scanning itself happens in the private scan(object) overload on
        /// the thread pool. Nothing is posted while a worker runs or a bulk scan is active, and
        /// nothing is posted when the queue is empty.
        /// </summary>
        internal static void scan() {
            try {
                // check if the scanner it's actually running
                if(IsRunning) { return; }
                if(IsRunningBulkScan) { return; }
                // does the queue have items ?
                if(ScanQueue.Count > 0) {
                    // IsRunning is set inside the worker, not here, so it turns true only once the
                    // thread pool has started the callback.
                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(scan));
                }
            } catch(Exception ex) {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "", ex);
            }
        }

        /// <summary>
        /// Scans one hash and returns its status: Undefined for an empty hash or when the response
        /// has no node for it, Failed when the encrypted or decrypted response is 10 characters or
        /// shorter, otherwise the cloud status after any report handling. forceScan skips both the
        /// ScannedSHA1s shortcut and a fresh cache; propagateProcessManager decides whether
        /// ProcessManager receives status updates. Exceptions are logged and the status reached so
        /// far is returned.
        /// </summary>
        internal static ScanResultStatuses scan(String SHA1, bool forceScan, bool propagateProcessManager, String initiator) {
            ScanResultStatuses result = ScanResultStatuses.Undefined;
            try {
                // A null hash throws here instead; the catch logs it and Undefined is returned.
                if(SHA1.Length == 0) { return ScanResultStatuses.Undefined; }
                // A hash scanned by a bulk scan within the last 30 minutes returns its stored
                // status; if ScanResults has no entry the result is Undefined.
                if((!forceScan) && ScannedSHA1s.Contains(SHA1)) { return ScanResults.ContainsKey(SHA1) ? ScanResults[SHA1] : ScanResultStatuses.Undefined; }

                ScanCount++;

                // try to get the ScanObject
                ScanObject oScanObject = new ScanObject(SHA1);
                // A fresh cache hit is pushed to ProcessManager even when propagateProcessManager
                // is false, and returns without raising the start or completion events. The
                // returned status comes from ScanResults, so a cache entry with no ScanResults
                // entry yields Undefined.
                if(!forceScan && oScanObject.IsCached && !oScanObject.IsExpired) {
                    // looks like cache results are available, lets use it
                    oScanObject.ScanStatus = ScanObject.ScanStatuses.Completed;
                    ProcessManager.updateScanObject(oScanObject);
                    return ScanResults.ContainsKey(SHA1) ? ScanResults[SHA1] : ScanResultStatuses.Undefined;
                }

                // raise ScanStartedEvent
                if(ScanManager.ScanStartedEvent != null) { ScanManager.ScanStartedEvent(SHA1); }

                // report the start of the scan
                if(propagateProcessManager) {
                    // Updates every ProcessManager entry with this hash to Scanning before the
                    // request is sent.
                    ProcessManager.updateScanObjectsStatus(SHA1, ScanObject.ScanStatuses.Scanning);
                }

                // ScanDate records when this cloud query started; the Completed status is applied
                // later on every path that does not throw.
                oScanObject.ScanStatus = ScanObject.ScanStatuses.Scanning;
                oScanObject.ScanDate = DateTime.Now;
                if(propagateProcessManager) {
                    ProcessManager.updateScanObject(oScanObject);
                }

                // now send the request
                ScanRequestCount++;
                // The response is an encrypted string; anything of 10 characters or fewer is
                // treated as no answer and the result becomes Failed.
                String Data = APIManager.getScanResults(SHA1);

                if(Data.Length > 10) {
                    // decryptData turns the body into XML text; the length check is repeated
                    // because the decrypted text may also be too short to hold a result.
                    Data = StringCrypt.decryptData(Data, true);

                    XmlDocument oXmlDocument = new XmlDocument();
                    if(Data.Length > 10) {

                        oXmlDocument.LoadXml(Data);
                        // The hash is lower-cased for the XPath match against the jSHA1 attribute.
                        // When no node matches, the result stays Undefined and nothing is cached,
                        // but the object is still marked Completed below.
                        XmlNode results_node = oXmlDocument.SelectSingleNode("response/object[@jSHA1='" + SHA1.ToLower() + "']");

                        if(results_node != null) {
                            int iScanResultStatus = 0;
                            // A scanResult that does not parse leaves 0, so the cast gives
                            // Undefined.
                            int.TryParse(results_node.SelectSingleNode("scanResult").InnerText, out iScanResultStatus);
                            ScanResultStatuses oScanResultStatus = (ScanResultStatuses)iScanResultStatus;

                            ScanSendRequests oScanSendRequests = ScanSendRequests.None;
                            // A missing jSendRequest attribute leaves the request as None.
                            if(results_node.Attributes["jSendRequest"] != null) {
                                int jSendRequest = 0;
                                int.TryParse(results_node.Attributes["jSendRequest"].InnerText, out jSendRequest);
                                oScanSendRequests = (ScanSendRequests)jSendRequest;
                            }

                            #region handle data request
                            FileObject oFileObject = null;
                            // SendReport asks for a full report, which is sent only when
                            // ProcessManager still has a live FileObject for this hash; otherwise
                            // the status stays SendReport and is stored that way.
                            if(oScanResultStatus == ScanResultStatuses.SendReport) {
                                // request to send the Full Report
                                oFileObject = ProcessManager.getFileObject(SHA1); // we then query ProcessManager to find if there is a FileObject Actively Scanning
                                if(oFileObject != null) {
                                    bool bForceToClean = false;
                                    // A signer name matching the decrypted constant forces Clean,
                                    // and the response node is rewritten so the cached XML also
                                    // says Clean with no pending request.
                                    if(oFileObject.FileSignerName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.ISJJHKSDFKSH, StringCrypt.EncryptionTypes.def))) {
                                        bForceToClean = true;
                                        oScanResultStatus = ScanResultStatuses.Clean;
                                        results_node.SelectSingleNode("scanResult").InnerText = ((int)oScanResultStatus).ToString();
                                        results_node.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                    }
                                    if(!bForceToClean) {
                                        // sendReport returns an int that is cast to a status, and
                                        // the Icon flag is passed when the cloud also asked for
                                        // the icon. Each returned status is then written back into
                                        // the node so the cache matches what was decided here.
                                        oScanResultStatus = (ScanResultStatuses)oFileObject.sendReport(oScanSendRequests == ScanSendRequests.Icon);
                                        // A returned 0 (Undefined) clears the send request so the
                                        // cached entry does not ask for more data.
                                        if((int)oScanResultStatus == 0) {
                                            results_node.SelectSingleNode("scanResult").InnerText = ((int)oScanResultStatus).ToString();
                                            results_node.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                        } else if(oScanResultStatus == ScanResultStatuses.Undefined_SendFile) {
                                            results_node.SelectSingleNode("scanResult").InnerText = ((int)oScanResultStatus).ToString();
                                            results_node.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.File).ToString();
                                            oScanSendRequests = ScanSendRequests.File;
                                        } else if(oScanResultStatus == ScanResultStatuses.Clean) {
                                            results_node.SelectSingleNode("scanResult").InnerText = ((int)ScanResultStatuses.Clean).ToString();
                                            // if jSendRequest is empty and we don't empty the initial attribute the file in the ProcessManager would stay as Scanning
                                            if(results_node.Attributes["jSendRequest"] != null && results_node.Attributes["jSendRequest"].InnerText.Length < 1) {
                                                results_node.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                            }
                                        } else if(oScanResultStatus == ScanResultStatuses.Rescan) {
                                            // let's query the WSP again
                                            Data = APIManager.getScanResults(SHA1);
                                            if(Data.Length > 10) {
                                                Data = StringCrypt.decryptData(Data, true);
                                                if(Data.Length > 10) {
                                                    oXmlDocument = new XmlDocument();
                                                    oXmlDocument.LoadXml(Data);
                                                    results_node = oXmlDocument.SelectSingleNode("response/object[@jSHA1='" + SHA1.ToLower() + "']");
                                                    if(results_node != null) {
                                                        iScanResultStatus = 0;
                                                        int.TryParse(results_node.SelectSingleNode("scanResult").InnerText, out iScanResultStatus);
                                                        oScanResultStatus = (ScanResultStatuses)iScanResultStatus;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else if(oScanSendRequests == ScanSendRequests.Icon && (oFileObject = ProcessManager.getFileObject(SHA1)) != null && oFileObject.FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.JHSHDJHSDFJKS, StringCrypt.EncryptionTypes.def))) {
                                // request to send the File Icon
                                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((a) => {
                                    // An icon is uploaded only when the status is not SendReport,
                                    // ProcessManager has a live FileObject for the hash, and its
                                    // file name ends with a decrypted suffix. The assignment
                                    // inside the condition sets oFileObject for the lambda, and
                                    // the upload runs on the thread pool so this scan does not
                                    // wait for it.
                                    APIManager.submitFileIcon(oFileObject.FilePath, SHA1);
                                })
                                );
                            }
                            #endregion

                            // build the result
                            result = oScanResultStatus;

                            // This also runs after a SendReport that returned Undefined_SendFile,
                            // since that branch changed the request to File.
                            if(oScanSendRequests == ScanSendRequests.File) {
                                // request to send the File
                                oFileObject = ProcessManager.getFileObject(SHA1);
                                if(oFileObject != null) {

                                    // The upload runs on the thread pool; the lambda captures
                                    // oFileObject, which is not reassigned after this point.
                                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((a) => {
                                        APIManager.submitFile(oFileObject.FilePath, SHA1);
                                    })
                                    );

                                    // Clearing the request before the cache is saved keeps a later
                                    // cache load from asking for the same upload again.
                                    results_node.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                }
                            }

                            // ScanResults is updated under a lock. It is written from the worker
                            // thread and from bulk scans.
                            lock(locker_ScanResults) {
                                // Insert or overwrite, so the latest status for the hash replaces
                                // any earlier one.
                                if(ScanResults.ContainsKey(SHA1)) {
                                    ScanResults[SHA1] = oScanResultStatus;
                                } else {
                                    ScanResults.Add(SHA1, oScanResultStatus);
                                }
                            }

                            // The ScanObject takes its values from the whole response document,
                            // then the same document is written to the cache; CachedDate is set
                            // after the save.
                            oScanObject.loadFromXML(oXmlDocument);
                            oScanObject.LastScannedInternal = DateTime.Now;

                            oScanObject.saveCache(oXmlDocument);
                            oScanObject.CachedDate = DateTime.Now;
                            if(propagateProcessManager) {
                                ProcessManager.updateScanObject(oScanObject);
                            }

                            // The document is dropped only on the path where a matching node was
                            // found.
                            oXmlDocument = null;
                        }
                    } else {
                        result = ScanResultStatuses.Failed;
                    }
                } else {
                    result = ScanResultStatuses.Failed;
                }

                // report the end of the scan
                oScanObject.ScanStatus = ScanObject.ScanStatuses.Completed;
                if(propagateProcessManager) {
                    ProcessManager.updateScanObject(oScanObject);
                }

                // raise ScanCompletedEvent
                if (ScanManager.ScanCompletedEvent != null) { ScanManager.ScanCompletedEvent(SHA1); }

                // A determination above zero counts as a detection; every FileObject
                // ProcessManager holds for the hash is queued. On a Failed scan the determination
                // is whatever the ScanObject loaded from its cache.
                if((int)oScanObject.ScanDetermination > 0) {
                    List<FileObject> FileObjects = ProcessManager.getFileObjects(SHA1);
                    if(FileObjects.Count > 0) {
                        foreach(FileObject oFileObject2detect in FileObjects) {
                            addToMalwareDetectionQueue(oFileObject2detect);
                        }
                    }
                }
            } catch(Exception ex) {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "scan_SHA1 :: " + SHA1, ex);
            }
            return result;
        }

        /// <summary>
        /// Finds the process's main module in ProcessManager, or builds a FileObject from the
        /// process path through loadFileObject, which may itself enqueue the hash, so the same hash
        /// can also reach the background worker. dumpCache deletes the cache entry before the
        /// forced scan, which always reports to ProcessManager. An empty path or unknown PID leads
        /// to no scan.
        /// </summary>
        internal static void scanPID(int pid, bool scanModules, bool dumpCache) {
            try {
                FileObject oFileObject = null;

                if(ProcessManager.ProcessObjects.ContainsKey(pid)) {
                    oFileObject = ProcessManager.ProcessObjects[pid].MainModule;
                }

                if(oFileObject == null) {
                    String FilePath = ProcessesUtils.getProcessFilePath(pid);
                    if(FilePath.Length > 0) {
                        oFileObject = ScanManager.loadFileObject(FilePath);
                    }
                }

                if(oFileObject != null) {

                    if(dumpCache) {
                        ScanObject.deleteCache(oFileObject.SHA1);
                    }

                    scan(oFileObject.SHA1, true, true, "scanPID");
                }
            } catch(Exception ex) {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "PID :: " + pid.ToString(), ex);
            }
        }

        /// <summary>
        /// Holds one bulk scan's counters, detected files and error texts. runBulkScan increments
        /// the counters while collecting, toXML and fromXML move it to and from an XML file, and
        /// toString renders a text report.
        /// </summary>
        [Serializable]
        internal class resultsBulkScan {
            /// <summary>
            /// A new GUID string per bulk scan; it names the saved XML file and is stored in the
            /// settings.
            /// </summary>
            internal String id;
            /// <summary>
            /// Replaced at the end of runBulkScan with every submitted file whose determination is
            /// nonzero, before any false-positive filtering.
            /// </summary>
            internal List<FileObject> detectedFileObjects;
            /// <summary>
            /// Incremented for each process and for each newly hashed module, autorun, download or
            /// extra file, so it can exceed the number of distinct hashes when several processes
            /// share one executable.
            /// </summary>
            internal int statFilesCount;
            internal int statProcessesCount;
            internal int statModulesCount;
            internal int statASEPsCount;
            internal int statDownloadsCount;
            /// <summary>
            /// runBulkScan increments it only for hashes whose forced rescan returns HasResults
            /// with a positive determination; fromXML can also load it.
            /// </summary>
            internal int statDetectionsCount;
            /// <summary>
            /// Counts reports actually sent during the bulk scan; more than 250 of them turns on
            /// throttling for later SendReport answers in a throttled run.
            /// </summary>
            internal int statSendReportsCount;
            internal int statSendFilesCount;
            /// <summary>
            /// Collected hashes minus hashes sent to the cloud. toXML does not write it and fromXML
            /// does not read it.
            /// </summary>
            internal int statIgnoreFilesCount;
            /// <summary>
            /// Short coded messages such as "stasep :: ..." appended whenever a stage catches an
            /// exception; stages continue after adding one.
            /// </summary>
            internal List<String> errors;
            /// <summary>
            /// Set only when the cloud returned an empty response for the whole hash list.
            /// </summary>
            internal String errorCritical;

            /// <summary>
            /// Built on first access and then cached, so changes to detectedFileObjects after that
            /// first read are not reflected.
            /// </summary>
            private Dictionary<ScanObject.ScanDeterminations, List<FileObject>> _detectedFileObjects_byScanDetermination;
            internal Dictionary<ScanObject.ScanDeterminations, List<FileObject>> detectedFileObjects_byScanDetermination {
                get {
                    if(_detectedFileObjects_byScanDetermination == null) {
                        _detectedFileObjects_byScanDetermination = new Dictionary<ScanObject.ScanDeterminations, List<FileObject>>();

                        try {
                            // Files without a ScanObject are skipped. The groups are keyed by the
                            // file's determination.
                            foreach(FileObject oFileObject in this.detectedFileObjects) {
                                if(oFileObject.ScanObject != null) {
                                    // reduce false positive detections
                                    bool ignoreDetection = false;
                                    // IsSafe files are dropped whatever the determination;
                                    // IsProbablySafe and IsProbablyIgnorable files are dropped
                                    // only when the determination is zero or below. For example,
                                    // an IsProbablySafe file with determination 1 stays in the
                                    // groups.
                                    if(oFileObject.IsSafe()) {
                                        ignoreDetection = true;
                                    } else if(oFileObject.IsProbablySafe() && (int)oFileObject.ScanObject.ScanDetermination <= 0) {
                                        ignoreDetection = true;
                                    } else if(oFileObject.IsProbablyIgnorable() && (int)oFileObject.ScanObject.ScanDetermination <= 0) {
                                        ignoreDetection = true;
                                    } else if(isIgnorableDetection(oFileObject)) {
                                        ignoreDetection = true;
                                    }

                                    if(!ignoreDetection) {
                                        if(!_detectedFileObjects_byScanDetermination.ContainsKey(oFileObject.ScanObject.ScanDetermination)) {
                                            _detectedFileObjects_byScanDetermination.Add(oFileObject.ScanObject.ScanDetermination, new List<FileObject>());
                                        }
                                        _detectedFileObjects_byScanDetermination[oFileObject.ScanObject.ScanDetermination].Add(oFileObject);
                                    }
                                }
                            }
                        } catch(Exception ex) {
                            Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "System.Collections.Generic.Dictionary<ScanObject.ScanDeterminations,System.Collections.Generic.List<FileObject>> detectedFileObjects_byScanDetermination = new System.Collections.Generic.Dictionary<ScanObject.ScanDeterminations, System.Collections.Generic.List<FileObject>>();", ex);
                        }
                    }
                    return _detectedFileObjects_byScanDetermination;
                }
            }
            /// <summary>
            /// Returns the size of one determination's group, or 0 when that determination has no
            /// group or the grouping threw.
            /// </summary>
            internal int statDetectionsCountbyScanDetermination(ScanObject.ScanDeterminations ScanDetermination) {
                int result = 0;
                try {
                    if(detectedFileObjects_byScanDetermination.ContainsKey(ScanDetermination)) {
                        result = detectedFileObjects_byScanDetermination[ScanDetermination].Count;
                    }
                } catch(Exception ex) {
                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "ScanDetermination :: ", ex);
                }
                return result;
            }

            /// <summary>
            /// Each counter is read only when its element is present, and a value that fails to
            /// parse leaves the field at 0 (TryParse writes 0 on failure). Files are rebuilt from
            /// disk paths, not from stored hashes, so a file that no longer exists is dropped and a
            /// changed file gets its new hash.
            /// </summary>
            internal static resultsBulkScan fromXML(XmlDocument oXmlDocument) {
                resultsBulkScan loadedResultsBulkScan = new resultsBulkScan();
                try {
                    // Root Element
                    if(oXmlDocument.DocumentElement.SelectSingleNode("jSessionId") != null) {
                        loadedResultsBulkScan.id = oXmlDocument.DocumentElement.SelectSingleNode("jSessionId").InnerText;
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statFilesCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statFilesCount").InnerText, out loadedResultsBulkScan.statFilesCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statProcessesCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statProcessesCount").InnerText, out loadedResultsBulkScan.statProcessesCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statModulesCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statModulesCount").InnerText, out loadedResultsBulkScan.statModulesCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statASEPsCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statASEPsCount").InnerText, out loadedResultsBulkScan.statASEPsCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statDownloadsCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statDownloadsCount").InnerText, out loadedResultsBulkScan.statDownloadsCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statDetectionsCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statDetectionsCount").InnerText, out loadedResultsBulkScan.statDetectionsCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statSendReportsCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statSendReportsCount").InnerText, out loadedResultsBulkScan.statSendReportsCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("statSendFilesCount") != null) {
                        Int32.TryParse(oXmlDocument.DocumentElement.SelectSingleNode("statSendFilesCount").InnerText, out loadedResultsBulkScan.statSendFilesCount);
                    }
                    if(oXmlDocument.DocumentElement.SelectSingleNode("detectedFileObjects") != null) {
                        XmlNode oXmlNodeDetectedFileObjects = oXmlDocument.DocumentElement.SelectSingleNode("detectedFileObjects");
                        if(oXmlNodeDetectedFileObjects != null) {

                            // Childs Element
                            XmlNodeList oXmlNodeList_FileObj = oXmlNodeDetectedFileObjects.SelectNodes("FileObj");
                            if((oXmlNodeList_FileObj != null) && (oXmlNodeList_FileObj.Count > 0)) {
                                foreach (XmlElement oXmlElement_FileObj in oXmlNodeList_FileObj) {
                                    XmlNode FileObjectNode = oXmlElement_FileObj.SelectSingleNode("fileObject");
                                    if(FileObjectNode != null) {
                                        // A FileObj without jFilePath throws here; the catch below
                                        // ends the whole loop, so later entries are not loaded,
                                        // while counters already read are kept.
                                        String FilePath = FileObjectNode.SelectSingleNode("jFilePath").InnerText;
                                        if(File.Exists(FilePath)) {
                                            FileObject oFileObject = new FileObject(FilePath);
                                            // The ScanObject is created from the freshly computed
                                            // hash, so the determination comes from its cache
                                            // entry, not from the saved XML.
                                            oFileObject.ScanObject = new ScanObject(oFileObject.SHA1);
                                            if(FileObjectNode.SelectSingleNode("jPID") != null) {
                                                Int32.TryParse(FileObjectNode.SelectSingleNode("jPID").InnerText, out oFileObject.PID);
                                            }
                                            if(FileObjectNode.SelectSingleNode("jURL") != null) {
                                                oFileObject.FileSourceURL = FileObjectNode.SelectSingleNode("jURL").InnerText;
                                            }

                                            loadedResultsBulkScan.detectedFileObjects.Add(oFileObject);
                                        }
                                    }
                                }
                            }

                        }
                    }
                } catch(Exception ex) {
                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "import errors", ex);
                }
                return loadedResultsBulkScan;
            }

            /// <summary>
            /// Writes counters and files under a bulkScan root with the element names fromXML
            /// reads. An exception is logged and the partly built document is returned, so callers
            /// get a document even on failure.
            /// </summary>
            internal static XmlDocument toXML(resultsBulkScan oResultsBulkScan) {
                XmlDocument oXmlDocument = new XmlDocument();
                oXmlDocument.LoadXml("<bulkScan />");
                try {
                    XmlNode oXmlNode = null;

                    // Root Element
                    oXmlNode = oXmlDocument.CreateElement("jSessionId");
                    // id starts as "" from the constructor; a null id would throw and leave the
                    // document without counters.
                    oXmlNode.InnerText = oResultsBulkScan.id.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statFilesCount");
                    oXmlNode.InnerText = oResultsBulkScan.statFilesCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statProcessesCount");
                    oXmlNode.InnerText = oResultsBulkScan.statProcessesCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statModulesCount");
                    oXmlNode.InnerText = oResultsBulkScan.statModulesCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statASEPsCount");
                    oXmlNode.InnerText = oResultsBulkScan.statASEPsCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statDownloadsCount");
                    oXmlNode.InnerText = oResultsBulkScan.statDownloadsCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statDetectionsCount");
                    oXmlNode.InnerText = oResultsBulkScan.statDetectionsCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statSendReportsCount");
                    oXmlNode.InnerText = oResultsBulkScan.statSendReportsCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    oXmlNode = oXmlDocument.CreateElement("statSendFilesCount");
                    oXmlNode.InnerText = oResultsBulkScan.statSendFilesCount.ToString();
                    oXmlDocument.DocumentElement.AppendChild(oXmlNode);

                    XmlNode detectedFileObjectsNode = oXmlDocument.CreateElement("detectedFileObjects");
                    if(oResultsBulkScan.detectedFileObjects != null) {
                        foreach (FileObject oFileObject in oResultsBulkScan.detectedFileObjects) {
                            XmlNode oXmlNode2 = oXmlDocument.CreateElement("FileObj");
                            // Each FileObj wraps the inner XML of getFileObjectXML; fromXML
                            // expects that to hold a fileObject element with jFilePath. A file
                            // whose XML comes back null is left out.
                            XmlDocument oXmlDocument_getFileObjectXML = oFileObject.getFileObjectXML(false);
                            if(oXmlDocument_getFileObjectXML != null) {
                                oXmlNode2.InnerXml = oXmlDocument_getFileObjectXML.InnerXml;
                                detectedFileObjectsNode.AppendChild(oXmlNode2);
                            }
                        }
                    }
                    oXmlDocument.DocumentElement.AppendChild(detectedFileObjectsNode);
                } catch(Exception ex) {
                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "export errors", ex);
                }
                return oXmlDocument;
            }

            /// <summary>
            /// The label text is embedded in each custom numeric format string, so a count of
            /// 1234567 prints "Threats Found: 1,234,567" with the current culture's group
            /// separator, and 0 prints "Threats Found: 0" through the final 0 placeholder.
            /// </summary>
            internal static String toString(resultsBulkScan oResultsBulkScan) {
                StringBuilder sb = new StringBuilder("");
                sb.AppendLine("Scan Date: " + DateTime.Now.ToString());
                // Uses the size of detectedFileObjects, which includes every nonzero
                // determination, not statDetectionsCount.
                sb.AppendLine(oResultsBulkScan.detectedFileObjects.Count.ToString("Threats Found: #,###,##0"));
                sb.AppendLine(oResultsBulkScan.statFilesCount.ToString("Files Scanned: #,###,##0"));
                sb.AppendLine(oResultsBulkScan.statProcessesCount.ToString("Process Files Scanned: #,###,##0"));
                sb.AppendLine(oResultsBulkScan.statModulesCount.ToString("Process Modules Scanned: #,###,##0"));
                sb.AppendLine(oResultsBulkScan.statASEPsCount.ToString("Autorun Points Scanned: #,###,##0"));
                sb.AppendLine(oResultsBulkScan.statDownloadsCount.ToString("Downloads Scanned: #,###,##0"));
                sb.AppendLine(oResultsBulkScan.statSendReportsCount.ToString("Scanned by Cloud Engine: #,###,##0"));
                sb.AppendLine("");
                sb.AppendLine("");

                sb.AppendLine("Threats detected");
                sb.AppendLine("");

                // all detections
                foreach (FileObject detectedFileObject in oResultsBulkScan.detectedFileObjects)
                {
                    sb.AppendLine("Threat Details");
                    sb.AppendLine("");

                    sb.AppendLine("Threat path        : " + detectedFileObject.FilePath);
                    sb.AppendLine("Threat publisher   : " + detectedFileObject.FilePublisher);
                    // The signer line appears only for signed files, so reports for unsigned files
                    // have one line fewer per threat.
                    if (detectedFileObject.FileSignerName.Length>0)
                        sb.AppendLine("Threat signer      : " + detectedFileObject.FileSignerName);
                    sb.AppendLine("Threat MD5         : " + detectedFileObject.MD5);
                    sb.AppendLine("Threat SHA1        : " + detectedFileObject.SHA1);
                    sb.AppendLine("Creation Date      : " + calbeBex.Utilities.FileSystemUtils.getFileCreationTime(detectedFileObject.FilePath));
                    // Reads the ScanObject of each detected file, so every entry in
                    // detectedFileObjects needs one.
                    sb.AppendLine("Engine Detections  : " + detectedFileObject.ScanObject.ScanDetections.Count.ToString());
                    sb.AppendLine("Engine Consensus   : " + detectedFileObject.ScanObject.ScanDetermination.ToString());
                    foreach (ScanDetection scanDetection in detectedFileObject.ScanObject.ScanDetections)
                    {
                        // Detections from the engine named Cloud show no determination; the others
                        // append it in brackets, with the text determination_G shortened to G in
                        // the enum name.
                        sb.AppendLine("Scan Detection     : " + scanDetection.EngineName  + "  |  " + scanDetection.DetectionName + (scanDetection.EngineName == "Cloud" ? "" : " (" + scanDetection.Determination.ToString().Replace("determination_G","G") + ")"));
                    }

                    sb.AppendLine("");
                }

                return sb.ToString();
            }

            /// <summary>
            /// Applies only when the ScanObject exists and its determination is zero or below.
            /// Three cases mark it ignorable: the one detection comes from Cloud alone; the file
            /// name matches a decrypted constant and the file is unsigned; or both name and display
            /// name match decrypted constants and the file is unsigned. Name comparisons ignore
            /// case.
            /// </summary>
            internal static bool isIgnorableDetection(FileObject detectedFileObject) {
                if(detectedFileObject.ScanObject != null && (int)detectedFileObject.ScanObject.ScanDetermination <= 0) {
                    if(detectedFileObject.ScanObject.ScanDetections != null && detectedFileObject.ScanObject.ScanDetections.Count == 1 && detectedFileObject.ScanObject.ScanDetections.First().EngineName.Equals("Cloud")) {
                        return true;
                    }
                    if(detectedFileObject.FileName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.DHSJHKKKKKLLL, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase) && detectedFileObject.FileSignerName.Length == 0) {
                        return true;
                    }
                    if(detectedFileObject.FileName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.LLLJGJKHHSHDSS, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase) && detectedFileObject.FileDisplayName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.JJLSDHJHS, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase) && detectedFileObject.FileSignerName.Length == 0) {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Lists are created and strings set to "" so that toXML, toString and the grouping
            /// property can read them without null checks.
            /// </summary>
            public resultsBulkScan() {
                id = "";
                detectedFileObjects = new List<FileObject>();
                errors = new List<String>();
                errorCritical = "";
            }
        }

        /// <summary>
        /// Replaced with a new instance at the start of each runBulkScan; callers that kept an
        /// earlier reference keep the old results.
        /// </summary>
        internal static ScanManager.resultsBulkScan oResultsBulkScan = new ScanManager.resultsBulkScan();

        /// <summary>
        /// Shorthand with debug, save and notThrottled all false.
        /// </summary>
        internal static ScanManager.resultsBulkScan runBulkScan(bool IgnoreExpiration, bool AlwaysIncludeDetections, bool IncludeCriticals, bool IncludeDeepCriticals, bool sendURLs, bool sendASEPs, bool sendNetworkStack) {
            return runBulkScan(IgnoreExpiration, AlwaysIncludeDetections, IncludeCriticals, IncludeDeepCriticals, sendURLs, sendASEPs, sendNetworkStack, false, false, false);
        }
        /// <summary>
        /// Same as the full overload with debug and notThrottled false.
        /// </summary>
        internal static ScanManager.resultsBulkScan runBulkScan(bool IgnoreExpiration, bool AlwaysIncludeDetections, bool IncludeCriticals, bool IncludeDeepCriticals, bool sendURLs, bool sendASEPs, bool sendNetworkStack, bool save) {
            return runBulkScan(IgnoreExpiration, AlwaysIncludeDetections, IncludeCriticals, IncludeDeepCriticals, sendURLs, sendASEPs, sendNetworkStack, false, save, false);
        }
        /// <summary>
        /// Stages in order: running processes and their modules, autorun paths, downloads when
        /// IncludeCriticals, extra folders when IncludeDeepCriticals, one cloud lookup, rescans,
        /// optional uploads of URLs, autoruns and network stack, the detected list, optional save.
        /// Progress runs about 0-3 preparing, 3-45 processes, 47-60 autoruns, 65-95 cloud analysis,
        /// 96-98 finishing, 100 done. The returned object is the static oResultsBulkScan, also
        /// readable while the scan runs.
        /// </summary>
        internal static ScanManager.resultsBulkScan runBulkScan(bool IgnoreExpiration, bool AlwaysIncludeDetections, bool IncludeCriticals, bool IncludeDeepCriticals, bool sendURLs, bool sendASEPs, bool sendNetworkStack, bool debug, bool save, bool notThrottled) {

            // prepare variables & allow to cancel
            cancelBulkScan = false;
            // Set before anything else so that scan() posts no queue worker during the bulk scan.
            IsRunningBulkScan = true;

            StringBuilder sb_debug = new StringBuilder("");

            float fProgress = 0.0f;
            float fProgressMaxIncrement = 0.0f;

            oResultsBulkScan = new ScanManager.resultsBulkScan();
            oResultsBulkScan.id = Guid.NewGuid().ToString();

            try {

                if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress += 1.0f), "Preparing System Scan ..."); }
                if(ScanManager.BulkScanStageEvent != null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.pre); }

                // declare & initialize variables
                List<String> sha1s = new List<String>();
                // Keyed by lower-cased hash, so the first source to reach a hash keeps it: process
                // executables, then modules, autoruns, downloads and extra files. ignoreFromScan
                // later holds only the entries chosen for the cloud request, and
                // _copiedDetections_rescan holds hashes whose report answered Rescan.
                var results_dictionary_FileObjects = new Dictionary<String, FileObject>();
                var ignoreFromScan = new Dictionary<String, FileObject>();
                List<String> _copiedDetections_rescan = new List<String>();

                List<String> ProcessModules = new List<String>();
                List<String> filePaths = new List<String>();

                // PID to command line from WMI; only processes listed here are checked for a
                // generic host.
                Dictionary<int, String> processesCommandLines = new Dictionary<int, String>();
                try {
                    processesCommandLines = ProcessesUtils.getProcessCommandLinesWMI();
                    if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress += 2), "Preparing System Scan ..."); }

                    if(ScanManager.BulkScanStageEvent != null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.scanProcesses); }
                    List<Process> processes = ProcessesUtils.getProcessesEx();
                    // Spreads the process stage over the range up to 45. After the two preparation
                    // steps fProgress is 3, so 21 processes add (45 - 3) / 21 = 2 each. An empty
                    // list gives an infinite increment that the loop never applies.
                    fProgressMaxIncrement = (float)(45.0f - fProgress) / processes.Count;
                    foreach (Process process in processes) {
                        // Cancelling jumps to COMPLETED, which still reports 100 and raises
                        // BulkScanCompletedEvent but skips the cloud lookup and the saving of
                        // results.
                        if(cancelBulkScan) { goto COMPLETED; }

                        fProgress += fProgressMaxIncrement;
                        try {
                            // Reading HasExited or MainModule can throw for processes this one may
                            // not inspect; the per-process catch reports it through
                            // BulkScanErrorEvent and moves to the next process.
                            if(process != null && !process.HasExited) {

                                String ProcessModuleFileName = "";
                                String processGenericHostUtility = "";

                                // resolve the path of the generic host process if so
                                if (processesCommandLines.ContainsKey(process.Id))
                                {
                                    // If FileSystemUtils recognises the main module as a generic
                                    // host, the file named in its command line becomes the
                                    // process's primary file and the host binary is recorded
                                    // separately. The command line is used only after
                                    // resolveFilePath turns it into a non-empty path.
                                    String processHostProcessorPath = FileSystemUtils.getGenericHostProcessor(process.MainModule.FileName);
                                    if (processHostProcessorPath.Length > 0)
                                    {
                                        String commandLine = FileSystemUtils.getCommandFilePathFromGenericHostProcessor(processesCommandLines[process.Id]);
                                        if (commandLine.Length > 0)
                                        {
                                            commandLine = FileSystemUtils.resolveFilePath(commandLine);
                                        }

                                        if (commandLine.Length > 0)
                                        {
                                            ProcessModuleFileName = commandLine;
                                            processGenericHostUtility = processHostProcessorPath;
                                        }
                                    }
                                }

                                // Without a resolved host target, the process's own executable is
                                // the primary file.
                                if (ProcessModuleFileName.Length == 0)
                                {
                                    ProcessModuleFileName = process.MainModule.FileName;
                                }

                                // Counted once per live process, even when its executable hash was
                                // already collected from another process.
                                oResultsBulkScan.statProcessesCount++;
                                oResultsBulkScan.statFilesCount++;

                                FileObject FileObjProcess = new FileObject(ProcessModuleFileName);
                                FileObjProcess.PID = process.Id;
                                // An empty hash, meaning the file could not be hashed, is never
                                // added; a duplicate hash keeps the first FileObject with its PID.
                                if (FileObjProcess.SHA1.Length > 0 && !results_dictionary_FileObjects.ContainsKey(FileObjProcess.SHA1.ToLower()))
                                {
                                    FileObjProcess.ScanObject = new ScanObject(FileObjProcess.SHA1);
                                    results_dictionary_FileObjects.Add(FileObjProcess.SHA1.ToLower(), FileObjProcess);

                                    if(debug) { sb_debug.AppendLine("processExectuable PID=" + process.Id + " SHA1=" + FileObjProcess.SHA1 + " FilePath=" + FileObjProcess.FilePath); }
                                }

                                // The host binary is added under the same PID, and FileObjProcess
                                // then refers to it, so the following event and progress text name
                                // the host.
                                if (processGenericHostUtility.Length > 0)
                                {
                                    FileObjProcess = new FileObject(processGenericHostUtility);
                                    FileObjProcess.PID = process.Id;
                                    if (FileObjProcess.SHA1.Length > 0 && !results_dictionary_FileObjects.ContainsKey(FileObjProcess.SHA1.ToLower()))
                                    {
                                        FileObjProcess.ScanObject = new ScanObject(FileObjProcess.SHA1);
                                        results_dictionary_FileObjects.Add(FileObjProcess.SHA1.ToLower(), FileObjProcess);
                                        if (debug) { sb_debug.AppendLine("processHostProcessorPath PID=" + process.Id + " SHA1=" + FileObjProcess.SHA1 + " FilePath=" + FileObjProcess.FilePath); }
                                    }
                                }

                                // Raised for every live process, including ones whose hash was
                                // already collected.
                                if(ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(FileObjProcess, false); }

                                // now lets analyse the process modules
                                String excutableName = FileObjProcess.FileName;

                                if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Process PID#" + excutableName); }

                                // Modules equal to the primary file (compared case-insensitively)
                                // or missing on disk are skipped; only modules with a new hash are
                                // counted and added.
                                ProcessModules = ProcessesUtils.getProcessModules(process.Id);
                                foreach (String processModule in ProcessModules) {
                                    if(cancelBulkScan) { goto COMPLETED; }

                                    try {
                                        if (processModule.Length > 0 && processModule.ToLower() != ProcessModuleFileName.ToLower() && File.Exists(processModule))
                                        {
                                            FileObject FileObjProcessModule = new FileObject(processModule);
                                            if (FileObjProcessModule.SHA1.Length > 0 && !results_dictionary_FileObjects.ContainsKey(FileObjProcessModule.SHA1.ToLower()))
                                            {
                                                oResultsBulkScan.statFilesCount++;
                                                oResultsBulkScan.statModulesCount++;
                                                if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Process PID#" + excutableName + System.Environment.NewLine + "Expanding Process Module " + FileObjProcessModule.FileName); }

                                                FileObjProcessModule.PID = process.Id;
                                                FileObjProcessModule.ScanObject = new ScanObject(FileObjProcessModule.SHA1);

                                                if(ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(FileObjProcessModule, false); }

                                                results_dictionary_FileObjects.Add(FileObjProcessModule.SHA1.ToLower(), FileObjProcessModule);

                                                if(debug) { sb_debug.AppendLine("processModule PID=" + process.Id + " SHA1=" + FileObjProcessModule.SHA1 + " FilePath=" + FileObjProcessModule.FilePath); }
                                            }
                                        }
                                    } catch(Exception ex) {
                                        // A module that fails to hash or read is skipped silently
                                        // unless debug output is on.
                                        if(debug) { sb_debug.AppendLine("NOT processModule FILE=" + processModule + " ERROR=" + ex.Message); }
                                    }
                                }

                            }
                        }catch(Exception ex) {
                            // One failing process adds a message for listeners; the loop continues
                            // with the next process.
                            if(ScanManager.BulkScanErrorEvent!= null) { ScanManager.BulkScanErrorEvent("Error while analyzing processes " + ex.Message + " | 6511265811"); }
                            if(debug) { sb_debug.AppendLine("NOT BulkScanFileEvent " + ex.Message); }
                        }
                    }
                    processes = null;
                } catch(Exception ex) {
                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: scan processes", ex);
                    // Reached when listing processes or command lines fails as a whole; the stage
                    // is abandoned and the scan continues with autoruns.
                    oResultsBulkScan.errors.Add("stms :: " + ex.Message);
                }

                try {

                    // The progress value is set, not added to, so it jumps to 47 however far the
                    // process stage got.
                    if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 47.0f), "Analysing Windows Persistence ..."); }
                    if(ScanManager.BulkScanStageEvent != null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.scanASEPs); }

                    filePaths = ASEPs.getASEPFilePaths();
                    if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 50.0f), "Analysing Windows Persistence ..."); }

                    // The progress range from 50 to 60 is shared among the returned autorun paths.
                    if((filePaths != null) & (filePaths.Count > 0)) {
                        List<String> ASEPFilesReviewed = new List<String>();
                        fProgressMaxIncrement = (float)(60.0f - fProgress) / filePaths.Count;
                        foreach (String filePath in filePaths) {
                            if(cancelBulkScan) { goto COMPLETED; }

                            try {
                                fProgress += fProgressMaxIncrement;
                                // Paths are compared lower-cased, so one file listed under several
                                // autorun entries with different letter case is hashed once.
                                if (!ASEPFilesReviewed.Contains(filePath.ToLower()))
                                {
                                    FileObject FileObjASEP = new FileObject(filePath);
                                    // Counts and adds only hashes not yet collected from processes
                                    // or earlier autorun paths.
                                    if(FileObjASEP.SHA1.Length > 0 && !results_dictionary_FileObjects.ContainsKey(FileObjASEP.SHA1.ToLower())) {
                                        oResultsBulkScan.statFilesCount++;
                                        oResultsBulkScan.statASEPsCount++;
                                        if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Windows Persistence " + FileObjASEP.FileName); }

                                        FileObjASEP.ScanObject = new ScanObject(FileObjASEP.SHA1);
                                        if(ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(FileObjASEP, false); }

                                        results_dictionary_FileObjects.Add(FileObjASEP.SHA1.ToLower(), FileObjASEP);

                                        if(debug) { sb_debug.AppendLine("ASEP SHA1=" + FileObjASEP.SHA1 + " FilePath=" + FileObjASEP.FilePath); }
                                    }
                                    // Marked reviewed whether or not its hash was new, so the same
                                    // path is never hashed twice in this stage.
                                    ASEPFilesReviewed.Add(filePath.ToLower());
                                }
                            }
                            catch (Exception ex)
                            {
                                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "ASEP :: " + filePath, ex);
                            }
                        }
                    }
                }catch(Exception ex) {
                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: scan asep", ex);
                    oResultsBulkScan.errors.Add("stasep :: " + ex.Message);
                }

                // Web Browsers
                if(IncludeCriticals) {
                    // The download stage runs only when IncludeCriticals is set, and only after a
                    // last cancel check.
                    if(cancelBulkScan) { goto COMPLETED; }

                    try {
                        if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress += 1.0f), "Analysing Downloads"); }
                        if(ScanManager.BulkScanStageEvent!= null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.scanDownloads); }

                        List<WebBrowserUtils.DownloadedFile> ExeDownloads = new List<WebBrowserUtils.DownloadedFile>();

                        // Downloads come from MSEUtils and from each installed browser; every
                        // source's entries are merged into one list before filtering.
                        ExeDownloads.AddRange(MSEUtils.getDownloadFiles());

                        if (WebBrowserUtils.isInstalledInternetExplorer())
                            ExeDownloads.AddRange(WebBrowserUtils.getDownloadsInternetExplorer());

                        if (WebBrowserUtils.isInstalledGoogleChrome())
                            ExeDownloads.AddRange(WebBrowserUtils.getDownloadsGoogleChrome());

                        if (WebBrowserUtils.isInstalledMozillaFirefox())
                            ExeDownloads.AddRange(WebBrowserUtils.getDownloadsMozillaFirefox());

                        if (ExeDownloads.Count > 0)
                        {
                            int item_count = 0;
                            // Newest downloads first by EndTime, so the count limit below keeps
                            // the most recent ones.
                            foreach (WebBrowserUtils.DownloadedFile oDownloadedFile in (from item in ExeDownloads orderby item.EndTime descending select item))
                            {

                                try
                                {
                                    if (cancelBulkScan) { goto COMPLETED; }
                                    // Requires that the file still exists and that the recorded
                                    // URL is longer than 5 characters.
                                    if (File.Exists(oDownloadedFile.FilePath) && oDownloadedFile.URL.Length > 5)
                                    {

                                        bool ignoreCDFolders = false;

                                        // Paths in these two Windows folders that contain a braced
                                        // subfolder are skipped despite being listed as downloads.
                                        if (oDownloadedFile.FilePath.Contains("\\Windows\\System32\\iecompatctrl") && oDownloadedFile.FilePath.Contains("\\{"))
                                        {
                                            ignoreCDFolders = true;
                                        }

                                        if (oDownloadedFile.FilePath.Contains("\\Windows\\Downloaded Program Files") && oDownloadedFile.FilePath.Contains("\\{"))
                                        {
                                            ignoreCDFolders = true;
                                        }

                                        // we don't need to review files bigger than 20mb
                                        if (FileSystemUtils.getFileSize(oDownloadedFile.FilePath) > 20971520)
                                        {
                                            ignoreCDFolders = true;
                                        }

                                        if (!ignoreCDFolders)
                                        {
                                            FileObject FileObjDownload = new FileObject(oDownloadedFile.FilePath);
                                            // Only downloads carry a source URL here, which is
                                            // what the sendURLs step later collects.
                                            FileObjDownload.FileSourceURL = oDownloadedFile.URL;
                                            if (!results_dictionary_FileObjects.ContainsKey(FileObjDownload.SHA1.ToLower()))
                                            {
                                                oResultsBulkScan.statFilesCount++;
                                                oResultsBulkScan.statDownloadsCount++;
                                                if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Download " + FileObjDownload.FileName); }

                                                FileObjDownload.ScanObject = new ScanObject(FileObjDownload.SHA1);
                                                if (ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(FileObjDownload, false); }

                                                results_dictionary_FileObjects.Add(FileObjDownload.SHA1.ToLower(), FileObjDownload);
                                                if (debug) { sb_debug.AppendLine("BulkScanDownload SHA1=" + FileObjDownload.SHA1 + " FilePath=" + FileObjDownload.FilePath); }
                                            }

                                            // restrict the number of downloads reviewed
                                            if (item_count++ > 150) {
                                                break;
                                            }
                                        }

                                    }
                                } catch (Exception ex)
                                {
                                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "download", ex);
                                    oResultsBulkScan.errors.Add("xsa :: " + ex.Message);
                                }
                            }
                        }
                    } catch(Exception ex) {
                        Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: ie downloads", ex);
                        oResultsBulkScan.errors.Add("csasd :: " + ex.Message);
                    }
                }

                // Deep collection only with IncludeDeepCriticals. Each source sits in its own
                // empty catch, so an unreadable folder skips just that source. Paths are gathered
                // first and hashed afterwards.
                if(IncludeDeepCriticals) {

                    try {

                        if(ScanManager.BulkScanStageEvent != null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.scanCriticals); }

                        // The path cap is 25000 without throttling and 5000 otherwise; it is
                        // checked between sources, so one large folder can push the list past it.
                        int iMaxFilesCount = notThrottled ? 25000 : 5000;

                        List<String> legacyFilePaths = new List<String>();

                        try {

                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing C:\\ProgramData\\Microsoft\\Windows\\Start Menu\\Programs\\Startup"); }
                            if(Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.KFHSJIHSJDFJSKL, StringCrypt.EncryptionTypes.def))) {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.KFHSJIHSJDFJSKL, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.HASHJKKSJDJHSLL, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            }

                            // Checked before adding, not after: with 4900 paths and a folder of
                            // 300 matches, the list grows to 5200.
                            if (legacyFilePaths.Count < iMaxFilesCount) {
                                if (Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.HSJDHJHGSD, StringCrypt.EncryptionTypes.def)))
                                {
                                    legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.HSJDHJHGSD, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.HASHJKKSJDJHSLL, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                                }
                            }
                        } catch { }

                        #region tmp
                        try {
                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing %TMP%"); }
                            // The temp folder is searched recursively with two decrypted file
                            // patterns, each checked against the cap separately.
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(Path.GetTempPath()))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(Path.GetTempPath(), StringCrypt.Decrypt(StringCrypt.Constants.SKDHDFHKHWIURILSJF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            }
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(Path.GetTempPath()))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(Path.GetTempPath(), StringCrypt.Decrypt(StringCrypt.Constants.NKNSYYSKLIEIYEIUUURURLJJDF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            }
                        } catch { }
                        #endregion

                        #region IE Cache
                        try {
                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing IE Cache"); }
                            // The Internet cache is added without a cap check, searched
                            // recursively with the same two patterns.
                            legacyFilePaths.AddRange(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringCrypt.Decrypt(StringCrypt.Constants.SKDHDFHKHWIURILSJF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            legacyFilePaths.AddRange(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringCrypt.Decrypt(StringCrypt.Constants.NKNSYYSKLIEIYEIUUURURLJJDF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                        } catch { }
                        #endregion

                        #region Firefox Cache
                        try {
                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Firefox Cache"); }
                            // These browser cache folders are searched at top level only.
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.JFHHSHJFHKSKHHSJEERI, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.JFHHSHJFHKSKHHSJEERI, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.SKDHDFHKHWIURILSJF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.TopDirectoryOnly).ToList());
                            }
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.KSDJHDDUOEWWUEJDHSQPP, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.KSDJHDDUOEWWUEJDHSQPP, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.NKNSYYSKLIEIYEIUUURURLJJDF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.TopDirectoryOnly).ToList());
                            }
                        } catch { }
                        #endregion

                        #region Chrome Cache
                        try {
                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Chrome Cache"); }
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.HJKKLILKAAKLOOOUUYYHJJJ, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.HJKKLILKAAKLOOOUUYYHJJJ, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.SKDHDFHKHWIURILSJF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.TopDirectoryOnly).ToList());
                            }
                        } catch { }
                        try {
                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Chrome Cache"); }
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.LJSDHJKSJHSDSKLL, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.LJSDHJKSJHSDSKLL, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.NKNSYYSKLIEIYEIUUURURLJJDF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.TopDirectoryOnly).ToList());
                            }
                        } catch { }
                        try {
                            if(Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.JHHKSHFDJSKLS, StringCrypt.EncryptionTypes.def))) {
                                if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Chrome Cache"); }
                                // Each profile folder is searched recursively unless its name ends
                                // with one of the excluded decrypted suffixes. This loop uses
                                // greater-than: at exactly 5000 paths the temp checks above would
                                // skip, but a profile folder is still added.
                                foreach (String profileFolder in Directory.GetDirectories(StringCrypt.Decrypt(StringCrypt.Constants.JHHKSHFDJSKLS, StringCrypt.EncryptionTypes.def), "*", System.IO.SearchOption.TopDirectoryOnly))
                                {
                                    try {
                                        bool exclude = false;
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.JKSDJKJKLSDFKLLMMM, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.KDJDSJKKSHKLDX, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.CVKSKWJKSHKKKSZX, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.KDJJSHFHGHSZX, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.VCSJJKSHSYSHJKS, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.PYSHNHJDKHCJKSD, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.QKDNKPQJFHSDHSDHHHKSDHDF, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (profileFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.SKNHSHKJSKSHBZYYKLLLLKA, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (legacyFilePaths.Count > iMaxFilesCount) { exclude = true; }
                                        if(!exclude) {
                                            legacyFilePaths.AddRange(Directory.GetFiles(profileFolder, StringCrypt.Decrypt(StringCrypt.Constants.SKDHDFHKHWIURILSJF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                                            legacyFilePaths.AddRange(Directory.GetFiles(profileFolder, StringCrypt.Decrypt(StringCrypt.Constants.NKNSYYSKLIEIYEIUUURURLJJDF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                                        }
                                        // Stops visiting further profile folders once the cap is
                                        // exceeded.
                                        if(legacyFilePaths.Count > iMaxFilesCount) { break; }
                                    } catch {
                                    }
                                }
                            }
                        } catch { }
                        #endregion

                        #region Java Cache
                        try {
                            if(Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))) {
                                if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Java Cache"); }
                                // Every top-level folder of the local application data folder,
                                // apart from the excluded names, is searched recursively with both
                                // patterns, using the same cap rules as the profile loop.
                                foreach (String userFolder in Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "*", System.IO.SearchOption.TopDirectoryOnly))
                                {
                                    try {
                                        bool exclude = false;
                                        if (userFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.SHHJSRDFGWE, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (userFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.YHDHSJHHSHSDN, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (userFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.LSJKDSJHKSHDHS, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if (userFolder.EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.YSDFHGHGDHSDFH, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { exclude = true; }
                                        if(legacyFilePaths.Count > iMaxFilesCount) { exclude = true; }
                                        if(!exclude) {
                                            legacyFilePaths.AddRange(Directory.GetFiles(userFolder, StringCrypt.Decrypt(StringCrypt.Constants.SKDHDFHKHWIURILSJF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                                            legacyFilePaths.AddRange(Directory.GetFiles(userFolder, StringCrypt.Decrypt(StringCrypt.Constants.NKNSYYSKLIEIYEIUUURURLJJDF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                                        }
                                        if(legacyFilePaths.Count > iMaxFilesCount) { break; }
                                    } catch { }
                                }
                            }
                        } catch { }
                        #endregion

                        #region AppData
                        try {
                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing AppData"); }
                            // Two folders from decrypted constants are searched with the two usual
                            // patterns, and a third with two other patterns, each step checking
                            // the cap first.
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.KLJHHSHKDHSJHHKHS, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.KLJHHSHKDHSJHHKHS, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.SKDHDFHKHWIURILSJF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            }
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.PHJHJHHHSHJS, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.PHJHJHHHSHJS, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.NKNSYYSKLIEIYEIUUURURLJJDF, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            }
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.LLJSKDOOWUUUELJJDJJD, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.LLJSKDOOWUUUELJJDJJD, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.LLJIEIJSSJKFJLU, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            }
                            if (legacyFilePaths.Count < iMaxFilesCount && Directory.Exists(StringCrypt.Decrypt(StringCrypt.Constants.LLJSKDOOWUUUELJJDJJD, StringCrypt.EncryptionTypes.def)))
                            {
                                legacyFilePaths.AddRange(Directory.GetFiles(StringCrypt.Decrypt(StringCrypt.Constants.LLJSKDOOWUUUELJJDJJD, StringCrypt.EncryptionTypes.def), StringCrypt.Decrypt(StringCrypt.Constants.LLJIEIJSSJKFJLE, StringCrypt.EncryptionTypes.def), System.IO.SearchOption.AllDirectories).ToList());
                            }
                        } catch { }
                        #endregion

                        // Each path is hashed by building a FileObject; only new hashes are
                        // counted and added. This loop does not check cancelBulkScan, so a cancel
                        // takes effect at the check before the cloud stage.
                        if(legacyFilePaths.Count > 0) {
                            int iProcessed = 0;
                            foreach (String filePath in legacyFilePaths) {
                                try {
                                    FileObject FileObj_CriticalFile = new FileObject(filePath);
                                    if(!results_dictionary_FileObjects.ContainsKey(FileObj_CriticalFile.SHA1.ToLower())) {
                                        oResultsBulkScan.statFilesCount++;
                                        if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing Other Criticals " + FileObj_CriticalFile.FilePath); }

                                        FileObj_CriticalFile.ScanObject = new ScanObject(FileObj_CriticalFile.SHA1);
                                        if(ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(FileObj_CriticalFile, false); }

                                        results_dictionary_FileObjects.Add(FileObj_CriticalFile.SHA1.ToLower(), FileObj_CriticalFile);

                                        if(debug) { sb_debug.AppendLine("critical SHA1=" + FileObj_CriticalFile.SHA1 + " FilePath=" + FileObj_CriticalFile.FilePath + " count=" + iProcessed + " of " + legacyFilePaths.Count); }

                                        // restrict the number of files processed
                                        if((iProcessed++) > iMaxFilesCount) { break; }
                                    }
                                } catch(Exception ex) {
                                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "other criticals :: " + filePath, ex);
                                }
                            }
                        }
                    } catch(Exception ex) {
                        Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: other criticals", ex);
                        oResultsBulkScan.errors.Add("csf :: " + ex.Message);
                    }

                }

                // send to cloud
                if(results_dictionary_FileObjects.Count > 0) {
                    // The cloud stage runs only when something was collected; otherwise the scan
                    // goes straight to the detected list, which is then empty.
                    if(cancelBulkScan) { goto COMPLETED; }
                    if(ScanManager.BulkScanStageEvent!= null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.connectToCloud); }
                    if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 65.0f), "Contacting Cloud Services \r\nTransmitting System Details"); }
                    try {
                        foreach (var results_dictionary_FileObjects_KeyValuePair in results_dictionary_FileObjects) {
                            try {
                                // Keys in the source dictionary are already unique; ContainsKey
                                // here only keeps Add from throwing.
                                if (results_dictionary_FileObjects_KeyValuePair.Value != null && !ignoreFromScan.ContainsKey(results_dictionary_FileObjects_KeyValuePair.Key))
                                {
                                    // Files collected by every stage above already have a
                                    // ScanObject; this covers any that do not.
                                    if(results_dictionary_FileObjects_KeyValuePair.Value.ScanObject == null) {
                                        results_dictionary_FileObjects_KeyValuePair.Value.ScanObject = new ScanObject(results_dictionary_FileObjects_KeyValuePair.Value.SHA1);
                                    }

                                    // A file is sent when IgnoreExpiration is set, when its cached
                                    // result has expired, or when AlwaysIncludeDetections is set
                                    // and its cached result lists detections. A file with a fresh
                                    // clean cache entry is not sent and is not part of the
                                    // results.
                                    if (IgnoreExpiration || results_dictionary_FileObjects_KeyValuePair.Value.ScanObject.IsExpired || (AlwaysIncludeDetections && results_dictionary_FileObjects_KeyValuePair.Value.ScanObject.ScanDetections != null && results_dictionary_FileObjects_KeyValuePair.Value.ScanObject.ScanDetections.Count > 0))
                                    {
                                        // we are excluding a few too
                                        bool ignoreFile = false;

                                        // Files under this program's own directory are never sent;
                                        // paths are compared as lower-cased substrings.
                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FilePath.ToLower().Contains(Manager.CurrentDirectory.ToLower())) { ignoreFile = true; }
                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FilePath.ToLower().Contains(StringCrypt.Decrypt(StringCrypt.Constants.YURSYSYSHDSKJD, StringCrypt.EncryptionTypes.def).ToLower())) { ignoreFile = true; }

                                        // The next rules drop native-image CLR files whose
                                        // publisher, name, original file name, signer or path
                                        // match decrypted constants; several require the file to
                                        // be unsigned.
                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FilePublisher == StringCrypt.Decrypt(StringCrypt.Constants.KSDKHKJHSSDJHK, StringCrypt.EncryptionTypes.def) && results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.JKKKSSJWJS, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FileCLRNGened) { ignoreFile = true; }
                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FilePublisher == StringCrypt.Decrypt(StringCrypt.Constants.KDJGJKSGGSFFGGT, StringCrypt.EncryptionTypes.def) && results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.KSHKJKSHDHJSDK, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FileCLRNGened) { ignoreFile = true; }

                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.JSHJKSJHSKHKJHSDFI, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.OriginalFilename.ToLower().Replace(StringCrypt.Decrypt(StringCrypt.Constants.WYHHHLDKLIU, StringCrypt.EncryptionTypes.def),"").Equals(results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower()) && results_dictionary_FileObjects_KeyValuePair.Value.FileCLRNGened && results_dictionary_FileObjects_KeyValuePair.Value.FileCLRAssembly) { ignoreFile = true; }
                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.NHSKHSHDHKJHSD, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.OriginalFilename.ToLower().Replace(StringCrypt.Decrypt(StringCrypt.Constants.QKDNKPQJFHMKKKSIHDHE, StringCrypt.EncryptionTypes.def),"").Equals(results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower()) && results_dictionary_FileObjects_KeyValuePair.Value.FileCLRNGened && results_dictionary_FileObjects_KeyValuePair.Value.FileCLRAssembly) { ignoreFile = true; }

                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().Equals(StringCrypt.Decrypt(StringCrypt.Constants.HJUYLISIEIRURNMVSJJF, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FileSignerName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.SGJJJTIWURUEURHDUE, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { ignoreFile = true; }
                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().Equals(StringCrypt.Decrypt(StringCrypt.Constants.PHJJLLLISIEIRURGHKKBBJ, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FileSignerName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.SJNHSJYTSIEIRURUEUYD, StringCrypt.EncryptionTypes.def), StringComparison.OrdinalIgnoreCase)) { ignoreFile = true; }

                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().Equals(StringCrypt.Decrypt(StringCrypt.Constants.QHKLLLLISIEIRURGHKKBBJ, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FilePath.ToLower().Contains(StringCrypt.Decrypt(StringCrypt.Constants.JKDFTSHHKHDSYERUYIGI, StringCrypt.EncryptionTypes.def))) { ignoreFile = true; }

                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().Equals(StringCrypt.Decrypt(StringCrypt.Constants.QQQLAAAOSIEIRUREIPCMD, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FilePath.ToLower().Contains(StringCrypt.Decrypt(StringCrypt.Constants.JKDFTSHHKHDSYERUYIGI, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FileSignerName.Length == 0) { ignoreFile = true; }

                                        if (results_dictionary_FileObjects_KeyValuePair.Value.FileName.ToLower().Equals(StringCrypt.Decrypt(StringCrypt.Constants.DSHDSHKILYIEWEURYWIWD, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FilePath.ToLower().Contains(StringCrypt.Decrypt(StringCrypt.Constants.HDUWBAOWJKMSCTTYYQII, StringCrypt.EncryptionTypes.def)) && results_dictionary_FileObjects_KeyValuePair.Value.FileSignerName.Length == 0) { ignoreFile = true; }

                                        // Only files that passed every exclusion are copied into
                                        // ignoreFromScan, which from here on is the set of
                                        // submitted files.
                                        if (!ignoreFile) {
                                            ignoreFromScan.Add(results_dictionary_FileObjects_KeyValuePair.Key, results_dictionary_FileObjects_KeyValuePair.Value);
                                        }

                                    }
                                }
                            } catch(Exception ex) {
                                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "ignoreFromScan", ex);
                            }
                        }

                        // For example, 800 collected files of which 650 are submitted give 150.
                        oResultsBulkScan.statIgnoreFilesCount = results_dictionary_FileObjects.Count - ignoreFromScan.Count;

                        // After this the collected FileObjects are reachable only through
                        // ignoreFromScan.
                        results_dictionary_FileObjects.Clear();
                        if (ignoreFromScan.Count > 0)
                        {

                            sha1s = ignoreFromScan.Keys.Distinct().ToList();
                            if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 65.0f), "Analysing System Objects Details"); }
                            // All submitted hashes go in one request; the response is an encrypted
                            // string holding one result node per hash.
                            String results = APIManager.getScanResults(sha1s);

                            // Unlike single scans, any non-empty response is decrypted and parsed;
                            // malformed XML throws and is caught by the ss0 handler, which skips
                            // the remaining analysis.
                            if (results.Length > 0) {

                                if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 70.0f), "Connection terminated \r\nDecrypting Compressed Transmission"); }

                                results = StringCrypt.decryptData(results, true);

                                XmlDocument oXmlDocument = new XmlDocument();
                                oXmlDocument.LoadXml(results);

                                // The XPath selecting the result nodes comes from a decrypted
                                // constant.
                                XmlNodeList oXmlNodeList = oXmlDocument.SelectNodes(StringCrypt.Decrypt(StringCrypt.Constants.NBSDFJHXZSDKDFSASMA, StringCrypt.EncryptionTypes.def));
                                if (oXmlNodeList != null)
                                {
                                    int iScanResultStatusesCount = oXmlNodeList.Count;
                                    int iScanResultStatusesProcessed = 0;

                                    // Change from ScanStatus to a progress bar information
                                    if (ScanManager.BulkScanStageEvent != null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.analysis); }
                                    if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 75.0f), "Scanning in Progress"); }
                                    // Spreads 75 to 95 across the nodes, so 400 nodes add 0.05
                                    // each; an empty list divides by 1 instead of 0.
                                    fProgressMaxIncrement = (float)(95.0f - fProgress) / (iScanResultStatusesCount > 0 ? iScanResultStatusesCount : 1);

                                    if (debug) { sb_debug.AppendLine("Failed = -1, Undefined = 0, HasResults = 1, Clean = 2, SendReport = 3, Rescan = 4, Undefined_SendFile = 5"); }
                                    if (debug) { sb_debug.AppendLine("result nodes=" + oXmlNodeList.Count.ToString()); }
                                    if (debug) { sb_debug.AppendLine("---"); }

                                    foreach (XmlNode results_node_result in oXmlNodeList)
                                    {
                                        if (cancelBulkScan) { goto COMPLETED; }
                                        iScanResultStatusesProcessed++;
                                        try {

                                            Action action_getNewScanResults = null;
                                            Action action_submitFileIcon = null;

                                            // The object keeps the lower-cased hash and a
                                            // reference to ignoreFromScan so thread-pool uploads
                                            // can find the file after this loop iteration ends.
                                            var objthis = new ScanManager_results_node_results_content() { ignoreFromScan = ignoreFromScan, SHA1 = results_node_result.Attributes["jSHA1"].InnerText.ToLower() };

                                            // The indexer throws KeyNotFoundException for a hash
                                            // that was not submitted; the per-node catch logs it,
                                            // records an srn error, and the node is skipped.
                                            String _filedisplayname = ignoreFromScan[objthis.SHA1].FileName;

                                            // Display names for progress get a decrypted prefix
                                            // chosen by file name suffix, and for the first two
                                            // cases only when the file came from a process.
                                            if (ignoreFromScan[objthis.SHA1].PID > 0 && ignoreFromScan[objthis.SHA1].FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.KKKSLDHSD, StringCrypt.EncryptionTypes.def))) {
                                                _filedisplayname = StringCrypt.Decrypt(StringCrypt.Constants.KSJISJKHSLMKKJ, StringCrypt.EncryptionTypes.def) + ignoreFromScan[objthis.SHA1].FileName;
                                            } else if (ignoreFromScan[objthis.SHA1].PID > 0 && ignoreFromScan[objthis.SHA1].FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.JKKSMNSKHKLSHHKSD, StringCrypt.EncryptionTypes.def))) {
                                                _filedisplayname = StringCrypt.Decrypt(StringCrypt.Constants.HWGSAMSHKJL, StringCrypt.EncryptionTypes.def) + ignoreFromScan[objthis.SHA1].FileName;
                                            } else if (ignoreFromScan[objthis.SHA1].FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.KSJDHLLSJKJKSAAAM, StringCrypt.EncryptionTypes.def))) {
                                                _filedisplayname = StringCrypt.Decrypt(StringCrypt.Constants.JKHSJKKLDKSNS, StringCrypt.EncryptionTypes.def) + ignoreFromScan[objthis.SHA1].FileName;
                                            }

                                            if (ignoreFromScan.ContainsKey(objthis.SHA1)) {
                                                fProgress += fProgressMaxIncrement;
                                                if(ScanManager.BulkScanProgressEvent != null) {
                                                    ScanManager.BulkScanProgressEvent((int)fProgress, "Analysing: " + _filedisplayname + (iScanResultStatusesCount <= 0 ? "" : "\r\n" + iScanResultStatusesProcessed.ToString("#,###,###,##0") + " of " + iScanResultStatusesCount.ToString("#,###,###,##0")));
                                                }

                                                int iScanResultStatus = 0;
                                                int.TryParse(results_node_result.SelectSingleNode("scanResult").InnerText, out iScanResultStatus);
                                                ScanResultStatuses oScanResultStatus = (ScanResultStatuses)iScanResultStatus;

                                                if (debug) { sb_debug.AppendLine("result from cloud = " + oScanResultStatus.ToString() + " filename=" + ignoreFromScan[objthis.SHA1] + " path=" + ignoreFromScan[objthis.SHA1].FilePath); }

                                                ScanSendRequests oSendRequests = ScanManager.ScanSendRequests.None;
                                                if (results_node_result.Attributes["jSendRequest"] != null)
                                                {
                                                    int iSendRequests = 0;
                                                    Int32.TryParse(results_node_result.Attributes["jSendRequest"].InnerText, out iSendRequests);
                                                    oSendRequests = (ScanManager.ScanSendRequests)iSendRequests;
                                                }

                                                // SendReport is handled here like scan(SHA1, ...),
                                                // with the same signer rule and with throttling for
                                                // long runs.
                                                if(oScanResultStatus == ScanResultStatuses.SendReport) {

                                                    bool bForceToClean = false;
                                                    if(ignoreFromScan[objthis.SHA1].FileSignerName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.ISBKKJDHFUKL, StringCrypt.EncryptionTypes.def))) {
                                                        bForceToClean = true;
                                                        oScanResultStatus = ScanResultStatuses.Clean;
                                                        results_node_result.SelectSingleNode("scanResult").InnerText = ((int)oScanResultStatus).ToString();
                                                        results_node_result.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                                    }
                                                    // In a throttled run, once more than 250 reports
                                                    // were sent (the 252nd SendReport onwards), the
                                                    // status and node are set to Clean. Files that are
                                                    // probably ignorable, probably safe or native-image
                                                    // compiled then skip the report; any other file
                                                    // still sends one, and its status is replaced by the
                                                    // sendReport result.
                                                    if (!bForceToClean && !notThrottled && oResultsBulkScan.statSendReportsCount > 250)
                                                    {
                                                        // reduce false positive detections
                                                        if (ignoreFromScan[objthis.SHA1].IsProbablyIgnorable()) {
                                                            bForceToClean = true;
                                                        } else if (ignoreFromScan[objthis.SHA1].IsProbablySafe()) {
                                                            bForceToClean = true;
                                                        } else if(ignoreFromScan[objthis.SHA1].FileCLRNGened) {
                                                            bForceToClean = true;
                                                        }

                                                        oScanResultStatus = ScanResultStatuses.Clean;
                                                        results_node_result.SelectSingleNode("scanResult").InnerText = ((int)ScanResultStatuses.Clean).ToString();
                                                        results_node_result.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();

                                                    }

                                                    if (!bForceToClean)
                                                    {
                                                        oResultsBulkScan.statSendReportsCount++;
                                                        if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Sending Report: " + _filedisplayname + (iScanResultStatusesCount <= 0 ? "" : "\r\n" + iScanResultStatusesProcessed.ToString("#,###,###,##0") + " of " + iScanResultStatusesCount.ToString("#,###,###,##0"))); }

                                                        if (ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(ignoreFromScan[objthis.SHA1], true); }

                                                        // request for the report
                                                        oScanResultStatus = (ScanResultStatuses)ignoreFromScan[objthis.SHA1].sendReport(oSendRequests == ScanSendRequests.Icon);

                                                        if (debug) { sb_debug.AppendLine("result after own opinion = " + oScanResultStatus.ToString() + " filename=" + ignoreFromScan[objthis.SHA1]  + " path=" + ignoreFromScan[objthis.SHA1].FilePath); }

                                                        if ((int)oScanResultStatus == 0)
                                                        {
                                                            results_node_result.SelectSingleNode("scanResult").InnerText = ((int)oScanResultStatus).ToString();
                                                            results_node_result.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                                        } else if (oScanResultStatus == ScanResultStatuses.Clean)
                                                        {
                                                            results_node_result.SelectSingleNode("scanResult").InnerText = ((int)ScanResultStatuses.Clean).ToString();
                                                            if (results_node_result.Attributes["jSendRequest"] != null)
                                                            {
                                                                results_node_result.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                                            }
                                                        } else if (oScanResultStatus == ScanResultStatuses.Rescan && !_copiedDetections_rescan.Contains(objthis.SHA1))
                                                        {
                                                            // rescanned once all the results are processed
                                                            _copiedDetections_rescan.Add(objthis.SHA1);
                                                        }

                                                    }

                                                } else {
                                                    // A Report request on a status other than SendReport
                                                    // sends the report without the icon; the signer rule
                                                    // records Clean without sending. Errors here are
                                                    // swallowed.
                                                    if (oSendRequests == ScanSendRequests.Report) {
                                                        try {
                                                            bool bSkipReport = false;
                                                            if (ignoreFromScan[objthis.SHA1].FileSignerName.Equals(StringCrypt.Decrypt(StringCrypt.Constants.ISBKKJDHFUKL, StringCrypt.EncryptionTypes.def))) {
                                                                bSkipReport = true;
                                                                oScanResultStatus = ScanResultStatuses.Clean;
                                                            }
                                                            if (!bSkipReport) {
                                                                oResultsBulkScan.statSendReportsCount++;
                                                                if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Sending Report: " + ignoreFromScan[objthis.SHA1].FileName + (iScanResultStatusesCount <= 0 ? "" : "\r\n" + iScanResultStatusesProcessed.ToString("#,###,###,##0") + " of " + iScanResultStatusesCount.ToString("#,###,###,##0"))); }

                                                                if (ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(ignoreFromScan[objthis.SHA1], true); }

                                                                oScanResultStatus = (ScanResultStatuses)ignoreFromScan[objthis.SHA1].sendReport(false);

                                                                if (debug) { sb_debug.AppendLine("report requested filename=" + ignoreFromScan[objthis.SHA1] + " path=" + ignoreFromScan[objthis.SHA1].FilePath); }
                                                            }
                                                        } catch { }
                                                    }
                                                    // The icon upload applies only to file names ending
                                                    // with a decrypted suffix and runs on the thread
                                                    // pool through objthis.
                                                    if(oSendRequests == ScanSendRequests.Icon && ignoreFromScan[objthis.SHA1].FileName.ToLower().EndsWith(StringCrypt.Decrypt(StringCrypt.Constants.NKNSEIRIRWKLLZZ, StringCrypt.EncryptionTypes.def))) {
                                                        // request to send the File Icon
                                                        try {
                                                            if(debug) { sb_debug.AppendLine("match 147238489384894 filename=" + ignoreFromScan[objthis.SHA1] + " path=" + ignoreFromScan[objthis.SHA1].FilePath); }
                                                            // The action locals are reset every iteration, so
                                                            // this builds a new delegate for each node.
                                                            if(action_submitFileIcon == null) { action_submitFileIcon = new Action(objthis.action_submitFileIcon_content); }
                                                            System.Threading.ThreadPool.QueueUserWorkItem((a) => { action_submitFileIcon(); }
                                                            );
                                                        }catch(Exception ex) {
                                                            Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: submitFileIcon", ex);
                                                        }
                                                    }
                                                }

                                                // A File request is counted and the upload started
                                                // on the thread pool, then the request is cleared in
                                                // the document so the cached answer does not ask
                                                // again.
                                                if(oSendRequests == ScanSendRequests.File) {
                                                    // request to send the File
                                                    try {
                                                        oResultsBulkScan.statSendFilesCount++;
                                                        if(debug) { sb_debug.AppendLine("match 147238489384894 filename=" + ignoreFromScan[objthis.SHA1] + " path=" + ignoreFromScan[objthis.SHA1].FilePath); }
                                                        if(action_getNewScanResults == null) { action_getNewScanResults = new Action(objthis.action_getNewScanResults_content); }
                                                        System.Threading.ThreadPool.QueueUserWorkItem((a) => { action_getNewScanResults(); }
                                                        );

                                                        results_node_result.Attributes["jSendRequest"].InnerText = ((int)ScanManager.ScanSendRequests.None).ToString();
                                                    } catch(Exception ex) {
                                                        Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: oControlManager_Send_File_To_WSP(ignoreFromScan[oResultsAnalysis.SHA1]);", ex);
                                                    }
                                                }

                                                // Uses the lower-cased hash as key, unlike
                                                // scan(SHA1, ...), which stores the hash as passed.
                                                lock(locker_ScanResults) {
                                                    if(ScanResults.ContainsKey(objthis.SHA1)) {
                                                        ScanResults[objthis.SHA1] = oScanResultStatus;
                                                    } else {
                                                        ScanResults.Add(objthis.SHA1, oScanResultStatus);
                                                    }
                                                }

                                                // For 30 minutes an unforced scan(SHA1, ...) of this
                                                // hash returns the status stored just above without
                                                // a cloud call.
                                                ScannedSHA1s.Add(objthis.SHA1, DateTime.Now.AddMinutes(30));

                                                // Each file's ScanObject loads from and caches the
                                                // whole response document, the same way scan(SHA1,
                                                // ...) does with its single-hash response.
                                                ignoreFromScan[objthis.SHA1].ScanObject.loadFromXML(oXmlDocument);
                                                ignoreFromScan[objthis.SHA1].ScanObject.LastScannedInternal = DateTime.Now;
                                                ignoreFromScan[objthis.SHA1].ScanObject.CachedDate = DateTime.Now;
                                                ignoreFromScan[objthis.SHA1].ScanObject.saveCache(oXmlDocument);

                                                if(ScanManager.BulkScanFileEvent != null) { ScanManager.BulkScanFileEvent(ignoreFromScan[objthis.SHA1], false); }

                                                // A positive determination queues a detection prompt
                                                // and notifies listeners; Ignore only notifies
                                                // listeners.
                                                if((int)ignoreFromScan[objthis.SHA1].ScanObject.ScanDetermination > 0) {
                                                    addToMalwareDetectionQueue(ignoreFromScan[objthis.SHA1]);
                                                    if(ScanManager.BulkScanDetection!= null) { ScanManager.BulkScanDetection(ignoreFromScan[objthis.SHA1]); }
                                                }else if(ignoreFromScan[objthis.SHA1].ScanObject.ScanDetermination == ScanObject.ScanDeterminations.Ignore) {
                                                    if(ScanManager.BulkScanDetection!= null) { ScanManager.BulkScanDetection(ignoreFromScan[objthis.SHA1]); }
                                                }

                                            }
                                        }
                                        catch(Exception ex)
                                        {
                                            Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: results_node_results", ex);
                                            oResultsBulkScan.errors.Add("srn :: " + ex.Message);
                                        }
                                    }
                                }

                                if (ScanManager.BulkScanStageEvent != null) { ScanManager.BulkScanStageEvent(ScanManager.stageBulkScan.post); }
                                if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 96.0f), "Finishing System Scan"); }

                                try
                                {
                                    // A jStatusCode of 3404 on the response root calls
                                    // APIManager.registerUser; any other code is only noted in
                                    // debug output.
                                    if (oXmlDocument.DocumentElement.Attributes["jStatusCode"] != null)
                                    {
                                        if(debug) { sb_debug.AppendLine("ScanResults :: "); }
                                        if (oXmlDocument.DocumentElement.Attributes["jStatusCode"].InnerText == "3404")
                                        {
                                            APIManager.registerUser();
                                        }
                                    }
                                } catch(Exception ex)
                                {
                                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "oXmlDocument.DocumentElement.Attributes[\"jStatusCode\"]", ex);
                                    oResultsBulkScan.errors.Add("stsc :: " + ex.Message);
                                }

                            }else
                            {
                                // An empty response logs the number of hashes sent and records the
                                // same decrypted message as an error and as errorCritical.
                                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "", new Exception(StringCrypt.Decrypt(StringCrypt.Constants.YYSHHDHSGW, StringCrypt.EncryptionTypes.def) + sha1s.Count.ToString()));
                                if(ScanManager.BulkScanErrorEvent != null) { ScanManager.BulkScanErrorEvent(StringCrypt.Decrypt(StringCrypt.Constants.ISJJHKSDFKSH_REQ, StringCrypt.EncryptionTypes.def)); }
                                oResultsBulkScan.errors.Add(StringCrypt.Decrypt(StringCrypt.Constants.ISJJHKSDFKSH_REQ, StringCrypt.EncryptionTypes.def));
                                oResultsBulkScan.errorCritical = StringCrypt.Decrypt(StringCrypt.Constants.ISJJHKSDFKSH_REQ, StringCrypt.EncryptionTypes.def);
                            }
                        }
                    }catch(Exception ex) {
                        Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: send to cloud", ex);
                        oResultsBulkScan.errors.Add("ss0 :: " + ex.Message);
                    }

                    if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 97.0f), "Finishing System Scan"); }

                    // Each Rescan hash gets a forced single scan without ProcessManager updates,
                    // then its ScanObject reloads the cache that scan wrote. Only a HasResults
                    // answer with a positive determination counts as a detection here.
                    if (_copiedDetections_rescan.Count > 0) {
                        // detections that require re-scanning
                        try {
                            if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 98.0f), "Finishing System Scan :: Re-Scanning " + _copiedDetections_rescan.Count.ToString() + " file" + (_copiedDetections_rescan.Count == 1 ? "" : "s")); }
                            foreach (string sha1 in _copiedDetections_rescan)
                            {

                                if (cancelBulkScan) { goto COMPLETED; }

                                try {
                                    ScanManager.ScanResultStatuses match = ScanManager.scan(sha1,true,false,"");

                                    if (match == ScanManager.ScanResultStatuses.HasResults && ignoreFromScan.ContainsKey(sha1)) {
                                        ignoreFromScan[sha1].ScanObject.loadCache();

                                        // only count it when the detection exists
                                        if ((int)ignoreFromScan[sha1].ScanObject.ScanDetermination > 0)
                                        {
                                            oResultsBulkScan.statDetectionsCount++;

                                            addToMalwareDetectionQueue(ignoreFromScan[sha1]);
                                            if(ScanManager.BulkScanDetection != null) { ScanManager.BulkScanDetection(ignoreFromScan[sha1]); }
                                        }
                                    }
                                    if (debug) { sb_debug.AppendLine("match 93847209453456 filename=" + ignoreFromScan[sha1] + " path=" + ignoreFromScan[sha1].FilePath); }
                                } catch(Exception ex)
                                {
                                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: rescan", ex);
                                    oResultsBulkScan.errors.Add("csr :: " + sha1 + " :: " + ex.Message);
                                }
                            }
                        } catch(Exception ex)
                        {
                            Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: _copiedDetections_rescan", ex);
                            oResultsBulkScan.errors.Add("csr :: " + ex.Message);
                        }
                    }

                    // Extra uploads run only when a flag asks for them; result is overwritten by
                    // each step and used only for debug lines.
                    if (sendURLs || sendASEPs || sendNetworkStack) {
                        bool result = false;
                        try
                        {
                            if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 98.0f), "Finally Sending Additional System Details"); }

                            if (sendURLs) {
                                // Maps each submitted hash to its source URL; only entries with a
                                // URL longer than 3 characters are kept, and the first one per
                                // hash wins.
                                Dictionary<String, String> sha1_sourceURL = new Dictionary<String, String>();
                                foreach (FileObject oFileObject_loop in ignoreFromScan.Values)
                                {
                                    if (oFileObject_loop.FileSourceURL.Length > 3 && !sha1_sourceURL.ContainsKey(oFileObject_loop.SHA1))
                                    {
                                        sha1_sourceURL.Add(oFileObject_loop.SHA1, oFileObject_loop.FileSourceURL);
                                    }
                                }
                                if (sha1_sourceURL.Count > 0)
                                {
                                    result = APIManager.sendURLs(sha1_sourceURL);
                                }
                                if (debug) { sb_debug.AppendLine("suri=" + result.ToString() + "..."); }
                            }
                            if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 98.0f), "Finally Sending Additional System Details"); }
                            if (sendASEPs) {
                                result = APIManager.sendASEPs(false);
                                if (debug) { sb_debug.AppendLine("sasp result=" + result.ToString() + "..."); }
                            }
                            if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 98.0f), "Finally Sending Additional System Details"); }
                            if (sendNetworkStack) {
                                result = APIManager.sendNetworkStack();
                                if (debug) { sb_debug.AppendLine("snst result=" + result.ToString() + "..."); }
                            }
                        } catch(Exception ex)
                        {
                            Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: suri || sasp || snst", ex);
                            oResultsBulkScan.errors.Add("csr :: " + ex.Message);
                        }
                    }
                }

                // got the file items sent to the cloud, now get cloud detected items
                if (ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Finishing System Scan"); }

                // A fresh list of submitted files whose determination is nonzero, so negative
                // determinations are included; resultsBulkScan's grouping property filters later.
                oResultsBulkScan.detectedFileObjects = new List<FileObject>();
                try
                {
                    foreach (FileObject detectedFileObject in (from item in ignoreFromScan.Values.ToList() where item.ScanObject != null && (int)item.ScanObject.ScanDetermination != 0 select item).ToList())
                    {
                        oResultsBulkScan.detectedFileObjects.Add(detectedFileObject);
                    }
                } catch (Exception ex)
                {
                    Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: detectedFileObjects", ex);
                    oResultsBulkScan.errors.Add("dfo :: " + ex.Message);
                }


                // The results XML goes into a subfolder next to the executing assembly, named by
                // the scan id plus a decrypted suffix; the folder is created when missing.
                if(save) {
                    try {
                        if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)fProgress, "Finishing System Scan"); }

                        XmlDocument oXmlDocument_results = resultsBulkScan.toXML(ScanManager.oResultsBulkScan);

                        if (oXmlDocument_results != null) {
                            String folderPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), StringCrypt.Decrypt(StringCrypt.Constants.JJKSHFHSUHKJDFHKJSD, StringCrypt.EncryptionTypes.def));
                            if(!Directory.Exists(folderPath)) { Directory.CreateDirectory(folderPath); }
                            String filePath = Path.Combine(folderPath, ScanManager.oResultsBulkScan.id + StringCrypt.Decrypt(StringCrypt.Constants.PPLQSHDKJKSKKWOOQNSKQMMMPZMSKKKQM, StringCrypt.EncryptionTypes.def));

                            oXmlDocument_results.Save(filePath);
                        }

                    } catch(Exception ex) {
                        Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "Critical Error :: save storage path", ex);
                        oResultsBulkScan.errors.Add("byp :: " + ex.Message);
                    }
                }

                // The id and the finish time go into two settings; a cancelled scan jumps past
                // this, so the settings keep the previous run's values.
                Settings.setSetting(StringCrypt.Decrypt(StringCrypt.Constants.SSKJJHJKSYYSBVBNJJKSJJHWEUWIHLLMNA, StringCrypt.EncryptionTypes.def), oResultsBulkScan.id);
                Settings.setSetting(StringCrypt.Decrypt(StringCrypt.Constants.KKSHHDHXCXOEIREPPOOZASDHKKZXMSASNMC, StringCrypt.EncryptionTypes.def), DateTime.Now);

                // Both normal completion and cancellation end here, reporting 100 and clearing
                // IsRunningBulkScan before listeners are told.
                COMPLETED:
                if(ScanManager.BulkScanProgressEvent != null) { ScanManager.BulkScanProgressEvent((int)(fProgress = 100.0f), "Finishing"); }

                IsRunningBulkScan = false;
                if (ScanManager.BulkScanCompletedEvent != null) { ScanManager.BulkScanCompletedEvent(); }

                // The debug text is written only when it holds more than 10 characters, into a
                // folder next to the assembly with the current tick count in the file name so runs
                // do not overwrite each other.
                if (debug) {
                    if (sb_debug.Length>10) {

                        sb_debug.AppendLine("stats");
                        sb_debug.AppendLine("detectedFileObjects Count:: " + oResultsBulkScan.detectedFileObjects.Count.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statFilesCount :: " + oResultsBulkScan.statFilesCount.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statIgnoreFilesCount :: " + oResultsBulkScan.statIgnoreFilesCount.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statProcessesCount :: " + oResultsBulkScan.statProcessesCount.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statModulesCount :: " + oResultsBulkScan.statModulesCount.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statASEPsCount :: " + oResultsBulkScan.statASEPsCount.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statDownloadsCount :: " + oResultsBulkScan.statDownloadsCount.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statSendReportsCount :: " + oResultsBulkScan.statSendReportsCount.ToString("#,###,###,###,##0"));
                        sb_debug.AppendLine("statSendFilesCount :: " + oResultsBulkScan.statSendFilesCount.ToString("#,###,###,###,##0"));

                        Console.WriteLine("testing debug a test for herd");
                        String folderPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), StringCrypt.Decrypt(StringCrypt.Constants.LJJHSDYEUEIURIBMZXHAZ, StringCrypt.EncryptionTypes.def));
                        if(!Directory.Exists(folderPath)) { Directory.CreateDirectory(folderPath); }
                        FileSystemUtils.writeFile(Path.Combine(folderPath, StringCrypt.Decrypt(StringCrypt.Constants.YYLADSLKEURURMZNJKQYEIWPP, StringCrypt.EncryptionTypes.def) + DateTime.Now.Ticks.ToString() + StringCrypt.Decrypt(StringCrypt.Constants.MNCIUWURVMNXASTTLQMZ, StringCrypt.EncryptionTypes.def)), sb_debug.ToString(), true);
                    }

                }

            } catch (Exception ex) {
                // An exception that escapes the stages still clears the flag and raises
                // BulkScanCompletedEvent; if it came after COMPLETED, for example while writing
                // debug output, listeners receive the event twice.
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "runScan", ex);
                IsRunningBulkScan = false;
                if (ScanManager.BulkScanCompletedEvent != null) { ScanManager.BulkScanCompletedEvent(); }
                oResultsBulkScan.errors.Add(StringCrypt.Decrypt(StringCrypt.Constants.HGHGUEIIROWIJLKLLJJ, StringCrypt.EncryptionTypes.def) + ex.Message);
            }

            return oResultsBulkScan;
        }

        /// <summary>
        /// Does nothing in scan-only mode, for null, or for excluded paths. A new detection is
        /// added once per file path, then handleMalwareDetection runs on the calling thread and
        /// posts the prompts to the thread pool.
        /// </summary>
        internal static void addToMalwareDetectionQueue(FileObject oFileObject) {
            try {
                // no prompts in scan only mode
                if (Manager.ScanOnlyMode) { return; }

                if(oFileObject == null) { return; }

                if(Exclusions.isExcluded(oFileObject.FilePath)) {
                    return;
                }

                if(!existsMalwareDetectionQueue(oFileObject)) {
                    lock(locker_MalwareDetectionQueue) {
                        MalwareDetectionQueue.Add(new MalwareDetection(oFileObject));
                    }
                    if(MalwareDetectionQueue.Count > 0) { handleMalwareDetection(); }
                }

            } catch(Exception ex) {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "maybe a filepath is illegal here?", ex);
            }
        }

        /// <summary>
        /// Matches by file path ignoring case and includes entries already shown, so a file stays
        /// out of the queue until removeFromMalwareDetectionQueue drops its entry.
        /// </summary>
        internal static bool existsMalwareDetectionQueue(FileObject oFileObject) {
            bool result = false;
            try {
                lock(locker_MalwareDetectionQueue) {
                    if((MalwareDetectionQueue.Count > 0) && (MalwareDetectionQueue.FirstOrDefault(f => f.oFileObject.FilePath.Equals(oFileObject.FilePath, StringComparison.OrdinalIgnoreCase)) != null)) {
                        result = true;
                    }
                }
            }
            catch(Exception ex)
            {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "FilePath :: ", ex);
            }
            return result;
        }

        /// <summary>
        /// Removes every entry with the same path, ignoring case, so the file can be queued and
        /// prompted again later.
        /// </summary>
        internal static void removeFromMalwareDetectionQueue(FileObject oFileObject) {
            try {
                if(existsMalwareDetectionQueue(oFileObject)) {
                    lock(locker_MalwareDetectionQueue) {
                        MalwareDetectionQueue.RemoveAll(f => f.oFileObject.FilePath.Equals(oFileObject.FilePath, StringComparison.OrdinalIgnoreCase));
                    }
                }
            }
            catch(Exception ex)
            {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "FilePath :: ", ex);
            }
        }

        /// <summary>
        /// Dispatches queued detections on the thread pool. Malware is quarantined and reported, or
        /// the user is asked if quarantine returned no id; any other determination always asks.
        /// Each pass dispatches every non-null entry not yet marked as displayed, and the loop
        /// ends once none is undisplayed.
        /// </summary>
        internal static void handleMalwareDetection() {
            try {
                // no prompts in scan only mode
                if (Manager.ScanOnlyMode) { return; }

                // Counts are read outside the lock; only flagging an entry and dispatching it
                // happen under locker_MalwareDetectionQueue.
                if(MalwareDetectionQueue.Count > 0 && MalwareDetectionQueue.Count(f => !f.IsDisplayed) > 0){

                    do {
                        for(int i = 0; i < MalwareDetectionQueue.Count; i++) {
                            if(MalwareDetectionQueue[i] != null && !MalwareDetectionQueue[i].IsDisplayed) {

                                lock(locker_MalwareDetectionQueue) {

                                    // Flagged before dispatch, so a later pass or a concurrent
                                    // call does not dispatch the same entry again and the do-while
                                    // can end.
                                    MalwareDetectionQueue[i].IsDisplayed = true;

                                    // Copied so each callback keeps its own detection even if the
                                    // list changes before it runs.
                                    MalwareDetection detection = MalwareDetectionQueue[i];
                                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((a) => {
                                        if(detection.oFileObject.ScanObject.ScanDetermination == ScanObject.ScanDeterminations.Malware) {
                                            String error;
                                            bool requiresAdmin = false;
                                            // The quarantine call's error text and admin flag are
                                            // not used; only the returned id decides between the
                                            // quarantined and ask events.
                                            String QuarantineGUID = Quarantine.quarantineFileObject(detection.oFileObject, false, out error, out requiresAdmin);
                                            detection.QuarantineGUID = QuarantineGUID;
                                            if(QuarantineGUID.Length > 0) {
                                                if(ScanManager.MalwareDetectionEvent != null)
                                                    ScanManager.MalwareDetectionEvent(detection);
                                            } else {
                                                if(ScanManager.MalwareDetectionAskEvent != null)
                                                    ScanManager.MalwareDetectionAskEvent(detection);
                                            }
                                        }else {
                                            if(ScanManager.MalwareDetectionAskEvent != null)
                                                ScanManager.MalwareDetectionAskEvent(detection);
                                        }
                                    })
                                    );
                                }
                            }
                        }

                        // Ends the loop at once if the list was emptied while dispatching.
                        if(MalwareDetectionQueue.Count <= 0) {
                            break;
                        }
                    }while(MalwareDetectionQueue.Count(f => !f.IsDisplayed) > 0);
                }
            }catch(Exception ex) {
                Manager.logError(MethodInfo.GetCurrentMethod().ReflectedType.Namespace, MethodInfo.GetCurrentMethod().ReflectedType.Name, MethodInfo.GetCurrentMethod().Name, "handleMalwareDetection", ex);
            }
        }

        /// <summary>
        /// Worker posted by scan(). The outer loop re-checks the queue after clearing IsRunning, so
        /// a hash enqueued just as the inner loop ended is still processed. A failed Dequeue leaves
        /// the hash empty and it is skipped. Each hash gets an unforced scan with ProcessManager
        /// updates.
        /// </summary>
        private static void scan(object a) {
        do {
                IsRunning = true;

                while(ScanQueue.Count > 0) {
                    String SHA1 = "";
                    try {
                        lock(locker_ScanQueue) {
                            SHA1 = ScanQueue.Dequeue();
                        }
                    } catch(Exception) {
                    }
                    if(SHA1.Length > 0) { ScanManager.scan(SHA1, false, true, StringCrypt.Decrypt(StringCrypt.Constants.FYWHKLLJJQHLLPPE, StringCrypt.EncryptionTypes.def)); }
                }

                IsRunning = false;

            } while(ScanQueue.Count > 0);
        }
    }

    /// <summary>
    /// Carries a hash and the submitted-files dictionary into thread-pool callbacks from
    /// runBulkScan, so each callback keeps its own hash after the loop has moved on.
    /// </summary>
    internal class ScanManager_results_node_results_content
    {
        public String SHA1 {get; set;}
        public System.Collections.Generic.Dictionary<String, FileObject> ignoreFromScan { get; set; }

        /// <summary>
        /// Uploads the file for this hash; a missing key or a failed upload is swallowed, so the
        /// bulk scan never sees the error.
        /// </summary>
        public void action_getNewScanResults_content() {
            try {
                APIManager.submitFile(this.ignoreFromScan[this.SHA1].FilePath, this.SHA1);
            } catch {
            }
        }
        /// <summary>
        /// Uploads the icon of the file for this hash; errors are swallowed the same way as for the
        /// file upload.
        /// </summary>
        public void action_submitFileIcon_content() {
            try {
                APIManager.submitFileIcon(this.ignoreFromScan[this.SHA1].FilePath, this.SHA1);
            } catch {
            }
        }
    }
}
