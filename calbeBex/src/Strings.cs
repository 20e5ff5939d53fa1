using System.Configuration;

namespace calbeBex
{
    internal delegate void CloudConectStartEventHandler(string message);
    internal delegate void CloudConectEndEventHandler();

    /// <summary>
    /// Names and labels of the cloud API. The host names come from the setting "APIHost" in the
    /// program's .config (host or host:port); without it the service's own hosts stand.
    /// </summary>
    internal static class Strings
    {
        internal static readonly string hpAPIServer1 = ConfigurationManager.AppSettings["APIHost"] ?? "api1.cloudhost.example";
        internal static readonly string hpAPIServer2 = ConfigurationManager.AppSettings["APIHost"] ?? "api2.cloudhost.example";
        internal static readonly string hpAPIServer3 = ConfigurationManager.AppSettings["APIHost"] ?? "api3.cloudhost.example";
        internal static readonly string hpAPIServer4 = ConfigurationManager.AppSettings["APIHost"] ?? "api4.cloudhost.example";

        internal const string hpProtectorClientID = "ClientID";
        internal const string hpSHA1 = "SHA1";
        internal const string sha1 = "sha1";
        internal const string lastASEPsSent = "lastASEPsSent";
        internal const string InternetExplorer = "InternetExplorer";
        internal const string GoogleChrome = "GoogleChrome";
        internal const string MozillaFirefox = "MozillaFirefox";
        internal const string hpEventJobEngine = "Engine";

        internal const string APIManager = "APIManager";
        internal const string canConnectToAPI = "canConnectToAPI";
        internal const string filePath = "filePath";
        internal const string getAPIResponse = "getAPIResponse";
        internal const string getScanResults = "getScanResults";
        internal const string getToken = "getToken";
        internal const string hpProtectorUploadASEPs = "UploadASEPs";
        internal const string hpProtectorUploadConnections = "UploadConnections";
        internal const string hpProtectorUploadReport = "UploadReport";
        internal const string hpProtectorUploadUser = "UploadUser";
        internal const string registerUser = "registerUser";
        internal const string sendASEPs = "sendASEPs";
        internal const string sendFileURLs = "sendFileURLs";
        internal const string sendNetworkStack = "sendNetworkStack";
        internal const string sendRemovalResults = "sendRemovalResults";
        internal const string sendReport = "sendReport";
        internal const string sendURLs = "sendURLs";
        internal const string sha1GetLength = "sha1GetLength";
        internal const string sha1List = "sha1List";
        internal const string submitFile = "submitFile";
        internal const string submitFileIcon = "submitFileIcon";
    }
}
