using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using calbeBex;

namespace herdProtectScan
{
    /// <summary>
    /// The main window. It runs a bulk scan on a worker thread as soon as it is shown, with the
    /// security overview above the scan's progress; when the scan ends its results take the
    /// progress bar's place. A header button opens the help overlay through timShow.
    /// </summary>
    internal class frmMain : frmBase
    {
        private readonly ctlSecurityOverview octlSecurityOverview = new ctlSecurityOverview();
        private readonly ctlProgress octlProgress = new ctlProgress();
        private readonly ctlHelp octlHelp = new ctlHelp();
        private readonly System.Windows.Forms.Timer timShow = new System.Windows.Forms.Timer { Interval = 10 };
        internal ctlScanResults octlScanResults;
        private bool scanning;

        internal frmMain()
        {
            Text = "Security scan";
            ClientSize = new Size(563, 640);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = true;
            AnimateShow = true;

            octlSecurityOverview.Location = new Point(12, 70);
            octlProgress.SetBounds(12, 150, 539, 30);
            octlHelp.Location = new Point(71, 120);
            octlHelp.Visible = false;
            Controls.Add(octlHelp);
            Controls.Add(octlSecurityOverview);
            Controls.Add(octlProgress);

            ctlButton cmdHelp = new ctlButton { Text = "?", Size = new Size(22, 22), NoBorder = true, TabStop = false, Font = Program.oResourceManager.Font_Default_Plus1_Bold };
            cmdHelp.Click += (sender, e) => timShow.Start();
            addControl(cmdHelp);
            timShow.Tick += (sender, e) => timShow_Tick();

            ScanManager.BulkScanStageEvent += ScanManager_BulkScanStageEvent;
            ScanManager.BulkScanProgressEvent += ScanManager_BulkScanProgressEvent;
            Shown += (sender, e) => startNewScan();
        }

        /// <summary>
        /// Shows the help overlay when it is hidden and hides it when it is shown.
        /// </summary>
        internal void timShow_Tick()
        {
            timShow.Stop();
            octlHelp.Visible = !octlHelp.Visible;
            octlHelp.BringToFront();
        }

        private void ScanManager_BulkScanStageEvent(ScanManager.stageBulkScan stage)
        {
            octlProgress.currentStageBulkScan = stage;
        }

        private void ScanManager_BulkScanProgressEvent(int value, string info)
        {
            octlProgress.Value = value;
        }

        /// <summary>
        /// Drops the last results and runs a new bulk scan on a worker thread, as the console
        /// program does; a scan already running is left to finish.
        /// </summary>
        internal void startNewScan()
        {
            if (scanning)
            {
                return;
            }
            scanning = true;
            if (octlScanResults != null)
            {
                Controls.Remove(octlScanResults);
                octlScanResults.Dispose();
                octlScanResults = null;
            }
            octlProgress.Value = 0;
            octlProgress.currentStageBulkScan = ScanManager.stageBulkScan.pre;
            octlProgress.Visible = true;
            octlSecurityOverview.searchThreats();
            new Thread(runScan) { IsBackground = true }.Start();
        }

        private void runScan()
        {
            ScanManager.resultsBulkScan results = null;
            try
            {
                APIManager.clearCanConnectToAPI();
                APIManager.canConnectToAPI_Errors error;
                if (APIManager.canConnectToAPI(out error))
                {
                    results = ScanManager.runBulkScan(false, true, false, false, true, true, true);
                }
                else
                {
                    DialogMessage("The cloud service can't be reached (error type: " + error + ").", Text, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                Manager.logError("herdProtectScan", "frmMain", "runScan", "", ex);
            }
            BeginInvoke(new MethodInvoker(() => showResults(results)));
        }

        private void showResults(ScanManager.resultsBulkScan results)
        {
            scanning = false;
            if (results == null)
            {
                return;
            }
            octlProgress.Visible = false;
            octlScanResults = new ctlScanResults(results);
            octlScanResults.Location = new Point(6, 150);
            Controls.Add(octlScanResults);
            octlHelp.BringToFront();
        }

        /// <summary>
        /// Shows a message in the program's own message box, modal to this window, from any
        /// thread.
        /// </summary>
        internal DialogResult DialogMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, MessageBoxIcon icon)
        {
            if (InvokeRequired)
            {
                return (DialogResult)Invoke(new Func<DialogResult>(() => DialogMessage(text, caption, buttons, defaultButton, icon)));
            }
            using (frmMessageBox message = new frmMessageBox(text, caption, buttons, defaultButton, icon))
            {
                return message.ShowDialog(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ScanManager.BulkScanStageEvent -= ScanManager_BulkScanStageEvent;
                ScanManager.BulkScanProgressEvent -= ScanManager_BulkScanProgressEvent;
                timShow.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
