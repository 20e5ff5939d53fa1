/*
 * Builds and paints an "about" panel that shows the program's version and build time, the scan
 * engine's version or an "not installed" notice, and a website link. The constructor runs the
 * designer layout first and then replaces placeholder texts and fonts, so the later steps rely on
 * the controls InitializeComponent creates. Painting draws a soft shadow ring and a white card
 * behind the child controls. The close button and the link hand off to the main form and the
 * system browser.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using calbeBex;
using calbeBex.Utilities;

namespace herdProtectScan
{
    public class ctlHelp : UserControl
    {
        /// <summary>
        /// Disposed in Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ctlButton cmdHeaderClose;
        private ctlLabel lblVersion;
        private System.Windows.Forms.Label lblCopyright;
        private ctlLabel lblTrademark;
        private ctlLabel lblNotice;
        private System.Windows.Forms.Label lblHeader;
        private ctlLabel lblVersionEngine;
        private System.Windows.Forms.LinkLabel lnkWebsite;

        /// <summary>
        /// Any exception here is logged and swallowed, so the labels set after the failing step
        /// keep their designer placeholder text.
        /// </summary>
        public ctlHelp()
        {
            try
            {
                DoubleBuffered = true;
                InitializeComponent();

                BackColor = Color.Transparent;
                Paint += new PaintEventHandler(this.ctlHelp_Paint);

                cmdHeaderClose.Font = Program.oResourceManager.Font_Default_Plus1_Bold;

                lblHeader.Font = Program.oResourceManager.Font_Default_Bold;
                lblCopyright.Font = Program.oResourceManager.Font_Default;
                lblTrademark.Font = Program.oResourceManager.Font_Default;
                lblNotice.Font = Program.oResourceManager.Font_Default;
                lblVersion.Font = Program.oResourceManager.Font_Default;
                lnkWebsite.Font = Program.oResourceManager.Font_Default;

                // The year is read from the clock at construction, not at build time.
                lblCopyright.Text = "Copyright © " + DateTime.Now.Year.ToString() + " - Syvozo.";

                // The build time comes from the linker timestamp of the running assembly's file.
                // The format uses a 12-hour clock with AM/PM, for example "05 March 2021 02:30
                // PM".
                lblVersion.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + Environment.NewLine + 
                                   "Built: " + FileSystemUtils.getLinkerTimestamp(Assembly.GetExecutingAssembly().Location).ToString("dd MMMM yyyy hh:mm tt") + Environment.NewLine + Environment.NewLine;

                // The engine line depends only on whether the file at Manager.CurrentPath exists.
                // If it is missing, no version or timestamp is read from it.
                if (System.IO.File.Exists(Manager.CurrentPath))
                {
                    lblVersionEngine.Text = "Engine Version: " + Manager.CurrentVersion + Environment.NewLine + 
                                             "Engine Built: " + FileSystemUtils.getLinkerTimestamp(Manager.CurrentPath).ToString("dd MMMM yyyy hh:mm tt") + Environment.NewLine + Environment.NewLine;
                }
                else
                {
                    lblVersionEngine.Text = "Engine not installed." + Environment.NewLine + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                Manager.logError(
                    "ctlHelp",
                    "constructor",
                    "",
                    "",
                    ex);
            }
        }

        /// <summary>
        /// Sets the designer layout for a 420x310 panel. The footer labels are anchored bottom-left
        /// and the close button top-right, so they keep their corners if the panel is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lnkWebsite = new System.Windows.Forms.LinkLabel();
            this.lblVersionEngine = new ctlLabel();
            this.lblNotice = new ctlLabel();
            this.lblTrademark = new ctlLabel();
            this.cmdHeaderClose = new ctlButton();
            this.lblVersion = new ctlLabel();
            this.SuspendLayout();
            // 
            // lblCopyright
            // 
            this.lblCopyright.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.lblCopyright.Location = new System.Drawing.Point(22, 231);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(175, 13);
            this.lblCopyright.TabIndex = 8;
            this.lblCopyright.Text = "lblCopyright";
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.lblHeader.Location = new System.Drawing.Point(22, 20);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(177, 13);
            this.lblHeader.TabIndex = 13;
            this.lblHeader.Text = "lblHeader";
            // 
            // lnkWebsite
            // 
            this.lnkWebsite.ActiveLinkColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.lnkWebsite.AutoSize = true;
            this.lnkWebsite.DisabledLinkColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lnkWebsite.ForeColor = System.Drawing.Color.FromArgb(108, 166, 16);
            this.lnkWebsite.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkWebsite.LinkColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lnkWebsite.Location = new System.Drawing.Point(22, 139);
            this.lnkWebsite.Margin = new System.Windows.Forms.Padding(0);
            this.lnkWebsite.Name = "lnkWebsite";
            this.lnkWebsite.Size = new System.Drawing.Size(143, 13);
            this.lnkWebsite.TabIndex = 15;
            this.lnkWebsite.TabStop = true;
            this.lnkWebsite.Text = "lnkWebsite";
            this.lnkWebsite.VisitedLinkColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lnkWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWebsite_LinkClicked);
            // 
            // lblVersionEngine
            // 
            this.lblVersionEngine.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.lblVersionEngine.Location = new System.Drawing.Point(23, 58);
            this.lblVersionEngine.Name = "lblVersionEngine";
            this.lblVersionEngine.Shadow = false;
            this.lblVersionEngine.ShadowColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
            this.lblVersionEngine.ShadowOffsetX = 0;
            this.lblVersionEngine.ShadowOffsetY = -1;
            this.lblVersionEngine.Size = new System.Drawing.Size(87, 18);
            this.lblVersionEngine.TabIndex = 14;
            this.lblVersionEngine.Text = "lblVersionEngine";
            this.lblVersionEngine.Wrap = false;
            // 
            // lblNotice
            // 
            this.lblNotice.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblNotice.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblNotice.Location = new System.Drawing.Point(23, 267);
            this.lblNotice.Name = "lblNotice";
            this.lblNotice.Shadow = false;
            this.lblNotice.ShadowColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
            this.lblNotice.ShadowOffsetX = 0;
            this.lblNotice.ShadowOffsetY = -1;
            this.lblNotice.Size = new System.Drawing.Size(363, 25);
            this.lblNotice.TabIndex = 12;
            this.lblNotice.Text = "lblNotice";
            this.lblNotice.Wrap = true;
            // 
            // lblTrademark
            // 
            this.lblTrademark.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblTrademark.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblTrademark.Location = new System.Drawing.Point(23, 250);
            this.lblTrademark.Name = "lblTrademark";
            this.lblTrademark.Shadow = false;
            this.lblTrademark.ShadowColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
            this.lblTrademark.ShadowOffsetX = 0;
            this.lblTrademark.ShadowOffsetY = -1;
            this.lblTrademark.Size = new System.Drawing.Size(377, 18);
            this.lblTrademark.TabIndex = 11;
            this.lblTrademark.Text = "lblTrademark";
            this.lblTrademark.Wrap = false;
            // 
            // cmdHeaderClose
            // 
            this.cmdHeaderClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cmdHeaderClose.BackColor = System.Drawing.Color.Transparent;
            this.cmdHeaderClose.ButtonState = CustomButtonState.Normal;
            this.cmdHeaderClose.Location = new System.Drawing.Point(388, 12);
            this.cmdHeaderClose.Name = "cmdHeaderClose";
            this.cmdHeaderClose.NoBorder = true;
            this.cmdHeaderClose.Size = new System.Drawing.Size(22, 21);
            this.cmdHeaderClose.TabIndex = 5;
            this.cmdHeaderClose.TabStop = false;
            this.cmdHeaderClose.Text = "cmdHeaderClose";
            this.cmdHeaderClose.UseVisualStyleBackColor = false;
            this.cmdHeaderClose.Click += new System.EventHandler(this.cmdHeaderClose_Click);
            // 
            // lblVersion
            // 
            this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.lblVersion.Location = new System.Drawing.Point(23, 38);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Shadow = false;
            this.lblVersion.ShadowColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
            this.lblVersion.ShadowOffsetX = 0;
            this.lblVersion.ShadowOffsetY = -1;
            this.lblVersion.Size = new System.Drawing.Size(87, 18);
            this.lblVersion.TabIndex = 7;
            this.lblVersion.Text = "lblVersion";
            this.lblVersion.Wrap = false;
            // 
            // ctlHelp
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lnkWebsite);
            this.Controls.Add(this.lblVersionEngine);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.lblNotice);
            this.Controls.Add(this.lblTrademark);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.cmdHeaderClose);
            this.Controls.Add(this.lblVersion);
            this.Name = "ctlHelp";
            this.Size = new System.Drawing.Size(420, 310);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Errors during disposal are swallowed. The Paint handler is unhooked only inside the
        /// components check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();

                    Paint -= new PaintEventHandler(this.ctlHelp_Paint);
                }

                base.Dispose(disposing);
            }
            catch { }
        }

        /// <summary>
        /// Draws six 1-pixel rounded outlines with radius 7. Each one is inset by 1 pixel and its
        /// alpha rises 5, 10, 15, 20, 25, 30, which gives a shadow that darkens toward the centre.
        /// A square white card with a gray border is then drawn on top. For a 420x310 control, rc
        /// starts as 0,0,420,309 and, after five insets, ends as 5,5,410,299, which is the card's
        /// bounds. Errors are swallowed so a failed paint does not crash the UI.
        /// </summary>
        private void ctlHelp_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                // Height minus one keeps the bottom edge of the outermost outline inside the
                // client area.
                Rectangle rc = new Rectangle(0, 0, this.Width, this.Height - 1);
                int iRadius = 7;

                //draw a border around the control  with a fadeing shadow effect.
                using (var path = GraphicUtils.CreateRoundRect(rc, iRadius, GraphicUtils.Corners.All))
                {
                    using (Pen penBorder = new Pen(Color.FromArgb(5, 0, 0, 0), 1F))
                    {
                        e.Graphics.DrawPath(penBorder, path);
                    }
                }

                rc.Inflate(-1, -1);
                using (var path = GraphicUtils.CreateRoundRect(rc, iRadius, GraphicUtils.Corners.All))
                {
                    using (Pen penBorder = new Pen(Color.FromArgb(10, 0, 0, 0), 1F))
                    {
                        e.Graphics.DrawPath(penBorder, path);
                    }
                }

                rc.Inflate(-1, -1);
                using (var path = GraphicUtils.CreateRoundRect(rc, iRadius, GraphicUtils.Corners.All))
                {
                    using (Pen penBorder = new Pen(Color.FromArgb(15, 0, 0, 0), 1F))
                    {
                        e.Graphics.DrawPath(penBorder, path);
                    }
                }

                rc.Inflate(-1, -1);
                using (var path = GraphicUtils.CreateRoundRect(rc, iRadius, GraphicUtils.Corners.All))
                {
                    using (Pen penBorder = new Pen(Color.FromArgb(20, 0, 0, 0), 1F))
                    {
                        e.Graphics.DrawPath(penBorder, path);
                    }
                }

                rc.Inflate(-1, -1);
                using (var path = GraphicUtils.CreateRoundRect(rc, iRadius, GraphicUtils.Corners.All))
                {
                    using (Pen penBorder = new Pen(Color.FromArgb(25, 0, 0, 0), 1F))
                    {
                        e.Graphics.DrawPath(penBorder, path);
                    }
                }

                rc.Inflate(-1, -1);
                using (var path = GraphicUtils.CreateRoundRect(rc, iRadius, GraphicUtils.Corners.All))
                {
                    using (Pen penBorder = new Pen(Color.FromArgb(30, 0, 0, 0), 1F))
                    {
                        e.Graphics.DrawPath(penBorder, path);
                    }
                }

                // Reuses the rectangle of the innermost ring, but with radius 0, so the card has
                // square corners.
                using (var path = GraphicUtils.CreateRoundRect(rc, 0, GraphicUtils.Corners.All))
                {
                    //draw the control background...
                    using (System.Drawing.Brush br = new SolidBrush(Color.FromArgb(255, 255, 255)))
                    {
                        e.Graphics.FillPath(br, path);
                    }

                    //draw the control border...
                    using (Pen penBorder = new Pen(Color.FromArgb(170, 170, 170)))
                    {
                        e.Graphics.DrawPath(penBorder, path);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Closing is delegated to the main form's timShow_Tick. Any error from it is swallowed.
        /// </summary>
        private void cmdHeaderClose_Click(object sender, EventArgs e)
        {
            try
            {
                Program.ofrmMain.timShow_Tick();
            }
            catch { }
        }

        /// <summary>
        /// This handler has no try/catch, unlike the others, so a failure in launching the browser
        /// propagates to the caller.
        /// </summary>
        private void lnkWebsite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ProcessesUtils.executeProcessWebBrowser("http://www.herdprotect.example", true);
        }
    }
}
