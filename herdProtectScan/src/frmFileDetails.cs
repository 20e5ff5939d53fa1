/*
 * Builds the HTML details page for one scanned file and passes it to the form's embedded browser.
 * LoadFileDetails reads the shared oFileObject and writes markup into the sbHTML field in a fixed
 * order. The order is: a heading and summary rows, one block per running process started from the
 * file's path, autostart and installed-program entries, file properties, signature and PE header
 * data, then the collected module, thread and handle lists, sections, imports, .NET types and
 * embedded strings. Most sections sit in their own try block, so a failure there is logged under a
 * section tag and the page goes on with what is already built. When the markup is closed, showHTML
 * runs on webBrowser1's UI thread, but only if the form and control still exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using calbeBex;
using calbeBex.Utilities;

namespace herdProtectScan
{
    /// <summary>
    /// Class representing the Details form to the end user in the graphical user interface.
    /// </summary>
    partial class frmFileDetails : frmBase
    {
        /// <summary>
        /// Builds the whole page into the sbHTML field and then calls showHTML. Every value comes
        /// from the oFileObject field or from live queries of processes, the network stack, the
        /// registry and the file on disk. The method checks whether it is on the browser control's
        /// thread, so it may be called from a worker thread. Nothing is returned; failures are
        /// written through Manager.logError with the method name and a short section tag.
        /// </summary>
        private void LoadFileDetails()
        {
            // The outer try covers any exception the inner blocks do not catch. Such an exception
            // is logged with the tag "details", and showHTML is not reached, so the browser keeps
            // whatever it showed before.
            try
            {                
                // Three side buffers gather the long lists for every running process: loaded
                // modules go into sb, threads into sb1 and handles into sb2. They are kept apart
                // from sbHTML so that the per-process summary rows can link down to them. They are
                // only appended to the page after the PE section.
                StringBuilder sb = new StringBuilder("");
                StringBuilder sb1 = new StringBuilder("");
                StringBuilder sb2 = new StringBuilder("");

                // start of document scope HTML
                sbHTML = new System.Text.StringBuilder("");
                sbHTML.Append("<html>");
                sbHTML.Append("<head>");
                // The X-UA-Compatible meta tag tells the Internet Explorer engine behind the
                // WinForms WebBrowser control to use its newest document mode. Without it the CSS
                // rules below might render in an older mode.
                sbHTML.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">");
                sbHTML.Append("<style>body{font-size:100%;font-family: Microsoft Sans Serif;} td{font-size:100%}</style>");
                sbHTML.Append("<style>a {color:cc0000;text-decoration:none;outline:none;} a:hover{color:000000;text-decoration:none;}</style>");
                // The resource manager's base name is written into the page twice: here as a meta
                // tag and below as a data attribute on the content div.
                sbHTML.Append("<meta name=\"resources\" content=\"" + Program.oResourceManager.BaseName + "\">");
                sbHTML.Append("<style>.row{padding:1px 0px;}</style>");
                sbHTML.Append("<style>.process_detection_th{font-weight:bold;background-color:#BBBBBB;padding:2px;margin-top:8px;}</style>");
                sbHTML.Append("<style>.process_detection_th2{font-weight:bold;display:inline-block;width:180px;vertical-align:top;}</style>");
                sbHTML.Append("<style>.details{display:inline-block;word-wrap:break-word;vertical-align:top;}</style>");
                sbHTML.Append("<style>.danger-red{color:#cc0000;}</style>");
                sbHTML.Append("<style>.spaced{margin-top:8px;}</style>");
                sbHTML.Append("<style>h2{font-size:150%;margin:4px 0px;}</style>");
                sbHTML.Append("<style>hr.light{border:none;border-top:1px solid #DCDCDC;}</style>");
                sbHTML.Append("<style>.path{color:#555555;}</style>");
                sbHTML.Append("<style>.section{margin-bottom:6px;}</style>");
                sbHTML.Append("<style>.title{padding:2px;}</style>");
                sbHTML.Append("</head>");
                // The oncopy and oncontextmenu handlers return false, which blocks copying text
                // and the right-click menu inside the rendered page.
                sbHTML.Append("<body oncopy=\"return false\" oncontextmenu=\"return false\">");
                sbHTML.Append("<div class=\"section\">");
                // This div and the section div above it stay open for the whole page. They are
                // closed together near the end, just before the body and html tags.
                sbHTML.Append("<div class=\"content\" data-resources=\"" + Program.oResourceManager.BaseName + "\">");
                sbHTML.Append("<div class=\"title\">");
                sbHTML.Append("<h2>");
                // The heading uses OriginalFilename only when it equals FileName ignoring case. In
                // every other case it uses FileName. For example, FileName "NOTEPAD.EXE" with
                // OriginalFilename "notepad.exe" gives the heading "notepad.exe". FileName "a.exe"
                // with OriginalFilename "b.exe" gives "a.exe".
                sbHTML.Append("<span class=\"process-summary\">" + WebUtility.HtmlEncode(String.Equals(oFileObject.FileName, oFileObject.OriginalFilename, StringComparison.OrdinalIgnoreCase) ? oFileObject.OriginalFilename : oFileObject.FileName) + "</span>");
                sbHTML.Append("</h2>");
                sbHTML.Append("</div>");
                sbHTML.Append("<div class=\"path\">");
                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FilePath) + "</div>");
                sbHTML.Append("</div>");

                // section for signer entries
                if (oFileObject.FilePublisher.Length > 0 || oFileObject.FileSignerIssuer.Length > 0)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Issuer: </DIV>");

                    // Publisher only, with no signer issuer. The red "(unverified)" marker is
                    // added unless the file is WFP protected; this is the only branch that shows
                    // that marker.
                    if (oFileObject.FilePublisher.Length > 0 && oFileObject.FileSignerIssuer.Length == 0)
                    {
                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FilePublisher) + (!oFileObject.WFPProtected ? " <span class=\"danger-red\">(unverified)</span>" : "") + "</div>");
                    }
                    else if (oFileObject.FilePublisher.Length == 0 && oFileObject.FileSignerIssuer.Length > 0)
                    {
                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileSignerIssuer) + "</div>");
                    }
                    else if (oFileObject.FilePublisher.Length > 0 && oFileObject.FileSignerIssuer.Length > 0 && String.Equals(oFileObject.FileSignerIssuer, oFileObject.FilePublisher, StringComparison.OrdinalIgnoreCase))
                    {
                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileSignerIssuer) + "</div>");
                    }
                    else if (oFileObject.FilePublisher.Length > 0 && oFileObject.FileSignerIssuer.Length > 0)
                    {
                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FilePublisher) + "<br>Signed by: " + WebUtility.HtmlEncode(oFileObject.FileSignerIssuer) + "</div>");
                    }
                    sbHTML.Append("</DIV>");
                }

                // The test uses FileDisplayName, but the row prints FileDisplayNameFriendly. The
                // friendly value is therefore shown only when the raw display name is non-empty.
                if (oFileObject.FileDisplayName.Length > 0)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Name: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileDisplayNameFriendly) + "</div>");
                    sbHTML.Append("</DIV>");
                }

                // The description row is skipped when the description is empty or exactly equal to
                // the display name; Equals here is case-sensitive. As with the name row, the
                // friendly variant is what gets printed.
                if (oFileObject.FileDescription.Length > 0 && !oFileObject.FileDescription.Equals(oFileObject.FileDisplayName))
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Description: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileDescriptionFriendly) + "</div>");
                    sbHTML.Append("</DIV>");
                }

                // For WFP-protected files, a Windows release label is chosen by matching prefixes
                // of the lower-cased FileVersion. The branches are tried top to bottom and the
                // first match wins, so a more specific prefix must come before a shorter one that
                // also matches. For example, "6.0.6002.18005" is caught by "6.0.6002.18" before
                // "6.00." is tried. "6.1.7601.17514" falls through to the "6.1" branch and gives
                // "Windows 7 - Microsoft". If nothing matches, sOSversion stays empty and the row
                // reads only "Yes".
                if (oFileObject.WFPProtected == true)
                {                        
                    String sOSversion = "";
                    if (oFileObject.FileVersion.ToLower().StartsWith("10.0."))
                    {
                        sOSversion = "Windows 10.0 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("8.1"))
                    {
                        sOSversion = "Windows 8.1 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("8.0"))
                    {
                        sOSversion = "Windows 8.0 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("7"))
                    {
                        sOSversion = "Windows 7 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("6.3.9600.20"))
                    {
                        sOSversion = "Windows XP 64-bit";
                    }                        
                    else if (oFileObject.FileVersion.ToLower().StartsWith("6.2.9200.16"))
                    {
                        sOSversion = "Windows 8.0 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("6.1"))
                    {
                        sOSversion = "Windows 7 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("6.0.6002.18"))
                    {
                        sOSversion = "Windows Vista - Microsoft";                            
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("6.0.5700.22"))
                    {
                        sOSversion = "Windows Server 2003/XP/2000 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("6.00."))
                    {
                        sOSversion = "Windows Vista - Microsoft";                                                        
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("5.2"))
                    {
                        sOSversion = "Windows Server 2003 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("5.00."))
                    {
                        sOSversion = "Windows 2000 - Microsoft";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("5.1.26"))
                    {
                        sOSversion = "Windows XP 64-bit";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("5.1.25"))
                    {
                        sOSversion = "Windows XP";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("5.1"))
                    {
                        sOSversion = "Windows XP";
                    }
                    else if (oFileObject.FileVersion.ToLower().StartsWith("5.0"))
                    {
                        sOSversion = "Windows 2000 - Microsoft";
                    }

                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">WFP Protected: </DIV>");
                    // When a label was found it is placed before "Yes" with a comma, for example
                    // "Windows 7 - Microsoft, Yes". The label comes from the fixed strings above,
                    // so it is not HTML-encoded.
                    sbHTML.Append("<div class=\"details\">" + (sOSversion.Length > 0 ? sOSversion + ", " : "") + "Yes</div>");
                    sbHTML.Append("</DIV>");
                }

                // version number
                if (oFileObject.FileVersion.Length > 0)
                {                        
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Version: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileVersion) + "</div>");
                    sbHTML.Append("</DIV>");
                }

                // section for size  (120k (50,536 bytes))
                sbHTML.Append("<DIV CLASS=\"row\">");
                sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Size: </DIV>");
                // FileSize is a string. int.TryParse sets iFileSize to 0 when the text is not a
                // valid Int32, and that includes sizes above 2,147,483,647 bytes. FormatBytes
                // still gets the original string, so the short form can be correct while the byte
                // count in brackets reads 0.
                int iFileSize = 0;
                int.TryParse(oFileObject.FileSize, out iFileSize);
                // "n0" prints the count with the culture's group separator and no decimals. For
                // example, 50536 becomes "50,536" under en-US, giving a row such as "49.4 KB
                // (50,536 bytes)" if FormatBytes uses that style.
                sbHTML.Append("<div class=\"details\">" + StringUtils.FormatBytes(oFileObject.FileSize) + " (" + iFileSize.ToString("n0") + " bytes)</div>");
                sbHTML.Append("</DIV>");

                // The process section covers every running process whose image path matches the
                // file. Any exception that escapes the inner try blocks, for example from
                // Process.GetProcessById when a PID has already exited, is logged as "process".
                // That ends the section for all remaining PIDs, and the page continues with the
                // autostart entries.
                List<int> PIDs = new List<int>();
                try
                {
                    PIDs = ProcessesUtils.getPIDsFromFilePath(oFileObject.FilePath);
                    if (PIDs.Count > 0)
                    {
                        // A PID-keyed map of TCP connections is built once, before the per-process
                        // loop, so the connection table is read a single time however many PIDs
                        // match. A failure here is logged as "network", and the process blocks are
                        // still written without connection rows.
                        System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<NetworkStackUtils.TCPConnectionRow>> dctNetworkConnectionsByPID = new Dictionary<int, System.Collections.Generic.List<NetworkStackUtils.TCPConnectionRow>>();

                        try
                        {
                            NetworkStackUtils oNetworkStackUtils = new calbeBex.Utilities.NetworkStackUtils();
                            oNetworkStackUtils.loadTcpConnections();

                            for (int i = 0; i < oNetworkStackUtils.TCPConnections.Count; i++)
                            {
                                if (PIDs.Contains(oNetworkStackUtils.TCPConnections.Table[i].PID) == false)
                                {
                                    continue;
                                }

                                if (oNetworkStackUtils.TCPConnections.Table[i].Remote.Address.ToString() == "0.0.0.0")
                                {
                                    continue;
                                }

                                if (oNetworkStackUtils.TCPConnections.Table[i].Remote.Address.ToString() == "::")
                                {
                                    continue;
                                }

                                if (oNetworkStackUtils.TCPConnections.Table[i].Remote.Address.ToString().StartsWith("127"))
                                {
                                    continue;
                                }

                                if (oNetworkStackUtils.TCPConnections.Table[i].Remote.Address.ToString().StartsWith("169.254."))
                                {
                                    continue;
                                }

                                // A list for the PID is created on its first accepted connection.
                                // A PID with no accepted rows never gets a key, which is why the
                                // later ContainsKey test decides whether a Network connections row
                                // appears.
                                if (dctNetworkConnectionsByPID.ContainsKey(oNetworkStackUtils.TCPConnections.Table[i].PID) == false)
                                {
                                    dctNetworkConnectionsByPID.Add(oNetworkStackUtils.TCPConnections.Table[i].PID, new List<NetworkStackUtils.TCPConnectionRow>());
                                }

                                dctNetworkConnectionsByPID[oNetworkStackUtils.TCPConnections.Table[i].PID].Add(oNetworkStackUtils.TCPConnections.Table[i]);
                            }
                        }
                        catch (Exception ex)
                        {
                            Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "network", ex);
                        }

                        foreach (int iPID in PIDs)
                        {
                            // A Process object is opened for each PID and disposed at the end of
                            // the iteration. It supplies the window title, start time, memory,
                            // module, thread and handle counts, and priority read below.
                            Process oProcess = Process.GetProcessById(iPID);
                            
                            // Every process block starts with a grey header row that shows the
                            // PID.
                            sbHTML.Append("<DIV CLASS=\"process_detection_th\">Running Process (PID " + iPID.ToString() + ")</DIV>");

                            if (!String.IsNullOrEmpty(oProcess.MainWindowTitle))
                            {
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Window Title: </DIV>");
                                // The window title is escaped by replacing only < and >, not with
                                // HtmlEncode, so any other characters in it are written into the
                                // page as they are.
                                sbHTML.Append("<div class=\"details\">" + oProcess.MainWindowTitle.Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                                sbHTML.Append("</DIV>");
                            }

                            // The owner row is shown only when getProcessOwner returns a non-empty
                            // name. The domain in front of it comes from
                            // Environment.UserDomainName, which belongs to the account running
                            // this program, not from the process's own token.
                            String strProcessOwner = ProcessesUtils.getProcessOwner(oProcess);
                            if (strProcessOwner.Length > 0)
                            {
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">User: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Environment.UserDomainName + "\\" + strProcessOwner) + "</div>");
                                sbHTML.Append("</DIV>");
                            }

                            // The command line is read with a call named for WMI, one query per
                            // PID. An empty result leaves the row out.
                            String strCommandLine = ProcessesUtils.getProcessCommandLineWMI(iPID);
                            if (strCommandLine.Length > 0)
                            {
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Command Line: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(strCommandLine) + "</div>");
                                sbHTML.Append("</DIV>");
                            }

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Started: </DIV>");
                            // The uptime is the difference in ticks between DateTime.Now and
                            // Process.StartTime, which are both local times, cut to minutes by
                            // FormatTimeSpan_ToMins. The absolute start time is shown in brackets.
                            // For example, a process started 90 minutes ago shows the formatted
                            // 90-minute span followed by " ago" and the start time.
                            sbHTML.Append("<div class=\"details\">" + StringUtils.FormatTimeSpan_ToMins(new TimeSpan(DateTime.Now.Ticks - oProcess.StartTime.Ticks)) + " ago (" + oProcess.StartTime.ToLocalTime() + ")</div>");
                            sbHTML.Append("</DIV>");

                            // A parent PID of 0 or less leaves out the whole Parent Process row.
                            int iParentProcessID = ProcessesUtils.getProcessParentPID(oProcess);
                            if (iParentProcessID > 0)
                            {                                    
                                String strParentProcessPath = ProcessesUtils.getFilePathFromPID(iParentProcessID);
                                // If no path is found for the parent and IsUnknownParentProcess
                                // returns false, the text "Unknown" is used. If
                                // IsUnknownParentProcess returns true, the path stays empty.
                                if (strParentProcessPath.Length == 0 && ProcessesUtils.IsUnknownParentProcess(iParentProcessID) == false)
                                {
                                    strParentProcessPath = "Unknown";
                                }

                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Parent Process: </DIV>");
                                // The path in brackets is shown only when it is longer than two
                                // characters, so an empty path prints just the PID and "Unknown"
                                // prints as "1234 (Unknown)".
                                sbHTML.Append("<div class=\"details\">" + iParentProcessID.ToString() + (strParentProcessPath.Length > 2 ? " (" + WebUtility.HtmlEncode(strParentProcessPath) + ")" : "") + "</div>");
                                sbHTML.Append("</DIV>");
                            }

                            // The Local process row needs both checks to pass:
                            // NoiseFilter.iWin7andAbove and isProcessLocal for this PID. A false
                            // result from either leaves the row out; nothing says "No".
                            if (NoiseFilter.iWin7andAbove() && ProcessesUtils.isProcessLocal(iPID))
                            {
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Local process: </DIV>");
                                sbHTML.Append("<div class=\"details\">Yes</div>");
                                sbHTML.Append("</DIV>");
                            }

                            // The Services Host row is written for any process whose file is named
                            // svchost.exe (compared in lower case), or for which isProcessService
                            // is true. The service names are looked up by the file path, not by
                            // the PID, so every svchost.exe block gets the same list of services
                            // that share that image path. An empty list prints "None".
                            if (oFileObject.FileName.ToLower().Equals("svchost.exe") || ProcessesUtils.isProcessService(iPID))
                            {
                                List<String> Services = ServiceUtils.getServiceNamesFromFilePath(oFileObject.FilePath);
                                if (Services.Count > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Services Host: </DIV>");
                                    sbHTML.Append("<div class=\"details\">");
                                    foreach (String service in Services)
                                    {
                                        sbHTML.Append("<div>" + WebUtility.HtmlEncode(service) + "</div>");
                                    }
                                    sbHTML.Append("</div>");
                                    sbHTML.Append("</DIV>");
                                }
                                else 
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Services Host: </DIV>");
                                    sbHTML.Append("<div class=\"details\">None</div>");
                                    sbHTML.Append("</DIV>");
                                }
                            }

                            if (dctNetworkConnectionsByPID.ContainsKey(iPID))
                            {
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Network connections: </DIV>");
                                sbHTML.Append("<div class=\"details\">");
                                List<String> ConnectionsAdded = new List<String>();
                                foreach (NetworkStackUtils.TCPConnectionRow oTCPConnectionRow in dctNetworkConnectionsByPID[iPID])
                                {
                                    if (ConnectionsAdded.Contains(oTCPConnectionRow.Remote.Address.ToString() + ":" + oTCPConnectionRow.Remote.Port.ToString()))
                                    {
                                        continue;
                                    }

                                    // getHostName is called once per distinct endpoint, while the
                                    // page is being built. The resolved name is shown in brackets
                                    // only when it is longer than two characters.
                                    String strRemoteHostname = NetUtils.getHostName(oTCPConnectionRow.Remote.Address.ToString());
                                    sbHTML.Append("<div>" + WebUtility.HtmlEncode(oTCPConnectionRow.Remote.Address.ToString()) + ":" + oTCPConnectionRow.Remote.Port.ToString() + (strRemoteHostname.Length > 2 ? " (" + WebUtility.HtmlEncode(strRemoteHostname) + ")" : "") + "</div>");
                                    ConnectionsAdded.Add(oTCPConnectionRow.Remote.Address.ToString() + ":" + oTCPConnectionRow.Remote.Port.ToString());
                                }
                                sbHTML.Append("</div>");
                                sbHTML.Append("</DIV>");
                            }

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Working Set: </DIV>");
                            // Working set, private memory and virtual memory are the 64-bit
                            // Process counters, formatted by StringUtils.FormatBytes.
                            sbHTML.Append("<div class=\"details\">" + StringUtils.FormatBytes(oProcess.WorkingSet64) + "</div>");
                            sbHTML.Append("</DIV>");
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Private Memory: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + StringUtils.FormatBytes(oProcess.PrivateMemorySize64) + "</div>");
                            sbHTML.Append("</DIV>");
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Virtual Memory: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + StringUtils.FormatBytes(oProcess.VirtualMemorySize64) + "</div>");
                            sbHTML.Append("</DIV>");

                            List<String> Modules = new List<String>();
                            try
                            {
                                // When more than five modules are found, a full list is written
                                // into sb under the anchor id "modules_<PID>", and the count below
                                // becomes a link to that anchor. Duplicates are removed by
                                // comparing lower-cased names, and the first spelling seen is the
                                // one printed. A failure is logged as "modules" and leaves out the
                                // Modules row.
                                Modules = ProcessesUtils.getProcessModules(iPID);                                
                                if (Modules.Count > 5)
                                {
                                    sb.Append("<DIV CLASS=\"process_detection_th\" id=\"modules_" + iPID.ToString() + "\">Modules loaded by process " + iPID.ToString() + "</DIV>");
                                    List<String> ModulesAdded = new List<String>();
                                    foreach (String module in Modules)
                                    {
                                        if (ModulesAdded.Contains(module.ToLower()) == false)
                                        {
                                            sb.Append("<div class=\"details\">" + WebUtility.HtmlEncode(module) + "</div>");
                                            ModulesAdded.Add(module.ToLower());
                                        }
                                    }
                                }
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Modules: </DIV>");
                                // With five modules or fewer, the number shown is
                                // oProcess.Modules.Count, not the count from getProcessModules.
                                // With more than five, it is the getProcessModules count, wrapped
                                // in a link to the list.
                                sbHTML.Append("<div class=\"details\">" + (Modules.Count <= 5 ? oProcess.Modules.Count.ToString("n0") : "<a href=\"#modules_" + iPID.ToString() + "\">" + Modules.Count.ToString("n0") + "</a>") + "</div>");
                                sbHTML.Append("</DIV>");
                            }
                            catch (Exception ex)
                            {
                                Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "modules", ex);
                            }

                            try
                            {                                    
                                // Thread details go into sb1 under the anchor id "threads_<PID>".
                                // getThreadModule returns the thread's module file name and,
                                // through the ref argument, its start address. The address is
                                // printed in upper-case hex, for example 0x7FF6A1B2C3D0. A failure
                                // for a single thread is swallowed and only that line is lost. A
                                // failure for the whole collection is logged as "threads".
                                System.Diagnostics.ProcessThreadCollection Threads = oProcess.Threads;
                                if (Threads.Count > 0)
                                {
                                    sb1.Append("<DIV CLASS=\"process_detection_th\" id=\"threads_" + iPID.ToString() + "\">Threads of process " + iPID.ToString() + "</DIV>");

                                    foreach (System.Diagnostics.ProcessThread processThread in Threads)
                                    {
                                        try
                                        {
                                            long threadStartAddress = 0;
                                            string threadModuleFilename = ProcessesUtils.getThreadModule(processThread.Id, oProcess, ref threadStartAddress);

                                            sb1.Append("<div class=\"details\">Thread " + processThread.Id.ToString() + ": " + WebUtility.HtmlEncode(threadModuleFilename) + " (start address 0x" + threadStartAddress.ToString("X") + ")</div>");
                                        }
                                        catch // The handle is invalid
                                        {
                                        }
                                    }

                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Threads: </DIV>");
                                    // Unlike modules and handles, the Threads count is always a
                                    // link to the anchor, because the section is only written when
                                    // at least one thread exists.
                                    sbHTML.Append("<div class=\"details\"><a href=\"#threads_" + iPID.ToString() + "\">" + oProcess.Threads.Count.ToString("n0") + "</a></div>");
                                    sbHTML.Append("</DIV>");
                                }
                            }
                            catch (Exception exc)
                            {
                                Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "threads", exc);
                            }

                            List<FileHandleUtils.HandleStruct> oFileHandleStruct = new List<FileHandleUtils.HandleStruct>();                                
                            try
                            {
                                // The second argument to getProcessHandles is false. When more
                                // than ten handles come back, they are listed in sb2 under
                                // "handles_<PID>", sorted by the byte key from GetObjectTypeNumber
                                // so that handles of the same type group together. Names already
                                // listed are skipped; the comparison is case-sensitive and ignores
                                // the type. A failure is logged as "handles".
                                oFileHandleStruct = FileHandleUtils.getProcessHandles(iPID, false);
                                if (oFileHandleStruct.Count > 10)
                                {
                                    sb2.Append("<DIV CLASS=\"process_detection_th\" id=\"handles_" + iPID.ToString() + "\">Handles of process " + iPID.ToString() + "</DIV>");

                                    List<String> HandleNamesAdded = new List<String>();
                                    foreach (FileHandleUtils.HandleStruct oHandleStruct in oFileHandleStruct.OrderBy<FileHandleUtils.HandleStruct, byte>(GetObjectTypeNumber))
                                    {   
                                        if (HandleNamesAdded.Contains(oHandleStruct.ObjectName))
                                        {
                                            continue;
                                        }

                                        sb2.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oHandleStruct.ObjectTypeName)) + ": " + WebUtility.HtmlEncode(oHandleStruct.ObjectName) + "</div>");
                                        HandleNamesAdded.Add(oHandleStruct.ObjectName);
                                    }
                                }
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Handles: </DIV>");
                                // The number shown is always Process.HandleCount. It becomes a
                                // link only when getProcessHandles returned more than ten entries,
                                // so the linked count and the number of listed lines can differ.
                                sbHTML.Append("<div class=\"details\">" + (oFileHandleStruct.Count <= 10 ? oProcess.HandleCount.ToString("n0") : "<a href=\"#handles_" + iPID.ToString() + "\">" + oProcess.HandleCount.ToString("n0") + "</a>") + "</div>");
                                sbHTML.Append("</DIV>");
                            }
                            catch (Exception exc)
                            {
                                Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "handles", exc);
                            }

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Priority: </DIV>");
                            // PriorityClass is printed as its enum name, for example "Normal" or
                            // "High".
                            sbHTML.Append("<div class=\"details\">" + oProcess.PriorityClass.ToString() + "</div>");
                            sbHTML.Append("</DIV>");

                            try
                            {
                                long lngSystemAffinityMask = 0;
                                // getProcessAffinityMask returns the process mask and fills the
                                // system mask through the ref argument.
                                long lngAffinityMask = ProcessesUtils.getProcessAffinityMask(oProcess.Id, ref lngSystemAffinityMask);

                                int iProcessors = 0;
                                // The loop counts the set bits of the system mask from bit 0 up to
                                // the first clear bit, and never goes past 64. For example, a
                                // system mask of 0xF gives 4 processors. A mask of 0x5 gives 1,
                                // because bit 1 is clear and stops the loop. If the count is 0,
                                // the row is left out. Any exception in this block is ignored
                                // without logging.
                                for (int iBit = 0; iBit < 64 && (lngSystemAffinityMask & (1L << iBit)) != 0; iBit++)
                                {
                                    iProcessors++;
                                }

                                if (iProcessors > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Processors: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + iProcessors.ToString() + " (affinity mask 0x" + lngAffinityMask.ToString("X") + ")</div>");
                                    sbHTML.Append("</DIV>");
                                }
                            }
                            catch
                            {
                            }

                            // Disposing releases the handle held by this Process object before the
                            // next PID is opened.
                            oProcess.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "process", ex);
                }

                // section for autostart entries of the file
                List<ASEPObject> lstASEPs = new List<ASEPObject>();
                // getASEPMatchingResourceObjects fills lstASEPs through the ref argument with
                // every autostart entry that points at this file path. Each entry gets a header
                // with its ASEP name and then one group of rows.
                ASEPs.getASEPMatchingResourceObjects(oFileObject.FilePath, ref lstASEPs);
                if (lstASEPs.Count > 0)
                {
                    foreach (ASEPObject oASEP in lstASEPs)
                    {
                        sbHTML.Append("<DIV CLASS=\"process_detection_th\">" + ASEPs.getASEPName(oASEP.ASEP) + "</DIV>");
                        try
                        {
                            // Only one kind of resource is shown for each entry. The kinds are
                            // tried in this order: registry values, registry keys, file paths,
                            // scheduled tasks, services, extensions. Within that kind, only the
                            // first item is used. Any exception inside is swallowed, but the
                            // Description row after the try is still written for the entry.
                            if (oASEP.ResourceObjectRegistryValues.Count > 0)
                            {
                                ResourceObjectRegistryValue oRegistryValue = oASEP.ResourceObjectRegistryValues.First();

                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Registry Key: </DIV>");
                                // Any HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER in the hive text is
                                // shortened to HKLM or HKCU. Every "Wow6432Node\" segment is
                                // removed from the key, so a 32-bit registry entry shows the same
                                // path as its 64-bit counterpart. For example,
                                // "SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Run"
                                // becomes "SOFTWARE\Microsoft\Windows\CurrentVersion\Run".
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oRegistryValue.RegistryHive.ToString().Replace("HKEY_LOCAL_MACHINE", "HKLM").Replace("HKEY_CURRENT_USER", "HKCU") + "\\" + oRegistryValue.RegKey.Replace("Wow6432Node\\", "")) + "</div>");
                                sbHTML.Append("</DIV>");
                                // The value name row is left out when the name is empty, but the
                                // data row below is always written for a registry value.
                                if (oRegistryValue.RegValue.Length > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Registry Value: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oRegistryValue.RegValue) + "</div>");
                                    sbHTML.Append("</DIV>");
                                }
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Registry Data: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oRegistryValue.RegValueData)) + "</div>");
                                sbHTML.Append("</DIV>");
                            }
                            else if (oASEP.ResourceObjectRegistryKeys.Count > 0)
                            {
                                ResourceObjectRegistryKey oRegistryKey = oASEP.ResourceObjectRegistryKeys.First();

                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Registry Key: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oRegistryKey.RegistryHive.ToString().Replace("HKEY_LOCAL_MACHINE", "HKLM").Replace("HKEY_CURRENT_USER", "HKCU") + "\\" + oRegistryKey.RegKey.Replace("Wow6432Node\\", "")) + "</div>");
                                sbHTML.Append("</DIV>");
                            }
                            else if (oASEP.ResourceObjectFilePaths.Count > 0)
                            {
                                ResourceObjectFilePath oFilePath = oASEP.ResourceObjectFilePaths.First();
                                // For a file-path autostart entry, only the shortcut path is
                                // shown, and only when it is non-empty. Otherwise the entry shows
                                // just its header and description.
                                if (oFilePath.ShortcutFilePath.Length > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Shortcut: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFilePath.ShortcutFilePath) + "</div>");
                                    sbHTML.Append("</DIV>");
                                }
                            }
                            else if (oASEP.ResourceObjectTaskSchedulers.Count > 0)
                            {
                                ResourceObjectTaskScheduler oTask = oASEP.ResourceObjectTaskSchedulers.First();
                                if (oTask.Trigger.Length > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Trigger: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oTask.Trigger) + "</div>");
                                    sbHTML.Append("</DIV>");
                                }
                                if (oTask.TriggerDisplay.Length > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Schedule: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oTask.TriggerDisplay) + "</div>");
                                    sbHTML.Append("</DIV>");
                                }
                                // The Last Run and Next Run rows are skipped when the text of the
                                // time starts with "1/1/0001". That is how the default, never-set
                                // DateTime prints under a month/day/year culture.
                                if (!oTask.LastRunTime.ToString().StartsWith("1/1/0001"))
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Last Run: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + oTask.LastRunTime.ToString() + "</div>");
                                    sbHTML.Append("</DIV>");
                                }
                                if (!oTask.NextRunTime.ToString().StartsWith("1/1/0001"))
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Next Run: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + oTask.NextRunTime.ToString() + "</div>");
                                    sbHTML.Append("</DIV>");
                                }
                                // Task name, action and path are always written for a task entry,
                                // even when empty. Convert.ToString turns each one into text
                                // before encoding.
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Task Name: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oTask.TaskName)) + "</div>");
                                sbHTML.Append("</DIV>");
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Task Action: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oTask.TaskAction)) + "</div>");
                                sbHTML.Append("</DIV>");
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Task Path: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oTask.TaskPath)) + "</div>");
                                sbHTML.Append("</DIV>");
                            }
                            else if (oASEP.ResourceObjectServices.Count > 0)
                            {
                                ResourceObjectService oService = oASEP.ResourceObjectServices.First();
                                // Everything that depends on the service name is nested under this
                                // check, including the display name, description and the two
                                // registry reads. With an empty name, only the Startup Type row
                                // appears.
                                if (oService.ServiceName.Length > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Service Name: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oService.ServiceName) + "</div>");
                                    sbHTML.Append("</DIV>");

                                    String strServiceDisplayName = ServiceUtils.getServiceDisplayName(oService.ServiceName);
                                    if (strServiceDisplayName.Length > 0)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Display Name: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(strServiceDisplayName) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }

                                    String strServiceDescription = ServiceUtils.getServiceDescription(oService.ServiceName);
                                    if (strServiceDescription.Length > 0)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Service Description: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(strServiceDescription) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }

                                    // ImagePath and ObjectName are read from
                                    // HKLM\SYSTEM\CurrentControlSet\Services\<name>, the service's
                                    // own registry key. ObjectName is the account the service runs
                                    // as, so it is labelled "Log On As". An empty result leaves
                                    // out the row.
                                    String strServiceImagePath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + oService.ServiceName, "ImagePath");
                                    if (strServiceImagePath.Length > 0)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Image Path: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(strServiceImagePath) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }

                                    String strServiceAccount = RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + oService.ServiceName, "ObjectName");
                                    if (strServiceAccount.Length > 0)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Log On As: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(strServiceAccount) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }
                                }
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Startup Type: </DIV>");
                                // The startup mode is printed as its enum name and is not encoded.
                                sbHTML.Append("<div class=\"details\">" + oService.ServiceStartupMode.ToString() + "</div>");
                                sbHTML.Append("</DIV>");
                            }
                            else if (oASEP.ResourceObjectChromeExtensions.Count > 0)
                            {
                                ResourceObjectChromeExtension oChromeExtension = oASEP.ResourceObjectChromeExtensions.First();
                                // An extension with an empty ID shows no rows at all. With an ID,
                                // its name is shown only when it differs from the ID. The
                                // entry-level fields are shown above set lengths: CLSIDName over 5
                                // characters, Data1 and Data2 over 1, Data3 over 5, and CLSID over
                                // 1.
                                if (oChromeExtension.ID.Length > 0)
                                {
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Extension ID: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oChromeExtension.ID) + "</div>");
                                    sbHTML.Append("</DIV>");
                                    if (oChromeExtension.Name != oChromeExtension.ID)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Extension Name: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oChromeExtension.Name)) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }
                                    if (oASEP.CLSIDName.Length > 5)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">CLSID Name: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oASEP.CLSIDName) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }
                                    if (oASEP.Data1.Length > 1)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Data: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oASEP.Data1) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }
                                    if (oASEP.Data2.Length > 1)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Location: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oASEP.Data2) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }
                                    if (oASEP.Data3.Length > 5)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Information: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oASEP.Data3) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Extension Path: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oChromeExtension.Path)) + "</div>");
                                    sbHTML.Append("</DIV>");
                                    sbHTML.Append("<DIV CLASS=\"row\">");
                                    sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Manifest: </DIV>");
                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oChromeExtension.ManifestPath)) + "</div>");
                                    sbHTML.Append("</DIV>");
                                    if (oASEP.CLSID.Length > 1)
                                    {
                                        sbHTML.Append("<DIV CLASS=\"row\">");
                                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">CLSID: </DIV>");
                                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oASEP.CLSID) + "</div>");
                                        sbHTML.Append("</DIV>");
                                    }
                                }
                            }
                        }
                        catch { }

                        // The description from getASEPDescription is appended without HtmlEncode.
                        // Because this row is outside the try block, it is added even when
                        // building the resource rows failed.
                        sbHTML.Append("<DIV CLASS=\"row\">");
                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Description: </DIV>");
                        sbHTML.Append("<div class=\"details\">" + ASEPs.getASEPDescription(oASEP.ASEP) + "</div>");
                        sbHTML.Append("</DIV>");
                    }
                }

                // section for uninstall entries of the file
                List<ASEPObject> lstUninstallers = new List<ASEPObject>();
                // getProgramUninstallers both returns a list and fills lstUninstallers through the
                // ref argument, and both must be non-empty before any Installed Program block is
                // written. The third argument is true.
                if (ASEPs.getProgramUninstallers(oFileObject.FilePath, ref lstUninstallers, true).Count > 0 && lstUninstallers.Count > 0)
                {
                    foreach (ASEPObject oUninstaller in lstUninstallers)
                    {
                        sbHTML.Append("<DIV CLASS=\"process_detection_th\">Installed Program</DIV>");
                        sbHTML.Append("<DIV CLASS=\"row\">");
                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Type: </DIV>");
                        // Here the ASEP description is used as the "Type" row. The Data, Location
                        // and Information rows below appear when their text is non-empty, which is
                        // a lower bar than for extension entries.
                        sbHTML.Append("<div class=\"details\">" + ASEPs.getASEPDescription(oUninstaller.ASEP) + "</div>");
                        sbHTML.Append("</DIV>");
                        sbHTML.Append("<DIV CLASS=\"row\">");
                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Program: </DIV>");
                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oUninstaller.DisplayName)) + "</div>");
                        sbHTML.Append("</DIV>");
                        if (oUninstaller.Data1.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Data: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oUninstaller.Data1) + "</div>");
                            sbHTML.Append("</DIV>");
                        }
                        if (oUninstaller.Data2.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Location: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oUninstaller.Data2) + "</div>");
                            sbHTML.Append("</DIV>");
                        }
                        if (oUninstaller.Data3.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Information: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oUninstaller.Data3) + "</div>");
                            sbHTML.Append("</DIV>");
                        }
                    }
                }

                // The File Properties header is always written, even if none of the rows below it
                // turn out to be non-empty.
                sbHTML.Append("<DIV CLASS=\"process_detection_th\">File Properties</DIV>");

                // section for file timestamps
                if (oFileObject.FileCreateDate.Length > 5)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">File Create: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + oFileObject.FileCreateDate + "</div>");
                    sbHTML.Append("</DIV>");
                }
                if (oFileObject.FileModifiedDate.Length > 5)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">File Modified: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + oFileObject.FileModifiedDate + "</div>");
                    sbHTML.Append("</DIV>");
                }
                if (oFileObject.FileAccessedDate.Length > 5)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">File Accessed: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + oFileObject.FileAccessedDate + "</div>");
                    sbHTML.Append("</DIV>");
                }

                // The Product Version row appears only when the product version is non-empty and
                // equals FileVersion ignoring case.
                if (oFileObject.FileProductVersion.Length > 0 && String.Equals(oFileObject.FileProductVersion, oFileObject.FileVersion, StringComparison.OrdinalIgnoreCase))
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Product Version: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileProductVersion) + "</div>");
                    sbHTML.Append("</DIV>");
                }

                if (oFileObject.FileCopyright.Length > 0)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Copyright: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileCopyright) + "</div>");
                    sbHTML.Append("</DIV>");
                }

                if (oFileObject.FileTrademarks.Length > 0)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">File Trademarks: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileTrademarks) + "</div>");
                    sbHTML.Append("</DIV>");
                }

                if (oFileObject.OriginalFilename.Length > 0)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Original Name: </DIV>");
                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.OriginalFilename) + "</div>");
                    sbHTML.Append("</DIV>");
                }

                // section for file path value
                sbHTML.Append("<DIV CLASS=\"row\">");
                // The full path is repeated here under File Properties, even though it already
                // appears as the grey line under the heading.
                sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Path: </DIV>");
                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(Convert.ToString(oFileObject.FilePath)) + "</div>");
                sbHTML.Append("</DIV>");

                // section for md5 value
                sbHTML.Append("<DIV CLASS=\"row\">");
                sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">MD5: </DIV>");
                // The MD5 and SHA256 strings are appended as they are, without HtmlEncode.
                sbHTML.Append("<div class=\"details\">" + oFileObject.MD5 + "</div>");
                sbHTML.Append("</DIV>");

                // section for sha256 value
                sbHTML.Append("<DIV CLASS=\"row\">");
                sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">SHA256: </DIV>");
                sbHTML.Append("<div class=\"details\">" + oFileObject.SHA256 + "</div>");
                sbHTML.Append("</DIV>");

                if (oFileObject.FileCLRAssembly)
                {
                    sbHTML.Append("<DIV CLASS=\"row\">");
                    sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">.NET Found: </DIV>");
                    sbHTML.Append("<div class=\"details\">Yes</div>");
                    sbHTML.Append("</DIV>");
                }

                // section for COM registration
                try
                {
                    // The COM rows are written only for files whose lower-cased name ends in
                    // ".dll" and that are flagged as COM registered. Any exception is swallowed
                    // and leaves out the rest of this section.
                    if (oFileObject.FileName.ToLower().EndsWith(".dll") && oFileObject.FileCOMRegistered)
                    {
                        sbHTML.Append("<DIV CLASS=\"row\">");
                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">COM Server: </DIV>");
                        sbHTML.Append("<div class=\"details\">Yes</div>");
                        sbHTML.Append("</DIV>");
                        if (oFileObject.FileCLSIDs.Count > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            // The label becomes "CLSIDs" when there is more than one. Each CLSID
                            // after the first starts on a new line through the iCLSIDs counter.
                            // The registered name is added in brackets when getNamefromCLSID
                            // returns one.
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">CLSID" + (oFileObject.FileCLSIDs.Count > 1 ? "s" : "") + ": </DIV>");
                            sbHTML.Append("<div class=\"details\">");
                            int iCLSIDs = 0;
                            foreach (String sCLSID in oFileObject.FileCLSIDs)
                            {
                                String sCLSIDName = ASEPs.getNamefromCLSID(sCLSID);
                                sbHTML.Append((iCLSIDs > 0 ? "<br>" : "") + WebUtility.HtmlEncode(sCLSID) + (sCLSIDName.Length > 0 ? " (" + WebUtility.HtmlEncode(sCLSIDName) + ")" : ""));
                                iCLSIDs++;
                            }
                            sbHTML.Append("</div>");
                            sbHTML.Append("</DIV>");
                        }
                    }
                }
                catch { }

                // section for signer entries contained within the signature
                try
                {
                    // The Digital Signature section depends only on the signer issuer. Each of the
                    // other fields becomes a row only when it is non-empty. The two date strings
                    // are written without encoding. Errors are logged as "signer".
                    if (oFileObject.FileSignerIssuer.Length > 0)
                    {
                        sbHTML.Append("<DIV CLASS=\"process_detection_th\">Digital Signature</DIV>");
                        sbHTML.Append("<DIV CLASS=\"row\">");
                        sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Signed By: </DIV>");
                        sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileSignerIssuer) + "</div>");
                        sbHTML.Append("</DIV>");

                        if (oFileObject.FileSignerAuthoriy.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Subject Issuer: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileSignerAuthoriy) + "</div>");
                            sbHTML.Append("</DIV>");
                        }

                        if (oFileObject.FileSignerSubject.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Signer Subject: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileSignerSubject) + "</div>");
                            sbHTML.Append("</DIV>");
                        }

                        if (oFileObject.FileSignerEffectiveDate.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Subject Issuer Effective Date: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + oFileObject.FileSignerEffectiveDate + "</div>");
                            sbHTML.Append("</DIV>");
                        }

                        if (oFileObject.FileSignerExpirationDate.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Subject Issuer Expiration Date: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + oFileObject.FileSignerExpirationDate + "</div>");
                            sbHTML.Append("</DIV>");
                        }

                        if (oFileObject.FileSignerSerialNumber.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Subject Issuer Serial: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileSignerSerialNumber) + "</div>");
                            sbHTML.Append("</DIV>");
                        }
                    }
                }
                catch (Exception exc)
                {
                    Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "signer", exc);
                }

                // start of portable executable file properties
                Boolean bPEDetails = false;
                try
                { 
                    // The PE section is shown for names ending in .exe, .dll, .sys or .com,
                    // compared in lower case. The compiler row needs only a non-empty
                    // FileCompiler. The rows built from header fields need FilePEHeader to be
                    // non-null.
                    if (oFileObject.FileName.ToLower().EndsWith(".exe") || oFileObject.FileName.ToLower().EndsWith(".dll") || oFileObject.FileName.ToLower().EndsWith(".sys") || oFileObject.FileName.ToLower().EndsWith(".com"))
                    {
                        sbHTML.Append("<DIV CLASS=\"process_detection_th\">Portable Executable</DIV>");

                        if (oFileObject.FileCompiler.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Compiler: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileCompiler) + "</div>");
                            sbHTML.Append("</DIV>");
                        }

                        // Every field below reads either OptionalHeader32 or OptionalHeader64,
                        // chosen by Is32BitHeader. For example, major 6 and minor 1 give the
                        // minimum OS version "6.1".
                        if (oFileObject.FilePEHeader != null)
                        {
                            PEHeader oPEHeader = oFileObject.FilePEHeader;

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Minimum OS Version: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + (oPEHeader.Is32BitHeader ? oPEHeader.OptionalHeader32.MajorOperatingSystemVersion.ToString() + "." + oPEHeader.OptionalHeader32.MinorOperatingSystemVersion.ToString() : oPEHeader.OptionalHeader64.MajorOperatingSystemVersion.ToString() + "." + oPEHeader.OptionalHeader64.MinorOperatingSystemVersion.ToString()) + "</div>");
                            sbHTML.Append("</DIV>");

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Architecture: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + (oPEHeader.Is32BitHeader ? "32-bit" : "64-bit") + "</div>");
                            sbHTML.Append("</DIV>");

                            // Subsystem flags
                            int iSubsystem = oPEHeader.Is32BitHeader ? oPEHeader.OptionalHeader32.Subsystem : oPEHeader.OptionalHeader64.Subsystem;
                            String sSubsystem = "";
                            if (iSubsystem == 1)
                            {
                                sSubsystem = "Native";
                            }
                            else if (iSubsystem == 2)
                            {
                                sSubsystem = "Windows GUI";
                            }
                            else if (iSubsystem == 3)
                            {
                                sSubsystem = "Windows Console";
                            }
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append(@"<DIV CLASS=""process_detection_th2"">Subsystem: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + sSubsystem + "</div>");
                            sbHTML.Append("</DIV>");

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Linker Version: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + (oPEHeader.Is32BitHeader ? oPEHeader.OptionalHeader32.MajorLinkerVersion.ToString() + "." + oPEHeader.OptionalHeader32.MinorLinkerVersion.ToString() : oPEHeader.OptionalHeader64.MajorLinkerVersion.ToString() + "." + oPEHeader.OptionalHeader64.MinorLinkerVersion.ToString()) + "</div>");
                            sbHTML.Append("</DIV>");

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Entry Point: </DIV>");
                            // "X8" pads the entry point to eight hex digits, for example
                            // 0x00001A2B.
                            sbHTML.Append("<div class=\"details\">0x" + (oPEHeader.Is32BitHeader ? oPEHeader.OptionalHeader32.AddressOfEntryPoint.ToString("X8") : oPEHeader.OptionalHeader64.AddressOfEntryPoint.ToString("X8")) + "</div>");
                            sbHTML.Append("</DIV>");

                            // section for entropy value
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Entropy: </DIV>");
                            // The entropy is rounded to two decimals, so 6.718 prints as "6.72".
                            sbHTML.Append("<div class=\"details\">" + oPEHeader.FileEntropy.ToString("0.00") + "</div>");
                            sbHTML.Append("</DIV>");

                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Code Size: </DIV>");
                            sbHTML.Append("<div class=\"details\">" + (oPEHeader.Is32BitHeader ? StringUtils.FormatBytes(oPEHeader.OptionalHeader32.SizeOfCode) : StringUtils.FormatBytes(oPEHeader.OptionalHeader64.SizeOfCode)) + "</div>");
                            sbHTML.Append("</DIV>");

                            if (oFileObject.FileLanguage.Length > 1)
                            {
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Language: </DIV>");
                                sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(oFileObject.FileLanguage) + "</div>");
                                sbHTML.Append("</DIV>");
                            }

                            // bPEDetails is set only after every PE row above was written without
                            // an exception. It gates the Sections and Imports blocks further down,
                            // and the "Show" link points to the "sections" anchor they write.
                            bPEDetails = true;
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">Sections: </DIV>");
                            sbHTML.Append("<div class=\"details\"><a href=\"#sections\">Show</a></div>");
                            sbHTML.Append("</DIV>");
                        }
                    }
                }
                catch (Exception exc)
                {
                    Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "peheader", exc);
                }

                // The module, thread and handle lists gathered for all processes are added here,
                // after the PE rows, so that the modules_, threads_ and handles_ anchors in the
                // process summaries point further down the page. Each buffer is added only when
                // its text is longer than 100 characters.
                if (sb.ToString().Length > 100)
                {
                    sbHTML.AppendLine(sb.ToString());
                }
                if (sb1.ToString().Length > 100)
                {
                    sbHTML.AppendLine(sb1.ToString());
                }
                if (sb2.ToString().Length > 100)
                {
                    sbHTML.AppendLine(sb2.ToString());
                }

                if (bPEDetails)
                {
                    // section for sections
                    sbHTML.Append("<DIV CLASS=\"process_detection_th\" id=\"sections\">Sections</DIV>");
                    // Each section header gives one row with its name, its on-disk raw size and
                    // its virtual size in memory, both formatted by FormatBytes.
                    if (oFileObject.FilePEHeader.ImageSectionHeaders != null && oFileObject.FilePEHeader.ImageSectionHeaders.Length > 0)
                    {
                        foreach (PEHeader.IMAGE_SECTION_HEADER oImageSectionHeader in oFileObject.FilePEHeader.ImageSectionHeaders)
                        {
                            sbHTML.Append("<DIV CLASS=\"row\">");
                            sbHTML.Append("<DIV CLASS=\"process_detection_th2\">" + WebUtility.HtmlEncode(Convert.ToString(oImageSectionHeader.Section)) + ": </DIV>");
                            sbHTML.Append("<div class=\"details\">" + StringUtils.FormatBytes(oImageSectionHeader.SizeOfRawData) + " on-disk, " + StringUtils.FormatBytes(oImageSectionHeader.VirtualSize) + " in memory</div>");
                            sbHTML.Append("</DIV>");
                        }
                    }

                    // section for imports           
                    try
                    {
                        // Imports are grouped by the dictionary key, which becomes the row label.
                        // A named import is written followed by a line break. An import with no
                        // name but an ordinal above 0 is written as "#" plus the ordinal, after a
                        // line break. An import with neither is skipped. Any exception leaves out
                        // the imports without logging.
                        Dictionary<String, List<PEHeader.Import>> oImports = oFileObject.FilePEHeader.getImports();
                        if (oImports != null && oImports.Count > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"process_detection_th\">Imports</DIV>");
                            foreach (KeyValuePair<String, List<PEHeader.Import>> oImport in oImports)
                            {
                                sbHTML.Append("<DIV CLASS=\"row\">");
                                sbHTML.Append("<DIV CLASS=\"process_detection_th2\">" + WebUtility.HtmlEncode(oImport.Key) + ": </DIV>");
                                sbHTML.Append("<div class=\"details\">");

                                foreach (PEHeader.Import import in oImport.Value)
                                {
                                    if (import.Name.Length > 0)
                                    {
                                        sbHTML.Append(WebUtility.HtmlEncode(import.Name) + "<br>");
                                    }
                                    else if (import.Ordinal > 0)
                                    {
                                        sbHTML.Append("<br>#" + import.Ordinal.ToString());
                                    }
                                }
                                sbHTML.Append("</div>");
                                sbHTML.Append("</DIV>");
                            }
                        }
                    }
                    catch { }
                }

                // A light rule separates the file and PE details from the .NET and Strings
                // sections that follow.
                sbHTML.Append("<hr class=\"light\">");

                // .NET related
                try
                {
                    if (oFileObject.FileCLRAssembly)
                    {
                        // resolveAssembly is attached to ReflectionOnlyAssemblyResolve before the
                        // assembly is loaded. Calling GetTypes may need referenced assemblies to
                        // be resolved in the reflection-only context. In that context the file's
                        // types can be inspected but none of its code can run. A failure is logged
                        // as "dotnet".
                        AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(resolveAssembly);
                        Assembly assembly = Assembly.ReflectionOnlyLoadFrom(oFileObject.FilePath);
                        System.Type[] Types = assembly.GetTypes();

                        if (Types != null && Types.Length > 0)
                        {
                            sbHTML.Append("<DIV CLASS=\"process_detection_th\">.NET Assembly</DIV>");
                            sbHTML.Append("<div class=\"details\">Assembly: " + WebUtility.HtmlEncode(assembly.FullName) + "</div>");
                            sbHTML.Append("<div class=\"details\">Runtime Version: " + WebUtility.HtmlEncode(assembly.ImageRuntimeVersion) + "</div>");
                            if (assembly.EntryPoint != null)
                            {
                                sbHTML.Append("<div class=\"details\">Entry Point: " + WebUtility.HtmlEncode(assembly.EntryPoint.ToString()) + "</div>");
                            }

                            for (int iTypeIndex = 0; iTypeIndex < Types.Length; iTypeIndex++)
                            {
                                // Nested types are skipped, so only top-level types get a heading.
                                // The "spaced" class is left off only when the type at index 0 is
                                // printed, so if index 0 is a nested type, every printed heading
                                // gets the extra top margin.
                                if (Types[iTypeIndex].DeclaringType != null)
                                {
                                    continue;
                                }

                                sbHTML.Append("<DIV CLASS=\"" + (iTypeIndex == 0 ? "process_detection_th2" : "process_detection_th2 spaced") + "\">" + WebUtility.HtmlEncode(Types[iTypeIndex].FullName) + "</DIV>");

                                // Only static methods, public and non-public, are listed for each
                                // type; instance methods are not requested.
                                System.Reflection.MethodInfo[] miFunction = Types[iTypeIndex].GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                                if (miFunction == null)
                                {
                                    continue;
                                }

                                foreach (System.Reflection.MethodInfo method in miFunction)
                                {
                                    System.Reflection.ParameterInfo[] parameters = method.GetParameters();

                                    String strParams = "(";
                                    if (parameters != null)
                                    {
                                        foreach (System.Reflection.ParameterInfo arg in parameters)
                                        {
                                            // Each parameter is printed as its lower-cased type
                                            // name followed by its name. The trailing ", " is then
                                            // removed. For example, Main(String[] args) prints as
                                            // "main" unchanged plus "(string[] args)", giving
                                            // "Main(string[] args)". A method with no parameters
                                            // prints as "Name()".
                                            strParams = strParams + arg.ParameterType.Name.ToLower() + " " + arg.Name + ", ";
                                        }
                                        if (strParams.EndsWith(", "))
                                        {
                                            strParams = strParams.Remove(strParams.Length - 2, 2);
                                        }
                                    }
                                    strParams = strParams + ")";

                                    sbHTML.Append("<div class=\"details\">" + WebUtility.HtmlEncode(method.Name + strParams) + "</div>");
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "dotnet", exc);
                }

                // section for strings
                try
                {
                    // The Strings section is written only when getStrings returns more than ten
                    // strings. Each string is escaped by replacing only < and >, not with
                    // HtmlEncode. Errors are logged as "strings".
                    List<string> Strings = calbeBex.Utilities.PEStrings.getStrings(oFileObject.FilePath, 8, false, true, true);
                    if (Strings.Count > 10)
                    {
                        sbHTML.Append("<DIV CLASS=\"process_detection_th\">Strings</DIV>");
                        foreach (String sString in Strings)
                        {
                            sbHTML.Append("<div class=\"details\">" + sString.Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                        }
                    }
                }
                catch (Exception exc)
                {
                    Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "strings", exc);
                }

                // This closes the content and section divs opened at the top of the page.
                sbHTML.Append("</div></div>");
                sbHTML.Append("</body></html>");

                // There is a 100 ms pause before the hand-off. The form and browser are then
                // checked, because the form may have been closed while the page was being built.
                Thread.Sleep(100);
                if (!this.IsDisposed && !this.webBrowser1.IsDisposed)
                {
                    // When this method runs off the UI thread, Invoke marshals showHTML onto the
                    // thread that owns webBrowser1 and waits for it to finish. Otherwise showHTML
                    // is called directly. In both cases sbHTML is complete before showHTML runs.
                    if (this.webBrowser1.InvokeRequired == true)
                    {
                        this.webBrowser1.Invoke(new System.Windows.Forms.MethodInvoker(showHTML));
                    }
                    else
                    {
                        showHTML();
                    }
                }
            }
            catch (Exception exc)
            {
                Manager.logError("frmFileDetails", "LoadFileDetails", "Exception", "details", exc);
            }
        }
    }
}
