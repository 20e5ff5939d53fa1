using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Xml;
using calbeBex;
using calbeBex.Utilities;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs against the stand-in cloud service that .ci/run starts on localhost:8443; what it
    /// stores lands under CLOUD_DATA.
    /// </summary>
    public class CloudTests
    {
        internal const string Eicar = "3395856ce81f2b7382dee72602f798b642f14140";
        internal static readonly string DataDir = Environment.GetEnvironmentVariable("CLOUD_DATA") ?? "/tmp/cloud-data";

        internal static string newestStored(string kind, DateTime since)
        {
            return Directory.GetFiles(Path.Combine(DataDir, kind)).Where(f => File.GetLastWriteTime(f) >= since)
                .OrderBy(File.GetLastWriteTime).Select(File.ReadAllText).LastOrDefault() ?? "";
        }

        [Fact]
        public void ScanResultsOfABadAndACleanHashComeBackAsTheClientReadsThem()
        {
            APIManager.clearCanConnectToAPI();
            Assert.True(APIManager.canConnectToAPI());
            string clean = "a94a8fe5ccb19ba61c4c0873d391e987982fbbd3";
            XmlDocument reply = new XmlDocument();
            reply.LoadXml(Reason.StringCrypt.decryptData(APIManager.getScanResults(new List<string> { Eicar.ToUpper(), clean }), true));
            Assert.Equal(2, reply.SelectNodes("response/object").Count);

            ScanObject bad = new ScanObject(Eicar);
            bad.loadFromXML(reply);
            Assert.True((int)bad.ScanDetermination > 0);
            Assert.Equal("EICAR-Test-File", bad.ScanDetections.Single().DetectionName);
            ScanObject good = new ScanObject(clean);
            good.loadFromXML(reply);
            Assert.Equal(0, (int)good.ScanDetermination);
            Assert.Equal("2", reply.SelectSingleNode("response/object[@jSHA1='" + clean + "']/scanResult").InnerText);
        }

        [Fact]
        public void UploadsReachTheServiceDecrypted()
        {
            DateTime start = DateTime.Now.AddSeconds(-1);
            APIManager.clearCanConnectToAPI();
            Assert.True(APIManager.sendURLs(new Dictionary<string, string> { { Eicar, "http://downloads.example/eicar.com" } }));
            Assert.Contains("url=\"http://downloads.example/eicar.com\"", newestStored("urls", start));

            using (TcpClient open = new TcpClient("localhost", 8443))
            {
                Assert.True(APIManager.sendNetworkStack());
            }
            Assert.Contains("rPort=\"8443\"", newestStored("connections", start));

            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".exe");
            File.WriteAllText(target, Guid.NewGuid().ToString());
            string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run", name = "cloudtest" + Guid.NewGuid().ToString("N");
            Registry.CurrentUser.CreateSubKey(runKey).SetValue(name, target);
            try
            {
                Assert.True(APIManager.sendASEPs(true));
                Assert.Contains("sha1=\"" + FileSystemUtils.fileSHA1(target) + "\"", newestStored("aseps", start));
            }
            finally
            {
                Registry.CurrentUser.OpenSubKey(runKey, true).DeleteValue(name);
                File.Delete(target);
            }
        }

        [Fact]
        public void AFailedHostSwapsToTheNextOfThePool()
        {
            List<string> pool = APIManager.APIHostPool;
            string live = APIManager.APIHost_Primary;
            try
            {
                APIManager.clearCanConnectToAPI();
                Assert.True(APIManager.canConnectToAPI());
                APIManager.APIHostPool = new List<string> { live, "localhost:9" };
                APIManager.swapAPIHost();
                Assert.Contains("localhost:9", APIManager.getAPIURL());
                Assert.Equal("", APIManager.getScanResults(Eicar));
                Assert.Contains(live, APIManager.getAPIURL());
                Assert.NotEqual("", APIManager.getScanResults(Eicar));
            }
            finally
            {
                APIManager.APIHostPool = pool;
            }
        }
    }
}
