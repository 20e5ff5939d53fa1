using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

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
    }
}
