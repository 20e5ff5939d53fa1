using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace calbeBex.Utilities
{
    internal static class NetUtils
    {
        /// <summary>
        /// True when any network interface is up, the loopback one included, so a machine that
        /// reaches its service only on this host counts as online.
        /// </summary>
        internal static bool isOnline()
        {
            try
            {
                return NetworkInterface.GetIsNetworkAvailable() || NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Probes the API host (a name, or name:port) with a request to its API page; any HTTP
        /// answer counts as reachable.
        /// </summary>
        internal static bool canConnecteToServer(string host)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://" + host + "/ProtectorV4/Protector.php");
                request.Method = "GET";
                request.Timeout = 10000;
                request.KeepAlive = false;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                return ex.Response != null;
            }
            catch
            {
                return false;
            }
        }
    
        private const string InternetSettingsKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings";

        /// <summary>
        /// True when the user's Internet options send web traffic through a proxy: a proxy server
        /// or an automatic configuration script.
        /// </summary>
        internal static bool requiresWebProxy()
        {
            return RegistryUtils.GetRegistryValue(Registry.CurrentUser, InternetSettingsKey, "ProxyEnable") == "1"
                || RegistryUtils.GetRegistryValue(Registry.CurrentUser, InternetSettingsKey, "AutoConfigURL").Length > 0;
        }

        /// <summary>
        /// The local file of the automatic proxy configuration script, "" when it is none (or an
        /// address on the web).
        /// </summary>
        internal static string getProxyFilePath()
        {
            Uri script;
            string url = RegistryUtils.GetRegistryValue(Registry.CurrentUser, InternetSettingsKey, "AutoConfigURL");
            return Uri.TryCreate(url, UriKind.Absolute, out script) && script.IsFile ? script.LocalPath : "";
        }

        /// <summary>
        /// The DNS name of an address; the address itself when it has none.
        /// </summary>
        internal static string getHostName(string address)
        {
            try
            {
                return Dns.GetHostEntry(address).HostName;
            }
            catch
            {
                return address;
            }
        }
    }
}
