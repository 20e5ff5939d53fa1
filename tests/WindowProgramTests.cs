using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using calbeBex;
using herdProtectScan;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the window program as its Main does (on its own UI thread, under Xvfb) against the
    /// stand-in cloud service; the main window scans as soon as it is shown.
    /// </summary>
    public class WindowProgramTests : IClassFixture<WindowProgramTests.Closing>
    {
        private static readonly Thread ui = new Thread(() => Programs.Run("herdProtectScan", new string[0])) { IsBackground = true };

        private static readonly Lazy<frmMain> Window = new Lazy<frmMain>(() =>
        {
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(waitFor(() => Program.ofrmMain != null && Program.ofrmMain.IsHandleCreated && onUI(() => Program.ofrmMain.Visible), 60));
            return Program.ofrmMain;
        });

        /// <summary>
        /// Closes the window after the last test, so that its controls are disposed on their own
        /// thread: Mono's finalizer of an undisposed control fails when the test domain unloads.
        /// </summary>
        public class Closing : IDisposable
        {
            public void Dispose()
            {
                if (Window.IsValueCreated)
                {
                    onUI(() => { Window.Value.Close(); return 0; });
                    ui.Join(30000);
                }
            }
        }

        private static T onUI<T>(Func<T> action)
        {
            return (T)Program.ofrmMain.Invoke(action);
        }

        private static bool waitFor(Func<bool> condition, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
            {
                if (condition())
                {
                    return true;
                }
            }
            return false;
        }

        private static ctlScanResults waitForResults()
        {
            frmMain window = Window.Value;
            Assert.True(waitFor(() => onUI(() => window.octlScanResults != null && window.Controls.Contains(window.octlScanResults)), 180));
            return onUI(() => window.octlScanResults);
        }

        private static void click(object control, string handler)
        {
            onUI(() => control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { null, null }));
        }

        private static string text(Control parent, string name)
        {
            return onUI(() => parent.Controls.Find(name, true).Single().Text);
        }

        [Fact]
        public void MainWindowShowsWithItsControls()
        {
            frmMain window = Window.Value;
            Control[] hosted = onUI(() => window.Controls.Cast<Control>().ToArray());
            Assert.Contains(hosted, c => c is ctlSecurityOverview);
            Assert.Contains(hosted, c => c is ctlProgress);
            Assert.Contains(hosted, c => c is ctlHelp && !c.Visible);
            Assert.True(waitFor(() => onUI(() => window.Opacity == 1.0), 5));
        }

        [Fact]
        public void AScanEndsOnItsResultsWithTheScanCounts()
        {
            ctlScanResults results = waitForResults();
            Assert.Equal("Files: " + ScanManager.oResultsBulkScan.statFilesCount, text(results, "lblFilesScanned"));
            Assert.True(ScanManager.oResultsBulkScan.statProcessesCount > 0);
            Assert.StartsWith("Processes: " + ScanManager.oResultsBulkScan.statProcessesCount + " (", text(results, "lblProcessesScanned"));
        }

        [Fact]
        public void SaveWritesTheResultsFile()
        {
            ctlScanResults results = waitForResults();
            string folder = Path.Combine(Manager.CurrentDirectory, "ResultsViews");
            DateTime start = DateTime.Now.AddSeconds(-1);
            click(results, "lnkHeaderSave_LinkClicked");
            string saved = File.ReadAllText(Directory.GetFiles(folder).Single(f => File.GetLastWriteTime(f) >= start));
            int files = int.Parse(text(results, "lblFilesScanned").Substring("Files: ".Length));
            Assert.Contains(files.ToString("Files Scanned: #,###,##0"), saved);
        }

        [Fact]
        public void NewScanReplacesTheResults()
        {
            ctlScanResults first = waitForResults();
            click(first, "lnkHeaderNewScan_LinkClicked");
            Assert.True(waitFor(() => onUI(() => Window.Value.octlScanResults != null && Window.Value.octlScanResults != first), 180));
            Assert.True(first.IsDisposed);
        }

        [Fact]
        public void HelpOpensFromTheHeaderAndClosesWithItsButton()
        {
            frmMain window = Window.Value;
            ctlHelp help = onUI(() => window.Controls.OfType<ctlHelp>().Single());
            Control helpButton = onUI(() => window.panelControls.Controls.Cast<Control>().Single(c => c.Text == "?"));
            onUI(() => { ((IButtonControl)helpButton).PerformClick(); return 0; });
            Assert.True(waitFor(() => onUI(() => help.Visible), 5));
            click(help, "cmdHeaderClose_Click");
            Assert.False(onUI(() => help.Visible));
        }
    
        [Fact]
        public void ADetectedFileShowsAsARowThatExpandsAndCollapses()
        {
            waitForResults();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".com");
            File.WriteAllText(path, @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
            FileObject detected = new FileObject(path);
            Assert.Equal(CloudTests.Eicar, detected.SHA1);
            detected.ScanObject = new ScanObject(detected.SHA1);
            XmlDocument reply = new XmlDocument();
            reply.LoadXml(Reason.StringCrypt.decryptData(APIManager.getScanResults(detected.SHA1), true));
            detected.ScanObject.loadFromXML(reply);
            ScanManager.resultsBulkScan results = new ScanManager.resultsBulkScan();
            results.detectedFileObjects.Add(detected);

            frmMain window = Window.Value;
            MethodInfo showResults = typeof(frmMain).GetMethod("showResults", BindingFlags.NonPublic | BindingFlags.Instance);
            onUI(() => { window.octlScanResults.Dispose(); return showResults.Invoke(window, new object[] { results }); });
            ctlScanResults_Item row = onUI(() => window.octlScanResults.Controls.Find(detected.SHA1, true).OfType<ctlScanResults_Item>().Single());
            click(row, "ctlScanResults_Item_MouseDown");
            Assert.True(row.IsExpanded);
            click(row, "cmdDetails_Click");
            click(row, "ctlScanResults_Item_MouseDown");
            Assert.False(row.IsExpanded);
            File.Delete(path);
            onUI(() => { window.octlScanResults.Dispose(); return showResults.Invoke(window, new object[] { ScanManager.oResultsBulkScan }); });
        }
    }
}
