/*
 * Handles every call the program makes to its remote API. A probe picks a reachable host, and each
 * sender or lookup then builds a request body, raises the start and end events around the call,
 * and posts it. Several bodies are XML documents (download URLs, autorun entries, network
 * connections, device details) encrypted with Reason.StringCrypt before sending, while files and
 * icons go up through WebClientEx instead. The methods share the cached reachability flag, its
 * last-probe time and the chosen host, so getAPIURL only holds a host name once canConnectToAPI or
 * swapAPIHost has set one. The private getAPIResponse does the POST, retries after a failure while
 * switching the shared host for later calls, and throws once retries run out; most public methods
 * catch and log that and return an empty string, -1 or false.
 */
using calbeBex.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace calbeBex
{
    internal static partial class APIManager
    {
        /// <summary>
        /// Result codes for canConnectToAPI. The out value is reset to None whenever the method
        /// ends with the flag true, so a code other than None only ever comes with a false return.
        /// </summary>
        internal enum canConnectToAPI_Errors
        {
            None,
            NotOnline,
            APIHostPrimaryFailure,
            APIHostSecondaryFailure,
            /// <summary>
            /// Set when a call falls inside the 60-second window after the last probe; callers only
            /// see it when the cached flag is false.
            /// </summary>
            CachedFailure,
        }

        /// <summary>
        /// Sent as the User-Agent of every getAPIResponse request; the WebClientEx uploads in
        /// submitFile and submitFileIcon don't set it.
        /// </summary>
        internal const string APIUSERAGENT = "calbeBex";
        /// <summary>
        /// Raised just before a network call with a status text, which is empty except in
        /// getScanResults.
        /// </summary>
        internal static event CloudConectStartEventHandler CloudConectStartEvent;
        /// <summary>
        /// Raised after the call. In getScanResults, sendReport, sendURLs, sendASEPs,
        /// sendNetworkStack and registerUser it follows even a failed call, because the call's own
        /// try block catches the error first.
        /// </summary>
        internal static event CloudConectEndEventHandler CloudConectEndEvent;

        /// <summary>
        /// Hosts swapAPIHost rotates through. It takes the first entry unlike the current host, so
        /// with this order it moves from any host other than hpAPIServer3 to hpAPIServer3, and from
        /// hpAPIServer3 to hpAPIServer2.
        /// </summary>
        internal static List<string> APIHostPool = new List<string>(new[] { Strings.hpAPIServer3, Strings.hpAPIServer2, Strings.hpAPIServer1, Strings.hpAPIServer4 });
        /// <summary>
        /// Probed first by canConnectToAPI; APIHost_Secondary is probed only when this one fails.
        /// </summary>
        internal static string APIHost_Primary = Strings.hpAPIServer2;
        internal static string APIHost_Secondary = Strings.hpAPIServer1;
        /// <summary>
        /// Used only by getAPIURL_Emergency, which getScanResults falls back to; canConnectToAPI
        /// never probes it.
        /// </summary>
        internal static string APIHost_Emergency = Strings.hpAPIServer3;

        /// <summary>
        /// Host that getAPIURL builds on. It stays empty until canConnectToAPI picks a reachable
        /// host or swapAPIHost replaces it after a failed request.
        /// </summary>
        private static string _APIHost = "";
        /// <summary>
        /// Cached probe outcome, returned by canConnectToAPI without probing again for 60 seconds
        /// after a probe.
        /// </summary>
        private static bool _canConnectToAPI = false;
        /// <summary>
        /// Starts a day in the past, so the first canConnectToAPI call is already outside the
        /// 60-second window and probes at once.
        /// </summary>
        private static DateTime _canConnectToAPI_Attempt = DateTime.Now.AddDays(-1);
        #region canConnectToAPI

        /// <summary>
        /// For callers that only need the yes/no answer; the error code is thrown away.
        /// </summary>
        internal static bool canConnectToAPI()
        {
            canConnectToAPI_Errors error = canConnectToAPI_Errors.None;
            return canConnectToAPI(out error);
        }
        /// <summary>
        /// Probes at most once per 60 seconds. When the machine is online and the window has
        /// passed, it tries the primary host, then the secondary, and stamps the probe time; inside
        /// the window it answers from the cached flag. Within this method the flag is set true by a
        /// successful probe and set false only when the machine is offline.
        /// </summary>
        internal static bool canConnectToAPI(out canConnectToAPI_Errors error)
        {
            error = canConnectToAPI_Errors.None;
            try
            {
                if (NetUtils.isOnline())
                {
                    // Ticks are 100-nanosecond units, so this gives the seconds since the last
                    // probe. For example, a probe at 10:00:00 and a call at 10:00:45 gives 45,
                    // which takes the cached branch.
                    if (new TimeSpan(DateTime.Now.Ticks - _canConnectToAPI_Attempt.Ticks).TotalSeconds > 60)
                    {
                        if (NetUtils.canConnecteToServer(APIHost_Primary))
                        {
                            _canConnectToAPI = true;
                            _APIHost = APIHost_Primary;
                        }
                        else
                        {
                            // Recorded even when the secondary then answers; the closing check
                            // turns it back to None in that case.
                            error = canConnectToAPI_Errors.APIHostPrimaryFailure;
                            if (NetUtils.canConnecteToServer(APIHost_Secondary))
                            {
                                _canConnectToAPI = true;
                                _APIHost = APIHost_Secondary;
                            }
                            else
                            {
                                error = canConnectToAPI_Errors.APIHostSecondaryFailure;
                            }
                        }
                        // Stamped after either outcome, so a failed probe also waits 60 seconds
                        // before the hosts are tried again.
                        _canConnectToAPI_Attempt = DateTime.Now;
                    }
                    else
                    {
                        error = canConnectToAPI_Errors.CachedFailure;
                    }
                }
                else
                {
                    // Going offline clears the flag at once but leaves the probe time alone. Once
                    // back online, the cached branch can still answer false until 60 seconds have
                    // passed since the last probe.
                    error = canConnectToAPI_Errors.NotOnline;
                    _canConnectToAPI = false;
                }
            }
            catch (Exception ex)
            {
                // An exception from the probes is only logged; the flag keeps its earlier value
                // and decides the return.
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.canConnectToAPI, "", ex);
            }
            // A true flag overrides any code set above, including CachedFailure from the cached
            // branch.
            if (_canConnectToAPI)
            {
                error = canConnectToAPI_Errors.None;
            }
            return _canConnectToAPI;
        }
        /// <summary>
        /// Moving the probe time to DateTime.MinValue puts the next canConnectToAPI call far
        /// outside the 60-second window, so that call probes the hosts again.
        /// </summary>
        internal static void clearCanConnectToAPI()
        {
            _canConnectToAPI = false;
            _canConnectToAPI_Attempt = DateTime.MinValue;
        }
        /// <summary>
        /// Picks the first pool host that differs from the current one; getAPIResponse calls it
        /// after a failed request. With an empty current host, the first pool entry is taken. The
        /// reachability flag and probe time are left untouched.
        /// </summary>
        internal static void swapAPIHost()
        {
            foreach (string key in APIHostPool)
            {
                if (key != _APIHost)
                {
                    _APIHost = key;
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Base URL on the host chosen by the probe or a swap; every API path in this class is
        /// appended to it.
        /// </summary>
        internal static string getAPIURL()
        {
            return "https://" + _APIHost + "/ProtectorV4/Protector.php";
        }
        /// <summary>
        /// Same base on the fixed emergency host, independent of probing and swapping.
        /// </summary>
        internal static string getAPIURL_Emergency()
        {
            return "https://" + APIHost_Emergency + "/ProtectorV4/Protector.php";
        }

        #region getScanResults
        /// <summary>
        /// Wraps the one hash in a list for the batch overload.
        /// </summary>
        internal static string getScanResults(string sha1)
        {
            return getScanResults(new List<string>(new[] { sha1 }));
        }
        /// <summary>
        /// Looks up scan results for a batch of hashes in one request and returns the raw reply
        /// text. It returns an empty string for null or empty input, an unreachable API, or a
        /// failed call.
        /// </summary>
        internal static string getScanResults(List<string> sha1s)
        {
            if (sha1s == null)
            {
                return "";
            }
            else
            {
                if (sha1s.Count == 0)
                {
                    return "";
                }
            }
            string response = "";
            try
            {
                if (canConnectToAPI())
                {
                    StringBuilder hashes = new StringBuilder("");
                    // Joins the hashes with '|'. For example, ["a1","b2"] becomes "a1|b2|" here,
                    // and the trailing separator is removed just below.
                    foreach (string s in sha1s)
                    {
                        hashes.Append(s + "|");
                    }
                    if (hashes.ToString().EndsWith("|"))
                    {
                        hashes.Remove(hashes.Length - 1, 1);
                    }
                    if (CloudConectStartEvent != null)
                    {
                        // One hash gives "Results: looking up 1 object"; three give "Results:
                        // looking up 3 objects".
                        CloudConectStartEvent("Results: looking up " + sha1s.Count.ToString() + " object" + (sha1s.Count == 1 ? "" : "s"));
                    }
                    try
                    {
                        // The five-argument getAPIResponse allows one retry, so a failure swaps
                        // the host and tries the same URL once more before throwing.
                        response = APIManager.getAPIResponse(APIManager.getAPIURL() + "/v2/scanresults", null, hashes.ToString(), 30000, Strings.hpEventJobEngine);
                        // An empty reply falls back to the emergency host with a 60-second
                        // timeout. If the first call threw instead, control goes to the catch
                        // below and no fallback is made.
                        if (response.Length == 0 && sha1s.Count > 0)
                        {
                            response = APIManager.getAPIResponse(APIManager.getAPIURL_Emergency() + "/v2/scanresults", null, hashes.ToString(), 60000, Strings.hpEventJobEngine);
                        }
                    }
                    catch (Exception innerEx)
                    {
                        // The log records the hash count and the length of the joined string with
                        // digit grouping, such as "1,234".
                        Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.getScanResults, Strings.sha1List + ": " + sha1s.Count + Environment.NewLine + Strings.sha1GetLength + ": " + hashes.ToString().Length.ToString("N0"), innerEx);
                    }
                    if (CloudConectEndEvent != null)
                    {
                        CloudConectEndEvent();
                    }
                }
                else
                {
                    // Logged without an exception when the probe reports the API unreachable; the
                    // reply stays empty.
                    Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.getScanResults, "API unreachable", null);
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.getScanResults, "", ex);
            }
            return response;
        }
        #endregion

        /// <summary>
        /// Posts the report data to /log and returns the reply as an integer. -1 means the API was
        /// unreachable or the call failed. A reply that isn't a whole number gives 0, because
        /// int.TryParse sets its out value to 0 on failure.
        /// </summary>
        internal static int sendReport(string data)
        {
            int logID = -1;
            try
            {
                if (canConnectToAPI())
                {
                    if (CloudConectStartEvent != null)
                    {
                        CloudConectStartEvent("");
                    }
                    try
                    {
                        // 15-second timeout with one retry after a failure.
                        string response = APIManager.getAPIResponse(APIManager.getAPIURL() + "/log", null, data, 15000, Strings.hpEventJobEngine);
                        int.TryParse(response, out logID);
                    }
                    catch (Exception innerEx)
                    {
                        Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendReport, Strings.hpProtectorUploadReport, innerEx);
                    }
                    if (CloudConectEndEvent != null)
                    {
                        CloudConectEndEvent();
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendReport, "", ex);
            }
            return logID;
        }

        #region sendURLs
        /// <summary>
        /// Gathers downloaded files from MSEUtils and from each installed browser, hashes those
        /// still on disk, and sends a hash-to-URL map through the overload. Returns false when no
        /// file qualified or the send failed.
        /// </summary>
        internal static bool sendURLs()
        {
            try
            {
                Dictionary<string, string> FileSourceURLs = new Dictionary<string, string>();

                List<WebBrowserUtils.DownloadedFile> files = new List<WebBrowserUtils.DownloadedFile>();
                files.AddRange(MSEUtils.getDownloadFiles());
                if (WebBrowserUtils.isInstalledInternetExplorer())
                {
                    files.AddRange(WebBrowserUtils.getDownloadsInternetExplorer());
                }
                if (WebBrowserUtils.isInstalledGoogleChrome())
                {
                    files.AddRange(WebBrowserUtils.getDownloadsGoogleChrome());
                }
                if (WebBrowserUtils.isInstalledMozillaFirefox())
                {
                    files.AddRange(WebBrowserUtils.getDownloadsMozillaFirefox());
                }

                if (files.Count > 0)
                {
                    // Newest downloads by EndTime come first, so for a hash seen twice the newest
                    // download's URL is the one kept.
                    foreach (WebBrowserUtils.DownloadedFile file in files.OrderByDescending<WebBrowserUtils.DownloadedFile, DateTime>(delegate (WebBrowserUtils.DownloadedFile p) { return p.EndTime; }))
                    {
                        try
                        {
                            // Files moved or deleted since download are skipped. URLs of five
                            // characters or fewer and hashes of ten or fewer are treated as
                            // missing, and any error on one file only skips that file.
                            if (File.Exists(file.FilePath))
                            {
                                if (file.URL.Length > 5)
                                {
                                    string sha1 = FileSystemUtils.fileSHA1(file.FilePath);
                                    if (sha1.Length > 10)
                                    {
                                        if (!FileSourceURLs.ContainsValue(sha1))
                                        {
                                            FileSourceURLs.Add(sha1, file.URL);
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }

                if (FileSourceURLs.Count > 0)
                {
                    return sendURLs(FileSourceURLs);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendURLs, "", ex);
                return false;
            }
        }
        /// <summary>
        /// Builds a urls document with one url element per entry, holding sha1 and url attributes.
        /// It encrypts the document and posts it to /v2/sendurls, and returns true once the post
        /// returns, whatever the reply. Null or empty input returns false without touching the
        /// network.
        /// </summary>
        internal static bool sendURLs(Dictionary<string, string> FileSourceURLs)
        {
            bool success = false;
            if (FileSourceURLs == null)
            {
                return success;
            }
            else
            {
                if (FileSourceURLs.Count == 0)
                {
                    return success;
                }
            }
            try
            {
                if (canConnectToAPI())
                {
                    #region get xml-doc
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml("<urls/>");

                    foreach (KeyValuePair<string, string> fileSourceURL in FileSourceURLs)
                    {
                        XmlNode urlNode = xmlDoc.CreateElement("url");

                        XmlAttribute sha1Attribute = xmlDoc.CreateAttribute("sha1");
                        sha1Attribute.Value = fileSourceURL.Key;
                        urlNode.Attributes.Append(sha1Attribute);

                        XmlAttribute urlAttribute = xmlDoc.CreateAttribute("url");
                        urlAttribute.Value = fileSourceURL.Value;
                        urlNode.Attributes.Append(urlAttribute);

                        xmlDoc.DocumentElement.AppendChild(urlNode);
                    }
                    #endregion

                    // An encrypted result of 20 characters or fewer is not sent, and the method
                    // returns false.
                    string encryptedData = Reason.StringCrypt.encryptData(xmlDoc.OuterXml, true);
                    if (encryptedData.Length > 20)
                    {
                        if (CloudConectStartEvent != null)
                        {
                            CloudConectStartEvent("");
                        }
                        try
                        {
                            // A timeout of 0 makes getAPIResponse use its 30-second default; the
                            // reply is ignored.
                            APIManager.getAPIResponse(APIManager.getAPIURL() + "/v2/sendurls", null, encryptedData, 0, Strings.hpEventJobEngine);
                            success = true;
                        }
                        catch (Exception innerEx)
                        {
                            Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendURLs, Strings.sendFileURLs, innerEx);
                        }
                        if (CloudConectEndEvent != null)
                        {
                            CloudConectEndEvent();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendURLs, "", ex);
            }
            return success;
        }
        #endregion

        #region sendASEPs
        /// <summary>
        /// Sends the autorun entry list at most once per 100 days unless IgnoreSent is set. The
        /// send time is stored only after the post returns, so a failed send is tried again on the
        /// next call.
        /// </summary>
        internal static bool sendASEPs(bool IgnoreSent)
        {
            bool success = false;
            try
            {
                DateTime lastSent = Settings.getSettingDateTime(Strings.lastASEPsSent);
                if (!IgnoreSent)
                {
                    // For example, a last send 40 days ago gives 40, which is under 100, so
                    // nothing is sent and false is returned.
                    if (new TimeSpan(DateTime.Now.Ticks - lastSent.Ticks).TotalDays < 100)
                    {
                        //asep report not necessary yet.
                        return success;
                    }
                }
                if (canConnectToAPI())
                {
                    #region generate xml
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml("<Autoruns/>");

                    List<ASEPObject> AutoRuns = new List<ASEPObject>();
                    // Fills AutoRuns through the ref parameter. When the list stays empty, nothing
                    // is encrypted or sent and the method returns false.
                    ASEPs.getASEPMatchingResourceObjects("", ref AutoRuns);
                    if (AutoRuns.Count > 0)
                    {
                        // Entries are added in order of their ASEP text. Those whose file hash is
                        // ten characters or shorter are left out.
                        foreach (ASEPObject autoRun in AutoRuns.OrderBy<ASEPObject, string>(delegate (ASEPObject p) { return p.ASEP; }))
                        {
                            string sha1 = FileSystemUtils.fileSHA1(autoRun.FilePath);
                            if (sha1.Length > 10)
                            {
                                // Each entry becomes a count element with the file hash as its
                                // sha1 attribute and the entry's serialized fields inside an asep
                                // child.
                                XmlNode autoRunNode = xmlDoc.CreateElement("count");

                                XmlAttribute sha1Attribute = xmlDoc.CreateAttribute("sha1");
                                sha1Attribute.Value = sha1;
                                autoRunNode.Attributes.Append(sha1Attribute);

                                XmlNode autoRunInnerXmlNode = xmlDoc.CreateElement("asep");
                                // The serialized object's root tag (ObjectUtils writes it without
                                // namespace declarations) is cut off, so only its child elements go
                                // inside asep.
                                string RemovaleXML = ObjectUtils.serialize(autoRun).Replace("<ASEPObject>", "")
                                                                                        .Replace("</ASEPObject>", "");
                                // Setting InnerXml parses the text. If the serialized fields don't
                                // form well-formed XML, an XmlException reaches the outer catch
                                // and nothing is sent.
                                autoRunInnerXmlNode.InnerXml = RemovaleXML;
                                autoRunNode.AppendChild(autoRunInnerXmlNode);

                                xmlDoc.DocumentElement.AppendChild(autoRunNode);
                            }
                        }
                        string encryptedData = Reason.StringCrypt.encryptData(xmlDoc.OuterXml, true);
                        // Under 61 encrypted characters the payload isn't posted, which also holds
                        // when every entry was filtered out.
                        if (encryptedData.Length > 60)
                        {
                            if (CloudConectStartEvent != null)
                            {
                                CloudConectStartEvent("");
                            }
                            try
                            {
                                APIManager.getAPIResponse(APIManager.getAPIURL() + "/sendaseps/v3", null, encryptedData, 0, Strings.hpEventJobEngine);
                                // DateTime.Now.ToString() follows the current culture; the 100-day
                                // check reads this setting back through getSettingDateTime.
                                Settings.setSetting(Strings.lastASEPsSent, DateTime.Now.ToString());
                                success = true;
                            }
                            catch (Exception innerEx)
                            {
                                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendASEPs, Strings.hpProtectorUploadASEPs, innerEx);
                            }
                            if (CloudConectEndEvent != null)
                            {
                                CloudConectEndEvent();
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendASEPs, "", ex);
            }
            return success;
        }
        #endregion

        #region sendNetworkStack
        /// <summary>
        /// Lists the current TCP and UDP endpoints, tags each with the SHA1 of the owning process's
        /// file, and posts the encrypted Connections document to /send/connections. Returns true
        /// once the post returns.
        /// </summary>
        internal static bool sendNetworkStack()
        {
            bool success = false;
            try
            {
                if (canConnectToAPI())
                {
                    #region generate xml
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml("<Connections/>");

                    // Maps process IDs to file paths. Endpoints whose PID isn't in this map are
                    // left out.
                    Dictionary<int, string> PIDs = ProcessesUtils.getActiveProcessPIDFilePaths();
                    NetworkStackUtils networkStack = new NetworkStackUtils();

                    networkStack.loadTcpConnections();
                    if (networkStack.TCPConnections.Count > 0)
                    {
                        XmlNode TCPXmlNode = xmlDoc.CreateElement("TCP");
                        for (int i = 0; i < networkStack.TCPConnections.Count; i++)
                        {
                            if (networkStack.TCPConnections.Table[i].Remote.Address.ToString() != "0.0.0.0"
                                && networkStack.TCPConnections.Table[i].Remote.Address.ToString() != "255.255.255.255")
                            {
                                if (PIDs.ContainsKey(networkStack.TCPConnections.Table[i].PID))
                                {
                                    string sha1 = FileSystemUtils.fileSHA1(PIDs[networkStack.TCPConnections.Table[i].PID]);
                                    // Any non-empty hash is accepted here, unlike the
                                    // ten-character minimum used by sendURLs and sendASEPs.
                                    if (sha1.Length > 0)
                                    {
                                        XmlNode TCPInnerXmlNode = xmlDoc.CreateElement("tconnection");

                                        XmlAttribute sha1Attribute = xmlDoc.CreateAttribute("sha1");
                                        sha1Attribute.Value = sha1;
                                        TCPInnerXmlNode.Attributes.Append(sha1Attribute);

                                        XmlAttribute rAddrAttribute = xmlDoc.CreateAttribute("rAddr");
                                        rAddrAttribute.Value = networkStack.TCPConnections.Table[i].Remote.Address.ToString();
                                        TCPInnerXmlNode.Attributes.Append(rAddrAttribute);

                                        XmlAttribute rPortAttribute = xmlDoc.CreateAttribute("rPort");
                                        rPortAttribute.Value = networkStack.TCPConnections.Table[i].Remote.Port.ToString();
                                        TCPInnerXmlNode.Attributes.Append(rPortAttribute);

                                        XmlAttribute lAddrAttribute = xmlDoc.CreateAttribute("lAddr");
                                        lAddrAttribute.Value = networkStack.TCPConnections.Table[i].Local.Address.ToString();
                                        TCPInnerXmlNode.Attributes.Append(lAddrAttribute);

                                        XmlAttribute lPortAttribute = xmlDoc.CreateAttribute("lPort");
                                        lPortAttribute.Value = networkStack.TCPConnections.Table[i].Local.Port.ToString();
                                        TCPInnerXmlNode.Attributes.Append(lPortAttribute);

                                        TCPXmlNode.AppendChild(TCPInnerXmlNode);
                                    }
                                }
                            }
                        }
                        // The TCP element is added whenever the table has rows, even when every
                        // row was filtered out, which leaves an empty TCP element.
                        xmlDoc.DocumentElement.AppendChild(TCPXmlNode);
                    }

                    networkStack.loadUdpConnections();
                    if (networkStack.UDPConnections.Count > 0)
                    {
                        XmlNode UDPXmlNode = xmlDoc.CreateElement("UDP");
                        for (int i = 0; i < networkStack.UDPConnections.Count; i++)
                        {
                            // UDP rows have no address filter and record only the local address
                            // and port.
                            if (PIDs.ContainsKey(networkStack.UDPConnections.Table[i].PID))
                            {
                                string sha1 = FileSystemUtils.fileSHA1(PIDs[networkStack.UDPConnections.Table[i].PID]);
                                if (sha1.Length > 0)
                                {
                                    XmlNode UDPInnerXmlNode = xmlDoc.CreateElement("uconnection");

                                    XmlAttribute sha1Attribute = xmlDoc.CreateAttribute("sha1");
                                    sha1Attribute.Value = sha1;
                                    UDPInnerXmlNode.Attributes.Append(sha1Attribute);

                                    XmlAttribute lAddrAttribute = xmlDoc.CreateAttribute("lAddr");
                                    lAddrAttribute.Value = networkStack.UDPConnections.Table[i].Local.Address.ToString();
                                    UDPInnerXmlNode.Attributes.Append(lAddrAttribute);

                                    XmlAttribute lPortAttribute = xmlDoc.CreateAttribute("lPort");
                                    lPortAttribute.Value = networkStack.UDPConnections.Table[i].Local.Port.ToString();
                                    UDPInnerXmlNode.Attributes.Append(lPortAttribute);

                                    UDPXmlNode.AppendChild(UDPInnerXmlNode);
                                }
                            }
                        }
                        //add UDP node to xmlDoc
                        xmlDoc.DocumentElement.AppendChild(UDPXmlNode);
                    }
                    #endregion

                    string encryptedData = Reason.StringCrypt.encryptData(xmlDoc.OuterXml, true);
                    // Under 61 encrypted characters nothing is posted and false is returned.
                    if (encryptedData.Length > 60)
                    {
                        if (CloudConectStartEvent != null)
                        {
                            CloudConectStartEvent("");
                        }
                        try
                        {
                            APIManager.getAPIResponse(APIManager.getAPIURL() + "/send/connections", null, encryptedData, 0, Strings.hpEventJobEngine);
                            success = true;
                        }
                        catch (Exception innerEx)
                        {
                            Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendNetworkStack, Strings.hpProtectorUploadConnections, innerEx);
                        }
                        if (CloudConectEndEvent != null)
                        {
                            CloudConectEndEvent();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendNetworkStack, "", ex);
            }
            return success;
        }
        #endregion

        /// <summary>
        /// Sends device details as attributes of a single user element, encrypted, to /user/device.
        /// Returns true once the post returns, whatever the reply.
        /// </summary>
        internal static bool registerUser()
        {
            bool success = false;
            try
            {
                if (canConnectToAPI())
                {
                    #region get xml-doc
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml("<user/>");

                    XmlAttribute attribute;
                    // SetAttributeNode(name, "") creates an attribute with no namespace, adds it
                    // to the root and returns it, so each value is set on the returned node.
                    attribute = xmlDoc.DocumentElement.SetAttributeNode("OSMajorMinor", "");
                    attribute.Value = Environment.OSVersion.Version.ToString();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("OSName", "");
                    attribute.Value = SystemUtils.GetOSName();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("NetFramework", "");
                    attribute.Value = Environment.Version.ToString();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("WOW64", "");
                    attribute.Value = ProcessesUtils.IsWow64Process().ToString();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("Bits", "");
                    // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, giving "32" or
                    // "64".
                    attribute.Value = (IntPtr.Size * 8).ToString();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("MfgName", "");
                    attribute.Value = SystemUtils.GetMfgName();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("MfgNameWMI", "");
                    attribute.Value = SystemUtils.GetMfgNameWMI();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("MfgModelWMI", "");
                    attribute.Value = SystemUtils.GetMfgModelWMI();

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("Timestamp", "");
                    // en-US keeps the timestamp format the same whatever the machine's culture;
                    // the install date below uses the same format.
                    attribute.Value = DateTime.Now.ToString(CultureInfo.CreateSpecificCulture("en-US"));

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("OSInstallDate", "");
                    attribute.Value = SystemUtils.GetOSInstallDate().ToString(CultureInfo.CreateSpecificCulture("en-US"));

                    attribute = xmlDoc.DocumentElement.SetAttributeNode("MemorySize", "");
                    attribute.Value = SystemUtils.GetSystemTotalPhysicalMemory().ToString();

                    // The two browser attributes are written only for Internet Explorer, Chrome or
                    // Firefox. Any other default browser leaves both out.
                    WebBrowserUtils.WebBrowsers wb = WebBrowserUtils.getDefaultWebBrowser();
                    if (wb == WebBrowserUtils.WebBrowsers.InternetExplorer)
                    {
                        attribute = xmlDoc.DocumentElement.SetAttributeNode("DefaultWebBrowser", "");
                        attribute.Value = Strings.InternetExplorer;

                        attribute = xmlDoc.DocumentElement.SetAttributeNode("DefaultWebBrowserVersion", "");
                        attribute.Value = WebBrowserUtils.versionInternetExplorer();
                    }
                    else if (wb == WebBrowserUtils.WebBrowsers.GoogleChrome)
                    {
                        attribute = xmlDoc.DocumentElement.SetAttributeNode("DefaultWebBrowser", "");
                        attribute.Value = Strings.GoogleChrome;

                        attribute = xmlDoc.DocumentElement.SetAttributeNode("DefaultWebBrowserVersion", "");
                        attribute.Value = WebBrowserUtils.versionGoogleChrome();
                    }
                    else if (wb == WebBrowserUtils.WebBrowsers.MozillaFirefox)
                    {
                        attribute = xmlDoc.DocumentElement.SetAttributeNode("DefaultWebBrowser", "");
                        attribute.Value = Strings.MozillaFirefox;

                        attribute = xmlDoc.DocumentElement.SetAttributeNode("DefaultWebBrowserVersion", "");
                        attribute.Value = WebBrowserUtils.versionMozillaFirefox();
                    }
                    #endregion

                    // Unlike the other senders, this one posts the payload without a
                    // minimum-length check.
                    string encryptedData = Reason.StringCrypt.encryptData(xmlDoc.OuterXml, true);
                    if (CloudConectStartEvent != null)
                    {
                        CloudConectStartEvent("");
                    }
                    try
                    {
                        APIManager.getAPIResponse(APIManager.getAPIURL() + "/user/device", null, encryptedData, 0, Strings.hpEventJobEngine);
                        success = true;
                    }
                    catch (Exception innerEx)
                    {
                        Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.registerUser, Strings.hpProtectorUploadUser, innerEx);
                    }
                    if (CloudConectEndEvent != null)
                    {
                        CloudConectEndEvent();
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.registerUser, "", ex);
            }
            return success;
        }

        /// <summary>
        /// Uploads the file's raw bytes to /submit/v5/{sha1} through WebClientEx with a 120-second
        /// timeout. Files that are missing, empty, or 52428800 bytes (50 × 1024 × 1024) or larger
        /// are not sent. An upload error skips the end event and reaches the catch, which logs the
        /// path and returns false.
        /// </summary>
        internal static bool submitFile(string filePath, string sha1)
        {
            bool success = false;
            try
            {
                if (canConnectToAPI())
                {
                    if (File.Exists(filePath))
                    {
                        if (FileSystemUtils.getFileSize(filePath) < 52428800) //50MB Max File Size
                        {
                            byte[] original_data = FileSystemUtils.getFileBytes(filePath);
                            if (original_data.LongLength > 0)
                            {
                                byte[] actual_data = original_data;

                                if (CloudConectStartEvent != null)
                                {
                                    CloudConectStartEvent("");
                                }
                                using (WebClientEx wc = new WebClientEx())
                                {
                                    wc.Timeout = 120000;
                                    // The client ID and hash also travel as headers, alongside the
                                    // hash in the URL.
                                    wc.Headers.Add(Strings.hpProtectorClientID, Manager.UUID);
                                    wc.Headers.Add(Strings.hpSHA1, sha1);
                                    wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                                    wc.UploadData(getAPIURL() + "/submit/v5/" + sha1, actual_data);
                                    success = true;
                                }
                                if (CloudConectEndEvent != null)
                                {
                                    CloudConectEndEvent();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.submitFile, Strings.filePath + ": " + filePath, ex);
            }
            return success;
        }

        /// <summary>
        /// Saves the file's large icon as {sha1}.png in the temp folder, uploads it to /icon/{sha1}
        /// with a 20-second timeout, and then deletes the temp file. A missing file or an
        /// unreachable API returns false before any icon is read.
        /// </summary>
        internal static bool submitFileIcon(string filePath, string sha1)
        {
            bool success = false;
            try
            {
                if (!File.Exists(filePath))
                {
                    return false;
                }
                if (!canConnectToAPI())
                {
                    return success;
                }
                using (System.Drawing.Bitmap bm = FileImagingUtils.getFileIconLarge(filePath).ToBitmap())
                {
                    try
                    {
                        string imagePath = Path.Combine(Path.GetTempPath(), sha1 + ".png");
                        bm.Save(imagePath, ImageFormat.Png);
                        // Errors from the upload are swallowed by this try's empty catch, so the
                        // method returns false without logging them.
                        try
                        {
                            if (File.Exists(imagePath))
                            {
                                if (CloudConectStartEvent != null)
                                {
                                    CloudConectStartEvent("");
                                }
                                using (WebClientEx wc = new WebClientEx())
                                {
                                    wc.Timeout = 20000;
                                    wc.Headers.Add(Strings.hpProtectorClientID, Manager.UUID);
                                    wc.Headers.Add(Strings.hpSHA1, sha1);
                                    wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                                    wc.UploadFile(new Uri(getAPIURL() + "/icon/" + sha1), imagePath);
                                    success = true;
                                }
                                if (CloudConectEndEvent != null)
                                {
                                    CloudConectEndEvent();
                                }
                                File.Delete(imagePath);
                            }
                        }
                        catch { }
                    }
                    finally
                    {
                        if (bm != null)
                        {
                            bm.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.submitFileIcon, Strings.filePath + ": " + filePath, ex);
            }
            return success;
        }

        /// <summary>
        /// Reports a removal outcome to /v2/report/{sha1}/true or /false, with the log text as the
        /// body and a 15-second timeout. Nothing is returned, and failures are only logged.
        /// </summary>
        internal static void sendRemovalResults(string sha1, bool success, string log)
        {
            try
            {
                if (!canConnectToAPI())
                {
                    return;
                }
                APIManager.getAPIResponse(APIManager.getAPIURL() + "/v2/report/" + sha1 + "/" + (success ? "true" : "false"), null, log, 15000, Strings.hpEventJobEngine);
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.sendRemovalResults, Strings.hpSHA1 + ": " + sha1, ex);
            }
        }

        /// <summary>
        /// Posts an empty body to /get/token and returns the reply, or "" after logging a failure.
        /// It doesn't call canConnectToAPI, so it uses whatever host an earlier probe or swap set.
        /// </summary>
        internal static string getToken()
        {
            try
            {
                return APIManager.getAPIResponse(APIManager.getAPIURL() + "/get/token", null, "", 5000, Strings.hpEventJobEngine);
            }
            catch (Exception ex)
            {
                Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.getToken, "", ex);
                return "";
            }
        }

        /// <summary>
        /// Posts data to a URL the caller gives, not to the API host, and returns the reply.
        /// headersText holds further headers as "Name: Value" lines, added when addHeadersText is
        /// set. A failure after the retries throws to the caller.
        /// </summary>
        internal static string uploadString(string url, Dictionary<string, string> headers, string data, int timeout, int maxRetries, string headersText, bool addHeadersText)
        {
            // The caller's headers are copied, so the lines parsed below don't change the caller's
            // dictionary.
            Dictionary<string, string> allHeaders = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            if (addHeadersText)
            {
                // Splitting on both '\r' and '\n' and dropping empty entries lets "\r\n" and "\n"
                // line endings parse the same way.
                foreach (string line in headersText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Only the first colon splits, so "X-Range: 1:2" gives the name "X-Range" and
                    // the value "1:2". Lines with no colon or a leading colon are ignored, and a
                    // repeated name keeps the later value.
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        allHeaders[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }
            }
            // Passes the caller's retry count through. getAPIResponse won't overwrite the client
            // ID and checksum headers it sets itself.
            return getAPIResponse(url, allHeaders, data, timeout, maxRetries, Strings.hpEventJobEngine);
        }

        /// <summary>
        /// Default overload with one retry, used by every API call in this class.
        /// </summary>
        private static string getAPIResponse(string url, Dictionary<string, string> headers, string data, int timeout, string engine)
        {
            return getAPIResponse(url, headers, data, timeout, 1, engine);
        }
        /// <summary>
        /// POST loop: it builds the request, writes the body as UTF-8 and reads the whole reply as
        /// text. On failure with retries left, it logs, swaps the host and loops, so maxRetries 1
        /// allows at most two attempts and 0 throws on the first failure. The retry reuses the same
        /// url string, so the swapped host only affects URLs built by later getAPIURL calls.
        /// </summary>
        private static string getAPIResponse(string url, Dictionary<string, string> headers, string data, int timeout, int maxRetries, string engine)
        {
            string response = "";
            int retries = 0;
            while (true)
            {
                try
                {
                    // The body's checksum goes in a header named by Strings.sha1. It is also
                    // appended as an s query value when the URL contains that same string.
                    string checksum = Reason.StringCrypt.createChecksum(data);
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url + (url.Contains(Strings.sha1) ? "&s=" + checksum : ""));
                    // These ServicePoint settings apply to every request to the same host, not
                    // only this one.
                    webRequest.ServicePoint.ConnectionLimit = 10;
                    webRequest.ServicePoint.ConnectionLeaseTimeout = 500;
                    webRequest.ServicePoint.SetTcpKeepAlive(false, 10, 10);
                    webRequest.ContentType = "application/x-www-form-urlencoded";
                    webRequest.Method = WebRequestMethods.Http.Post;
                    webRequest.KeepAlive = false;
                    webRequest.Accept = "*/*";
                    webRequest.AllowAutoRedirect = true;
                    // HTTP/1.0 together with KeepAlive false closes the connection after each
                    // request.
                    webRequest.ProtocolVersion = HttpVersion.Version10;
                    // A timeout of 0 becomes 30000 ms; other values are used as given, in
                    // milliseconds.
                    webRequest.Timeout = timeout == 0 ? 30000 : timeout;
                    webRequest.UserAgent = APIManager.APIUSERAGENT;
                    // Counts UTF-8 bytes, not characters, so the length matches the bytes written
                    // below even for non-ASCII text.
                    webRequest.ContentLength = Encoding.UTF8.GetByteCount(data);
                    webRequest.Headers.Add(Strings.hpProtectorClientID, Manager.UUID);
                    webRequest.Headers.Add(Strings.sha1, checksum);
                    if (headers != null)
                    {
                        if (headers.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> kvp in headers)
                            {
                                // Caller headers can't replace ones already set on the request,
                                // such as the client ID and the checksum.
                                if (webRequest.Headers[kvp.Key] == null)
                                {
                                    webRequest.Headers.Add(kvp.Key, kvp.Value);
                                }
                            }
                        }
                    }
                    using (Stream stream = webRequest.GetRequestStream())
                    {
                        #region
                        byte[] bodyBytes = Encoding.UTF8.GetBytes(data);
                        stream.Write(bodyBytes, 0, bodyBytes.Length);
                        stream.Close();
                        #endregion
                        using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                        {
                            #region
                            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                            {
                                response = reader.ReadToEnd();
                                webResponse.Close();
                            }
                            #endregion
                        }
                    }
                    // Reached only after a reply has been read, which ends the retry loop.
                    break;
                }
                catch (Exception ex)
                {
                    // retries counts failures so far. With maxRetries 1, the first failure gives 0
                    // < 1 and a retry, and the second failure gives 1 < 1, which is false, so the
                    // error is rethrown.
                    if (maxRetries > 0 && retries < maxRetries)
                    {
                        Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.getAPIResponse, "Engine: " + engine + Environment.NewLine + "Hostname: " + _APIHost.Replace(".cloudhost.example", ""), ex);
                        swapAPIHost();
                        retries++;
                    }
                    else
                    {
                        Manager.logError(Strings.hpEventJobEngine, Strings.APIManager, Strings.getAPIResponse, "Engine: " + engine + Environment.NewLine + "Hostname: " + _APIHost.Replace(".cloudhost.example", ""), ex);
                        throw ex;
                    }
                }
            }
            return response;
        }
    }
}
