/*
 * Builds the header strip for one group of scan results, with a bold title, an optional count in
 * parentheses, a right-aligned detections label and a one-pixel bottom line. The constructor picks
 * the title and tooltip from the scan determination it is given. It then styles the labels with
 * fonts from the shared resource manager. Errors during construction or disposal are logged
 * instead of thrown, so a failure leaves a partly set up control rather than stopping the caller.
 */
using calbeBex;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace herdProtectScan
{
    internal class ctlScanResults_ItemsHeader : UserControl
	{
        private System.ComponentModel.IContainer components;
        private ctlToolTip ctlToolTip1;
        private Label lblHeader;
        private Label lblDetections;
        private Panel panelBottom;
        private herdProtectScan.BaseControls.ctlFlowLayoutPanel flowHeader;
        private Label lblHeaderCount;

        internal calbeBex.ScanObject.ScanDeterminations ScanDetermination;
        internal int count;

        private string header = "";

        private void InitializeComponent()
        {
            this.lblDetections = new Label();
            this.panelBottom = new Panel();
            this.flowHeader = new herdProtectScan.BaseControls.ctlFlowLayoutPanel();
            this.lblHeader = new Label();
            this.lblHeaderCount = new Label();
            this.ctlToolTip1 = new ctlToolTip();
            this.flowHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDetections
            // 
            this.lblDetections.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblDetections.ForeColor = Color.FromArgb(100, 100, 100);
            this.lblDetections.Location = new Point(311, 5);
            this.lblDetections.Margin = new Padding(0);
            this.lblDetections.Name = "lblDetections";
            this.lblDetections.Padding = new Padding(0, 3, 0, 0);
            this.lblDetections.Size = new Size(121, 16);
            this.lblDetections.TabIndex = 2;
            this.lblDetections.Text = "lblDetections";
            this.lblDetections.TextAlign = ContentAlignment.TopRight;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = Color.FromArgb(238, 238, 238);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 30);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(446, 1);
            this.panelBottom.TabIndex = 3;
            // 
            // flowHeader
            // 
            this.flowHeader.Controls.Add(this.lblHeader);
            this.flowHeader.Controls.Add(this.lblHeaderCount);
            this.flowHeader.Location = new Point(3, 7);
            this.flowHeader.Margin = new Padding(0);
            this.flowHeader.Name = "flowHeader";
            this.flowHeader.Size = new Size(352, 24);
            this.flowHeader.TabIndex = 4;
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.ForeColor = Color.FromArgb(60, 60, 60);
            this.lblHeader.Location = new Point(0, 0);
            this.lblHeader.Margin = new Padding(0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Padding = new Padding(3, 0, 0, 0);
            this.lblHeader.Size = new Size(45, 13);
            this.lblHeader.TabIndex = 1;
            this.lblHeader.Text = "lblHeader";
            // 
            // lblHeaderCount
            // 
            this.lblHeaderCount.AutoSize = true;
            this.lblHeaderCount.ForeColor = Color.FromArgb(100, 100, 100);
            this.lblHeaderCount.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblHeaderCount.Location = new Point(45, 0);
            this.lblHeaderCount.Margin = new Padding(0);
            this.lblHeaderCount.Name = "lblHeaderCount";
            this.lblHeaderCount.Padding = new Padding(0, 2, 0, 0);
            this.lblHeaderCount.Size = new Size(19, 15);
            this.lblHeaderCount.TabIndex = 2;
            this.lblHeaderCount.Text = "lblHeaderCount";
            this.lblHeaderCount.Visible = false;
            // 
            // ctlToolTip1
            // 
            this.ctlToolTip1.AutoPopDelay = 20000;
            this.ctlToolTip1.BackColor = Color.White;
            this.ctlToolTip1.ForeColor = Color.FromArgb(40, 40, 40);
            this.ctlToolTip1.InitialDelay = 500;
            this.ctlToolTip1.OwnerDraw = true;
            this.ctlToolTip1.ReshowDelay = 100;
            // 
            // ctlScanResults_ItemsHeader
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(252, 252, 252);
            this.Controls.Add(this.flowHeader);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.lblDetections);
            this.Margin = new Padding(0);
            this.Name = "ctlScanResults_ItemsHeader";
            this.Padding = new Padding(0, 3, 0, 0);
            this.Size = new Size(446, 31);
            this.flowHeader.ResumeLayout(false);
            this.flowHeader.PerformLayout();
            this.ResumeLayout(false);
        }

		internal ctlScanResults_ItemsHeader(calbeBex.ScanObject.ScanDeterminations determination, int count)
		{
            try
            {
                this.ScanDetermination = determination;
                this.DoubleBuffered = true;
                InitializeComponent();
                this.BackColor = Color.FromArgb(238, 238, 238);

                // Any determination not matched below keeps its enum name as the title and gets no
                // tooltip.
                header = this.ScanDetermination.ToString();
                string toolTipText = "";

                if (this.ScanDetermination == calbeBex.ScanObject.ScanDeterminations.eBad)
                {
                    header = "Malware Removal Issues";
                    toolTipText = "One or more malicious threats were detected, but were not properly removed.";
                }
                else if (this.ScanDetermination == calbeBex.ScanObject.ScanDeterminations.ePup)
                {
                    header = "Unwanted Programs Removal Issues";
                    toolTipText = "One or more undesired programs were detected, but were not properly removed.";
                }
                else if (this.ScanDetermination == calbeBex.ScanObject.ScanDeterminations.eGood)
                {
                    header = "Issues";
                    toolTipText = "An unknown problem was encountered while attempting to scan or remove infected content.";
                }
                else if (this.ScanDetermination == calbeBex.ScanObject.ScanDeterminations.Unknown)
                {
                    header = "Detections";
                    toolTipText = "One or more issues were detected.";
                }

                // If reading these fonts throws, the catch below logs it and the labels keep their
                // designer fonts.
                lblHeader.Font = Program.oResourceManager.Font_Default_Bold;
                lblHeaderCount.Font = Program.oResourceManager.Font_Default;

                lblHeader.Text = header;
                // A count of 3 shows as " (3)", while zero or a negative count hides the label and
                // leaves the title alone.
                lblHeaderCount.Text = (count > 0) ? " (" + count.ToString() + ")" : "";
                lblHeaderCount.Visible = (count > 0);

                lblHeader.ForeColor = Color.FromArgb(100, 100, 100);
                lblHeaderCount.ForeColor = Color.FromArgb(100, 100, 100);
                lblDetections.ForeColor = Color.FromArgb(100, 100, 100);

                // The wrapped text goes on the control, the flow panel and the title label, so
                // hovering over any of them shows it.
                if (toolTipText.Length > 0) {
                    ctlToolTip1.SetToolTip(this, calbeBex.Utilities.StringUtils.wrapText(toolTipText, 100));
                    ctlToolTip1.SetToolTip(flowHeader, calbeBex.Utilities.StringUtils.wrapText(toolTipText, 100));
                    ctlToolTip1.SetToolTip(lblHeader, calbeBex.Utilities.StringUtils.wrapText(toolTipText, 100));
                }
            }
            catch (Exception ex)
            {
                calbeBex.Manager.logError("", "", "", "", ex);
            }
        }

		protected override void Dispose(bool disposing)
		{
            try
            {
                if (disposing)
                {
                    // The tooltip is created directly rather than added to components, so it needs
                    // its own Dispose call.
                    ctlToolTip1.Dispose();

                    if (components != null)
                        components.Dispose();
                }

                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                calbeBex.Manager.logError("", "", "", "", ex);
            }
		}
	}
}
