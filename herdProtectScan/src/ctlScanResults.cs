/*
 * Shows the result of a bulk scan. It displays counts of files, processes and startup keys, then
 * either a scrolling list of detected files or a panel saying nothing was found. The constructor
 * stores the results object, builds the layout, applies shared fonts and calls refreshAndLoad to
 * fill the list. One flow panel holds both kinds of row: group headers named "Header" plus the
 * determination's number, and file items named by their SHA1. ctlScanResults_ScrollTo tells the
 * two apart by name length. The Done button opens a web page carrying summary counts, Save writes
 * a text report and opens it, and ctlScanResults_ShowRemovingProgress toggles a busy overlay
 * through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static calbeBex.ScanManager;
using calbeBex;
using static calbeBex.ScanObject;
using calbeBex.Utilities;

namespace herdProtectScan
{
    class ctlScanResults : UserControl
    {
        private IContainer components;
        private ctlButton cmdDone;
        private Label lblHeader;
        private Label lblFilesScanned;
        private Label lblProcessesScanned;
        private Label lblStartupsScanned;
        private ctlDblBufferPanel panelDetectionsOuter;
        /// <summary>
        /// Holds the group headers and the file items in one top-down column with no wrapping, in
        /// the order refreshAndLoad adds them.
        /// </summary>
        private BaseControls.ctlFlowLayoutPanel flowPanelDeletections;
        private Panel panelNoDetections;
        private Label lblNoDetectionsHeader;
        private Label lblNoDetectionsText;
        private LinkLabel lnkHeaderSave;
        private LinkLabel lnkHeaderNewScan;
        private Label label1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panelRemovingProgress;
        private Label lblRemovingProgressSubHeader;
        private Label lblRemovingProgressHeader;
        private Panel panelRemovingProgressInner;
        private PictureBox pictureBox1;
        /// <summary>
        /// Only the constructor that takes a results object sets this field, and every loading and
        /// button handler reads it.
        /// </summary>
        internal resultsBulkScan oResultsBulkScan;

        /// <summary>
        /// Builds the control tree with layout suspended, so positions are applied in one pass at
        /// the end. The Done button and the removal overlay both start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ctlScanResults));
            this.lblHeader = new Label();
            this.lblFilesScanned = new Label();
            this.lblProcessesScanned = new Label();
            this.lblStartupsScanned = new Label();
            this.panelNoDetections = new Panel();
            this.lblNoDetectionsText = new Label();
            this.lblNoDetectionsHeader = new Label();
            this.lnkHeaderSave = new LinkLabel();
            this.lnkHeaderNewScan = new LinkLabel();
            this.label1 = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.panelRemovingProgress = new Panel();
            this.panelRemovingProgressInner = new Panel();
            this.pictureBox1 = new PictureBox();
            this.lblRemovingProgressHeader = new Label();
            this.lblRemovingProgressSubHeader = new Label();
            this.cmdDone = new ctlButton();
            this.panelDetectionsOuter = new ctlDblBufferPanel();
            this.flowPanelDeletections = new BaseControls.ctlFlowLayoutPanel();
            this.panelNoDetections.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelRemovingProgress.SuspendLayout();
            this.panelRemovingProgressInner.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelDetectionsOuter.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Font = new Font(FontFamily.GenericSansSerif, 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.ForeColor = Color.FromArgb(60, 60, 60);
            this.lblHeader.Location = new Point(0, 4);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new Size(80, 17);
            this.lblHeader.TabIndex = 5;
            this.lblHeader.Text = "";
            // 
            // lblFilesScanned
            // 
            this.lblFilesScanned.AutoSize = true;
            this.lblFilesScanned.ForeColor = Color.FromArgb(120, 120, 120);
            this.lblFilesScanned.Location = new Point(1, 23);
            this.lblFilesScanned.Name = "lblFilesScanned";
            this.lblFilesScanned.Size = new Size(105, 13);
            this.lblFilesScanned.TabIndex = 6;
            this.lblFilesScanned.Text = "";
            // 
            // lblProcessesScanned
            // 
            this.lblProcessesScanned.AutoSize = true;
            this.lblProcessesScanned.ForeColor = Color.FromArgb(120, 120, 120);
            this.lblProcessesScanned.Location = new Point(1, 38);
            this.lblProcessesScanned.Name = "lblProcessesScanned";
            this.lblProcessesScanned.Size = new Size(158, 13);
            this.lblProcessesScanned.TabIndex = 7;
            this.lblProcessesScanned.Text = "";
            // 
            // lblStartupsScanned
            // 
            this.lblStartupsScanned.AutoSize = true;
            this.lblStartupsScanned.ForeColor = Color.FromArgb(120, 120, 120);
            this.lblStartupsScanned.Location = new Point(1, 53);
            this.lblStartupsScanned.Name = "lblStartupsScanned";
            this.lblStartupsScanned.Size = new Size(70, 13);
            this.lblStartupsScanned.TabIndex = 8;
            this.lblStartupsScanned.Text = "";
            // 
            // panelNoDetections
            // 
            this.panelNoDetections.Anchor = AnchorStyles.Top;
            this.panelNoDetections.Controls.Add(this.lblNoDetectionsText);
            this.panelNoDetections.Controls.Add(this.lblNoDetectionsHeader);
            this.panelNoDetections.Location = new Point(86, 170);
            this.panelNoDetections.Name = "panelNoDetections";
            this.panelNoDetections.Size = new Size(378, 175);
            this.panelNoDetections.TabIndex = 11;
            // 
            // lblNoDetectionsText
            // 
            this.lblNoDetectionsText.Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblNoDetectionsText.ForeColor = Color.FromArgb(100, 100, 100);
            this.lblNoDetectionsText.Location = new Point(20, 50);
            this.lblNoDetectionsText.Name = "lblNoDetectionsText";
            this.lblNoDetectionsText.Size = new Size(340, 112);
            this.lblNoDetectionsText.TabIndex = 10;
            this.lblNoDetectionsText.Text = resources.GetString("lblNoDetectionsText.Text");
            this.lblNoDetectionsText.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblNoDetectionsHeader
            // 
            this.lblNoDetectionsHeader.Font = new Font(FontFamily.GenericSansSerif, 13F);
            this.lblNoDetectionsHeader.ForeColor = Color.FromArgb(108, 166, 16);
            this.lblNoDetectionsHeader.Location = new Point(3, 16);
            this.lblNoDetectionsHeader.Name = "lblNoDetectionsHeader";
            this.lblNoDetectionsHeader.Size = new Size(372, 30);
            this.lblNoDetectionsHeader.TabIndex = 6;
            this.lblNoDetectionsHeader.Text = "";
            this.lblNoDetectionsHeader.TextAlign = ContentAlignment.TopCenter;
            // 
            // lnkHeaderSave
            // 
            this.lnkHeaderSave.ActiveLinkColor = Color.FromArgb(100, 100, 100);
            this.lnkHeaderSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lnkHeaderSave.AutoSize = true;
            this.lnkHeaderSave.DisabledLinkColor = Color.FromArgb(140, 140, 140);
            this.lnkHeaderSave.ForeColor = Color.FromArgb(108, 166, 16);
            this.lnkHeaderSave.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnkHeaderSave.LinkColor = Color.FromArgb(140, 140, 140);
            this.lnkHeaderSave.Location = new Point(38, 0);
            this.lnkHeaderSave.Margin = new Padding(0);
            this.lnkHeaderSave.Name = "lnkHeaderSave";
            this.lnkHeaderSave.Size = new Size(65, 13);
            this.lnkHeaderSave.TabIndex = 14;
            this.lnkHeaderSave.TabStop = true;
            this.lnkHeaderSave.Text = "Save";
            this.lnkHeaderSave.VisitedLinkColor = Color.FromArgb(140, 140, 140);
            this.lnkHeaderSave.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkHeaderSave_LinkClicked);
            // 
            // lnkHeaderNewScan
            // 
            this.lnkHeaderNewScan.ActiveLinkColor = Color.FromArgb(100, 100, 100);
            this.lnkHeaderNewScan.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lnkHeaderNewScan.AutoSize = true;
            this.lnkHeaderNewScan.DisabledLinkColor = Color.FromArgb(140, 140, 140);
            this.lnkHeaderNewScan.ForeColor = Color.FromArgb(140, 140, 140);
            this.lnkHeaderNewScan.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnkHeaderNewScan.LinkColor = Color.FromArgb(140, 140, 140);
            this.lnkHeaderNewScan.Location = new Point(119, 0);
            this.lnkHeaderNewScan.Margin = new Padding(0);
            this.lnkHeaderNewScan.Name = "lnkHeaderNewScan";
            this.lnkHeaderNewScan.Size = new Size(55, 13);
            this.lnkHeaderNewScan.TabIndex = 15;
            this.lnkHeaderNewScan.TabStop = true;
            this.lnkHeaderNewScan.Text = "New scan";
            this.lnkHeaderNewScan.VisitedLinkColor = Color.FromArgb(140, 140, 140);
            this.lnkHeaderNewScan.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkHeaderNewScan_LinkClicked);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.FromArgb(180, 180, 180);
            this.label1.Location = new Point(106, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(10, 13);
            this.label1.TabIndex = 17;
            this.label1.Text = "";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.flowLayoutPanel1.Controls.Add(this.lnkHeaderNewScan);
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.lnkHeaderSave);
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new Point(378, 7);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(174, 22);
            this.flowLayoutPanel1.TabIndex = 18;
            // 
            // panelRemovingProgress
            // 
            this.panelRemovingProgress.Anchor = AnchorStyles.None;
            this.panelRemovingProgress.BackColor = Color.FromArgb(160, 160, 160);
            this.panelRemovingProgress.Controls.Add(this.panelRemovingProgressInner);
            this.panelRemovingProgress.Location = new Point(67, 185);
            this.panelRemovingProgress.Name = "panelRemovingProgress";
            this.panelRemovingProgress.Padding = new Padding(1);
            this.panelRemovingProgress.Size = new Size(416, 129);
            this.panelRemovingProgress.TabIndex = 19;
            this.panelRemovingProgress.Visible = false;
            // 
            // panelRemovingProgressInner
            // 
            this.panelRemovingProgressInner.BackColor = Color.FromArgb(252, 252, 252);
            this.panelRemovingProgressInner.Controls.Add(this.pictureBox1);
            this.panelRemovingProgressInner.Controls.Add(this.lblRemovingProgressHeader);
            this.panelRemovingProgressInner.Controls.Add(this.lblRemovingProgressSubHeader);
            this.panelRemovingProgressInner.Dock = DockStyle.Fill;
            this.panelRemovingProgressInner.Location = new Point(1, 1);
            this.panelRemovingProgressInner.Name = "panelRemovingProgressInner";
            this.panelRemovingProgressInner.Size = new Size(414, 127);
            this.panelRemovingProgressInner.TabIndex = 11;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(97, 81);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(220, 20);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // lblRemovingProgressHeader
            // 
            this.lblRemovingProgressHeader.Font = new Font(FontFamily.GenericSansSerif, 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblRemovingProgressHeader.ForeColor = Color.FromArgb(60, 60, 60);
            this.lblRemovingProgressHeader.Location = new Point(14, 22);
            this.lblRemovingProgressHeader.Name = "lblRemovingProgressHeader";
            this.lblRemovingProgressHeader.Size = new Size(386, 24);
            this.lblRemovingProgressHeader.TabIndex = 6;
            this.lblRemovingProgressHeader.Text = "";
            this.lblRemovingProgressHeader.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblRemovingProgressSubHeader
            // 
            this.lblRemovingProgressSubHeader.Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblRemovingProgressSubHeader.ForeColor = Color.FromArgb(100, 100, 100);
            this.lblRemovingProgressSubHeader.Location = new Point(37, 46);
            this.lblRemovingProgressSubHeader.Name = "lblRemovingProgressSubHeader";
            this.lblRemovingProgressSubHeader.Size = new Size(340, 25);
            this.lblRemovingProgressSubHeader.TabIndex = 10;
            this.lblRemovingProgressSubHeader.Text = "";
            this.lblRemovingProgressSubHeader.TextAlign = ContentAlignment.TopCenter;
            // 
            // cmdDone
            // 
            this.cmdDone.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdDone.BackColor = Color.White;
            this.cmdDone.ButtonState = CustomButtonState.Normal;
            this.cmdDone.Location = new Point(411, 9);
            this.cmdDone.Name = "cmdDone";
            this.cmdDone.Size = new Size(140, 36);
            this.cmdDone.TabIndex = 4;
            this.cmdDone.Text = "";
            this.cmdDone.UseVisualStyleBackColor = false;
            this.cmdDone.Visible = false;
            this.cmdDone.Click += new EventHandler(this.cmdDone_Click);
            // 
            // panelDetectionsOuter
            // 
            this.panelDetectionsOuter.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelDetectionsOuter.BackColor = Color.FromArgb(218, 218, 218);
            this.panelDetectionsOuter.Controls.Add(this.flowPanelDeletections);
            this.panelDetectionsOuter.Location = new Point(1, 77);
            this.panelDetectionsOuter.Name = "panelDetectionsOuter";
            this.panelDetectionsOuter.Padding = new Padding(1);
            this.panelDetectionsOuter.Size = new Size(548, 420);
            this.panelDetectionsOuter.TabIndex = 10;
            // 
            // flowPanelDeletections
            // 
            this.flowPanelDeletections.AutoScroll = true;
            this.flowPanelDeletections.BackColor = Color.White;
            this.flowPanelDeletections.Dock = DockStyle.Fill;
            this.flowPanelDeletections.FlowDirection = FlowDirection.TopDown;
            this.flowPanelDeletections.Font = new Font(FontFamily.GenericSansSerif, 9F);
            this.flowPanelDeletections.ForeColor = Color.FromArgb(60, 60, 60);
            this.flowPanelDeletections.Location = new Point(1, 1);
            this.flowPanelDeletections.Margin = new Padding(0);
            this.flowPanelDeletections.Name = "flowPanelDeletections";
            this.flowPanelDeletections.Size = new Size(546, 418);
            this.flowPanelDeletections.TabIndex = 0;
            this.flowPanelDeletections.WrapContents = false;
            this.flowPanelDeletections.Resize += new EventHandler(this.flowPanelDeletections_Resize);
            // 
            // ctlScanResults
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.Controls.Add(this.panelRemovingProgress);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.cmdDone);
            this.Controls.Add(this.panelNoDetections);
            this.Controls.Add(this.panelDetectionsOuter);
            this.Controls.Add(this.lblStartupsScanned);
            this.Controls.Add(this.lblProcessesScanned);
            this.Controls.Add(this.lblFilesScanned);
            this.Controls.Add(this.lblHeader);
            this.Name = "ctlScanResults";
            this.Size = new Size(551, 498);
            this.panelNoDetections.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panelRemovingProgress.ResumeLayout(false);
            this.panelRemovingProgressInner.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelDetectionsOuter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds only the layout: no results are stored and nothing is loaded.
        /// </summary>
        internal ctlScanResults()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The results are stored before InitializeComponent because refreshAndLoad, called at the
        /// end, reads them. The font assignments replace the designer's generic fonts with the
        /// program's shared ones. Any exception is logged, so the control is still created,
        /// possibly half filled.
        /// </summary>
        internal ctlScanResults(resultsBulkScan _oScanResults)
        {
            try
            {
                oResultsBulkScan = _oScanResults;
                DoubleBuffered = true; //Reduce screen flicker

                InitializeComponent();

                // Replaces the designer's white background so the parent shows through.
                BackColor = Color.Transparent;
                lblHeader.Font = Program.oResourceManager.Font_Default_Plus1;

                lblFilesScanned.Font = Program.oResourceManager.Font_Default;
                lblProcessesScanned.Font = Program.oResourceManager.Font_Default;
                lblStartupsScanned.Font =  Program.oResourceManager.Font_Default;

                cmdDone.Font = Program.oResourceManager.Font_Default_Plus1_Bold;

                lnkHeaderSave.Font = Program.oResourceManager.Font_Default;
                lnkHeaderNewScan.Font = Program.oResourceManager.Font_Default;

                lblNoDetectionsHeader.Font= Program.oResourceManager.Font_Default_Plus4;
                lblNoDetectionsText.Font= Program.oResourceManager.Font_Default;

                lblRemovingProgressHeader.Font= Program.oResourceManager.Font_Default_Plus2_Bold;
                lblRemovingProgressSubHeader.Font= Program.oResourceManager.Font_Default;

                //Load the results
                refreshAndLoad();

            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.init", "n/a", "", "", ex);
            }
        }

        /// <summary>
        /// Exceptions during disposal are swallowed, so tearing down a form never throws from here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }
            catch { }
        }

        /// <summary>
        /// Groups are shown in descending order of the ScanDeterminations enum value, and each
        /// group is preceded by its header. Within a group, files are ordered by how many
        /// detections they carry, most first, and null entries are skipped.
        /// </summary>
        internal void refreshAndLoad()
        {
            try
            {
                //Show the scan statistics
                this.lblFilesScanned.Text = "Files: " + oResultsBulkScan.statFilesCount.ToString();
                // Modules are shown in parentheses after the process count, for example
                // "Processes: 42 (310)".
                this.lblProcessesScanned.Text = "Processes: " + oResultsBulkScan.statProcessesCount.ToString() + " (" + oResultsBulkScan.statModulesCount.ToString() + ")";
                this.lblStartupsScanned.Text = "Startup keys: " + oResultsBulkScan.statASEPsCount.ToString();

                //Check if we detected any suspicious objects
                if (oResultsBulkScan.detectedFileObjects_byScanDetermination.Count > 0)
                {
                    //Add each of the detections to the control
                    panelDetectionsOuter.Visible = true;
                    panelNoDetections.Visible = false;

                    int iDets = 0;
                    int iDetBucketsCount = 0;

                    foreach (KeyValuePair<ScanDeterminations, List<FileObject>> detList in oResultsBulkScan.detectedFileObjects_byScanDetermination.OrderByDescending(x => x.Key))
                    {
                        iDetBucketsCount += 1;
                        // Only the first header gets a zero margin, so the list starts flush at
                        // the top while later headers keep their default spacing.
                        AddDeterminationHeader(detList.Key, iDetBucketsCount == 1);
                        foreach (FileObject oFO in detList.Value.OrderByDescending(x => x.ScanObject.ScanDetections.Count))
                        {
                            if (oFO != null)
                            {
                                iDets += 1;
                                AddDetectedObject(oFO);
                            }
                        }
                    }
                    // Widths are set once after every row exists, because whether the vertical
                    // scroll bar shows depends on the total height of all rows.
                    ctlScanResults_SetItemWidths();
                    flowPanelDeletections.ResumeLayout();
                }
                else
                {
                    panelDetectionsOuter.Visible = false;
                    panelNoDetections.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.refreshAndLoad", "n/a", "n/a", "n/a", ex);
            }
        }

        /// <summary>
        /// The item is named by the file's SHA1 so ctlScanResults_ScrollTo can find it with
        /// Controls.Find. Its height is set to the collapsed height after it has been added to the
        /// panel.
        /// </summary>
        private void AddDetectedObject(FileObject _oFO)
        {
            try
            {
                ctlScanResults_Item ctlDetection = new ctlScanResults_Item(_oFO);

                ctlDetection.Name = _oFO.SHA1;
                flowPanelDeletections.Controls.Add(ctlDetection);
                ctlDetection.Height = ctlDetection.HeighCollapsed;

             }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.AddDetectedObject", "n/a", "n/a", "n/a", ex);
            }
        }

        private void AddDeterminationHeader(ScanDeterminations _eHeaderCat, bool _b1stHeader)
        {
            try
            {
                // The header is given the number of detections in its determination, taken from
                // the results object.
                ctlScanResults_ItemsHeader ctlDeterminationHeader = new ctlScanResults_ItemsHeader(_eHeaderCat, oResultsBulkScan.statDetectionsCountbyScanDetermination(_eHeaderCat));

                ctlDeterminationHeader.Name = "Header" + (int)_eHeaderCat;
                if (_b1stHeader)
                    ctlDeterminationHeader.Margin = new Padding(0, 0, 0, 0);

                flowPanelDeletections.Controls.Add(ctlDeterminationHeader);
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.AddDeterminationHeader", "n/a", "n/a", "n/a", ex);
            }
        }

        /// <summary>
        /// First collapses every other expanded item, using the item's double-click routine as the
        /// toggle. Only controls whose name is exactly 40 characters are treated as items, which
        /// keeps the short "Header" names out of the cast. It then scrolls the named control into
        /// view. If no control has that name, Find returns an empty array, the index throws, and
        /// the error is logged.
        /// </summary>
        internal void ctlScanResults_ScrollTo(string _sControlName)
        {
            try
            {
                flowPanelDeletections.SuspendLayout();
                foreach (Control oControl in flowPanelDeletections.Controls)
                    if (oControl.Name != _sControlName && oControl.Name.Length == 40 && ((ctlScanResults_Item)oControl).IsExpanded)
                        ((ctlScanResults_Item)oControl).ctlScanResults_Item_DoubleClick();
                
                flowPanelDeletections.ResumeLayout();

                flowPanelDeletections.ScrollControlIntoView(flowPanelDeletections.Controls.Find(_sControlName, false)[0]);
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.ctlScanResults_ScrollTo", "n/a", "n/a", "n/a", ex);
            }
        }

        private void flowPanelDeletections_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Keeps item widths matched to the panel whenever it is resized, including when the scroll
        /// bar appears or disappears.
        /// </summary>
        private void flowPanelDeletections_Resize(object sender, EventArgs e)
        {
            ctlScanResults_SetItemWidths();
        }

        /// <summary>
        /// Conditionlly sets the Width width a vertical scroll bar and any detection controls.
        /// </summary>
        private void ctlScanResults_SetItemWidths()
        {
            try
            {
                this.flowPanelDeletections.HorizontalScroll.Visible = false; //Ensure we do not show the Horizontal scroll ever
                // Example: with the panel 546 wide and the vertical bar showing, each row becomes
                // 546 - 18 = 528 wide; without the bar it stays 546.
                this.flowPanelDeletections.SuspendLayout();

                //Conditionally add the vertical scroll bar width
                bool bVertBarVisible = this.flowPanelDeletections.VerticalScroll.Visible;

                //For all controls in this panel (i.e. detected locations ctlScanResults_Item), set the width to suit vertical scroll if it is there
                foreach (Control c in flowPanelDeletections.Controls)
                    c.Width = flowPanelDeletections.Width - (bVertBarVisible ? 18 : 0);

                this.flowPanelDeletections.ResumeLayout();

            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.ctlScanResults_SetItemWidths", "n/a", "n/a", "n/a", ex);
            }
        }

        /// <summary>
        /// Builds a pipe-separated list of detected SHA1s, highest determination first, and limits
        /// it to 1600 characters with StringUtils.TrimString. It then opens the completion page
        /// with the counts in the query string. The inner try means a failure while building the
        /// list still opens the page, only without results.
        /// </summary>
        private void cmdDone_Click(object sender, EventArgs e)
        {
            try
            {
                string sN = "";

                try
                {
                    if (oResultsBulkScan.detectedFileObjects.Count > 0)
                    {
                        foreach (FileObject oFO in oResultsBulkScan.detectedFileObjects.OrderByDescending(x => (int)x.ScanObject.ScanDetermination))
                            sN += oFO.SHA1 + "|";

                        // Removes the separator left after the last hash, so "a|b|" becomes "a|b".
                        if (sN.EndsWith("|"))
                            sN = sN.Remove(sN.Length - 1, 1);

                        sN = StringUtils.TrimString(sN, 1600, "");
                    }
                }
                catch (Exception ex)
                {
                    Manager.logError("ctlScanResults.cmdDone_Click - compiling detections list.", "n/a", "n/a", "n/a", ex);
                }

                //Send the user back to Herdprotect
                ProcessesUtils.executeProcessWebBrowser(parameters.WEB_PAGE_SCAN_COMPLETED +
                    "allclean=" +oResultsBulkScan.statDetectionsCountbyScanDetermination(ScanDeterminations.Clean) +
                    "&unknown=" + oResultsBulkScan.statDetectionsCountbyScanDetermination(ScanDeterminations.Unknown) +
                    "&suspicious=" + oResultsBulkScan.statDetectionsCountbyScanDetermination(ScanDeterminations.Suspicious) +
                    "&malicious=" + oResultsBulkScan.statDetectionsCountbyScanDetermination(ScanDeterminations.Malicious) +
                    "&totalFiles=" + oResultsBulkScan.statFilesCount +
                    "&totalProcesses=" + oResultsBulkScan.statProcessesCount.ToString() +
                    "&totalAutoruns=" + oResultsBulkScan.statSendFilesCount +
                    "&totalDirectories=" + oResultsBulkScan.statSendReportsCount +
                    "&UUID=" + Manager.UUID +
                    "&version=" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
                    + (sN.Length > 10 ? "&results=" + sN : ""), true);
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.cmdDone_Click", "n/a", "n/a", "n/a", ex);
            }
        }

        private void lnkHeaderSave_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                //Ensure the local result view directory is there
                string sDir = System.IO.Path.Combine(Manager.CurrentDirectory, "ResultsViews");
                // The date parts are not zero-padded. For example, month 1 day 11 and month 11 day
                // 1 produce the same digits. The name ends in a text extension.
                string sFilename = "Herdprotect_Scan_Results_" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + ".txt"; 

                if (!System.IO.Directory.Exists(sDir))
                    System.IO.Directory.CreateDirectory(sDir);
                
                // Writes the text form of the whole results object, then passes the file's path to
                // executeProcess with no arguments so it is opened for viewing.
                FileSystemUtils.writeFile(System.IO.Path.Combine(sDir, sFilename), resultsBulkScan.toString(oResultsBulkScan), false);
                ProcessesUtils.executeProcess(System.IO.Path.Combine(sDir, sFilename), "");
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.lnkHeaderSave_LinkClicked", "n/a", "n/a", "", ex);
            }
        }

        private void lnkHeaderNewScan_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Hands control to the main form, which owns starting a new scan.
                Program.ofrmMain.startNewScan();
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.lnkHeaderNewScan_LinkClicked", "n/a", "n/a", "", ex);
            }
        }

        /// <summary>
        /// Passing true disables the detection list and shows the overlay; false re-enables the
        /// list and hides the overlay. Invoke runs the change on the control's UI thread and blocks
        /// the caller until it finishes, so this can be called from a worker thread. If the control
        /// has no window handle yet, Invoke throws and the error is logged.
        /// </summary>
        internal void ctlScanResults_ShowRemovingProgress(bool _ReDisableControls)
        {

            try
            {
                if (_ReDisableControls)
                {
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        this.flowPanelDeletections.Enabled = false;
                        this.panelRemovingProgress.Visible = true;
                    }));
                }
                else
                {
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        this.flowPanelDeletections.Enabled = true;
                        this.panelRemovingProgress.Visible = false;
                    }));
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ctlScanResults.ctlScanResults_ShowRemovingProgress", "n/a", "n/a", "n/a", ex);
            }
        }
    }
}
