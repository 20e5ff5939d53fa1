/*
 * Shows up to three security findings under a header, found by a check that runs on a background
 * thread. searchThreats hides and resets the control, then queues getThreatsCallback on the thread
 * pool. That callback waits, checks the web proxy setup, adds a SecurityItem for what it finds
 * and, if the list is not empty, uses Invoke so SetSecurityThreats runs on the UI thread.
 * SetSecurityThreats copies the items into the three link labels in list order and queues
 * animations that fade them in from white. SecurityItems is shared state: the worker fills it, the
 * UI thread reads it, and clearThreats replaces it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using calbeBex;
using calbeBex.Utilities;

namespace herdProtectScan
{
    /// <summary>
    /// A panel with one header label and three link rows; it stays hidden until a search finds at
    /// least one item.
    /// </summary>
    public class ctlSecurityOverview : UserControl
    {
        /// <summary>
        /// The order of this list decides which link row shows which item: index 0 goes to
        /// lnkItemOne, 1 to lnkItemTwo and 2 to lnkItemThree.
        /// </summary>
        internal List<SecurityItem> SecurityItems;
        IContainer components;
        LinkLabel lnkItemOne;
        Label lblHeader;
        LinkLabel lnkItemTwo;
        LinkLabel lnkItemThree;
        ctlToolTip ctlToolTip1;
        AnimationManager animationManager1;

        public ctlSecurityOverview()
        {
            SecurityItems = new List<SecurityItem>();
            // Painting goes through an off-screen buffer, which keeps flicker down while the label
            // colors animate.
            DoubleBuffered = true;
            InitializeComponent();

            // Must come after InitializeComponent, because the labels are only created there;
            // these fonts replace the Calibri font the designer code sets.
            lblHeader.Font = Program.oResourceManager.Font_Default_Bold;
            lnkItemOne.Font = Program.oResourceManager.Font_Default;
            lnkItemTwo.Font = Program.oResourceManager.Font_Default;
            lnkItemThree.Font = Program.oResourceManager.Font_Default;
        }

        /// <summary>
        /// The animation manager and tooltip are disposed and then set to null, so a second call
        /// skips them. Any exception is logged and not rethrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    if (animationManager1 != null)
                    {
                        animationManager1.Dispose();
                        animationManager1 = null;
                    }

                    if (ctlToolTip1 != null)
                    {
                        ctlToolTip1.Dispose();
                        ctlToolTip1 = null;
                    }
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                Manager.logError(LogEventIDS.EVENT_PROCESS.Threats_Show, LogManager_Tasks.UserHandledSecurityIssue, "Dispose", "Error disposing ctlSecurityOverview.", ex);
            }
        }

        /// <summary>
        /// Resetting the fore colors to white against the white background gives the later
        /// ForeColor animations a start color, so the text fades from invisible to dark grey.
        /// </summary>
        internal void clearThreats()
        {
            try
            {
                Visible = false;
                lblHeader.Visible = false;
                lblHeader.ForeColor = Color.White;
                lnkItemOne.Visible = false;
                lnkItemOne.ForeColor = Color.White;
                lnkItemTwo.Visible = false;
                lnkItemTwo.ForeColor = Color.White;
                lnkItemThree.Visible = false;
                lnkItemThree.ForeColor = Color.White;
                BackColor = Color.White;
                SecurityItems = new List<SecurityItem>();
            }
            catch (Exception ex)
            {
                Manager.logError(LogEventIDS.EVENT_PROCESS.Threats_Show, LogManager_Tasks.UserHandledSecurityIssue, "clearThreats", "Error clearing threats.", ex);
            }
        }

        /// <summary>
        /// Touches controls through clearThreats, so call it on the UI thread. It returns at once,
        /// and any findings appear later.
        /// </summary>
        internal void searchThreats()
        {
            WaitCallback wc = null;

            clearThreats();

            try
            {
                if (wc == null)
                {
                    wc = new WaitCallback(getThreatsCallback);
                }
                // The check runs on a pool thread, so it must not touch controls directly; see the
                // Invoke in getThreatsCallback.
                ThreadPool.QueueUserWorkItem(wc);
            }
            catch (Exception ex)
            {
                Manager.logError(LogEventIDS.EVENT_PROCESS.Threats_Show, LogManager_Tasks.UserHandledSecurityIssue, "searchThreats", "Error queuing threat retrieval.", ex);
            }
        }

        /// <summary>
        /// Tag is set only in SetSecurityThreats, and the link stays hidden until then, so a click
        /// reads the item placed on that row.
        /// </summary>
        void lnkItemOne_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lnk_LinkClicked((SecurityItem)lnkItemOne.Tag);
        }

        void lnkItemTwo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lnk_LinkClicked((SecurityItem)lnkItemTwo.Tag);
        }

        void lnkItemThree_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lnk_LinkClicked((SecurityItem)lnkItemThree.Tag);
        }

        /// <summary>
        /// Only Proxy items trigger an action, which opens the system proxy settings. Because Proxy
        /// is the only member of ItemTypes, every shown item does this.
        /// </summary>
        void lnk_LinkClicked(SecurityItem e)
        {
            if (e.ItemType == SecurityItem.ItemTypes.Proxy)
            {
                ProcessesUtils.openInternetSettingsProxy();
            }
        }

        /// <summary>
        /// Layout: header at y 1, then three rows 18 pixels high at y 20, 37 and 54, inside a
        /// 438×72 control. All link color states share one grey, so a link never changes color when
        /// active or visited.
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();
            lnkItemOne = new LinkLabel();
            lblHeader = new Label();
            lnkItemTwo = new LinkLabel();
            lnkItemThree = new LinkLabel();
            ctlToolTip1 = new ctlToolTip();
            animationManager1 = new AnimationManager(components);
            SuspendLayout();
            // 
            // lnkItemOne
            // 
            lnkItemOne.ActiveLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemOne.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lnkItemOne.AutoEllipsis = true;
            lnkItemOne.DisabledLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemOne.ForeColor = Color.FromArgb(51, 51, 51);
            lnkItemOne.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkItemOne.LinkColor = Color.FromArgb(51, 51, 51);
            lnkItemOne.Location = new Point(0, 20);
            lnkItemOne.Margin = new Padding(0);
            lnkItemOne.Name = "lnkItemOne";
            lnkItemOne.Size = new Size(438, 18);
            lnkItemOne.TabIndex = 24;
            lnkItemOne.TabStop = true;
            lnkItemOne.Text = "linkLabel1";
            lnkItemOne.VisitedLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemOne.LinkClicked += lnkItemOne_LinkClicked;
            // 
            // lblHeader
            // 
            lblHeader.AutoSize = true;
            lblHeader.Font = new Font("Calibri", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblHeader.ForeColor = Color.FromArgb(51, 51, 51);
            lblHeader.Location = new Point(-2, 1);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new Size(98, 15);
            lblHeader.TabIndex = 25;
            lblHeader.Text = "Security Threats";
            ctlToolTip1.SetToolTip(lblHeader, "Security issues detected on this computer");
            // 
            // lnkItemTwo
            // 
            lnkItemTwo.ActiveLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemTwo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lnkItemTwo.AutoEllipsis = true;
            lnkItemTwo.DisabledLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemTwo.ForeColor = Color.FromArgb(51, 51, 51);
            lnkItemTwo.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkItemTwo.LinkColor = Color.FromArgb(51, 51, 51);
            lnkItemTwo.Location = new Point(1, 37);
            lnkItemTwo.Margin = new Padding(0);
            lnkItemTwo.Name = "lnkItemTwo";
            lnkItemTwo.Size = new Size(437, 18);
            lnkItemTwo.TabIndex = 26;
            lnkItemTwo.TabStop = true;
            lnkItemTwo.Text = "linkLabel2";
            lnkItemTwo.VisitedLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemTwo.LinkClicked += lnkItemTwo_LinkClicked;
            // 
            // lnkItemThree
            // 
            lnkItemThree.ActiveLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemThree.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lnkItemThree.AutoEllipsis = true;
            lnkItemThree.DisabledLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemThree.ForeColor = Color.FromArgb(51, 51, 51);
            lnkItemThree.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkItemThree.LinkColor = Color.FromArgb(51, 51, 51);
            lnkItemThree.Location = new Point(1, 54);
            lnkItemThree.Margin = new Padding(0);
            lnkItemThree.Name = "lnkItemThree";
            lnkItemThree.Size = new Size(437, 18);
            lnkItemThree.TabIndex = 27;
            lnkItemThree.TabStop = true;
            lnkItemThree.Text = "linkLabel3";
            lnkItemThree.VisitedLinkColor = Color.FromArgb(51, 51, 51);
            lnkItemThree.LinkClicked += lnkItemThree_LinkClicked;
            // 
            // ctlToolTip1
            // 
            ctlToolTip1.AutoPopDelay = 25000;
            ctlToolTip1.BackColor = Color.White;
            ctlToolTip1.ForeColor = Color.FromArgb(51, 51, 51);
            ctlToolTip1.InitialDelay = 500;
            ctlToolTip1.OwnerDraw = true;
            ctlToolTip1.ReshowDelay = 500;
            // 
            // ctlSecurityOverview
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(lnkItemThree);
            Controls.Add(lnkItemTwo);
            Controls.Add(lblHeader);
            Controls.Add(lnkItemOne);
            Name = "ctlSecurityOverview";
            Size = new Size(438, 72);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Runs on a thread-pool thread. It adds at most one item per call, and which item it adds
        /// depends on the result of isProxyFileDetected.
        /// </summary>
        void getThreatsCallback(object e)
        {
            string proxyFile = null;
            try
            {
                Thread.Sleep(1500);

                // A proxy file path is only read when a web proxy is required, and an empty path
                // adds nothing.
                if (NetUtils.requiresWebProxy())
                {
                    proxyFile = NetUtils.getProxyFilePath();
                    if (proxyFile.Length > 0)
                    {
                        // True gives a "Proxy file detected" item and false gives an "Unverified
                        // proxy file" item. Both are of type Proxy, so both links open the proxy
                        // settings.
                        if (ScanManager.isProxyFileDetected(proxyFile, true))
                        {
                            SecurityItem proxyItem = new SecurityItem();
                            proxyItem.ItemType = SecurityItem.ItemTypes.Proxy;
                            proxyItem.Text = "Proxy file detected: " + FileSystemUtils.getFileNameFromPath(proxyFile) + ".";
                            proxyItem.Tooltip = "Scan has detected a non-auto file specified in your Internet options:" + Environment.NewLine +
                                             proxyFile + Environment.NewLine + Environment.NewLine +
                                             "herdProtect is a white-list scan." + Environment.NewLine +
                                             "Applications entered into" + Environment.NewLine +
                                             "your internet options will not be checked" + Environment.NewLine +
                                             "by the scan until they have been trusted" + Environment.NewLine +
                                             "by the herdProtect service." + Environment.NewLine + Environment.NewLine +
                                             "If this is a fault, please discontinue use" + Environment.NewLine +
                                             "and report the issue to support.example";
                            SecurityItems.Add(proxyItem);
                        }
                        else
                        {
                            SecurityItem unverifiedItem = new SecurityItem();
                            unverifiedItem.ItemType = SecurityItem.ItemTypes.Proxy;
                            unverifiedItem.Text = "Unverified proxy file detected: " + FileSystemUtils.getFileNameFromPath(proxyFile) + ".";
                            unverifiedItem.Tooltip =
                                "The proxy file specified in your Internet options:" + Environment.NewLine +
                                proxyFile + Environment.NewLine + Environment.NewLine +
                                "does not appear to be a cached or unscanned herdProtect file" + Environment.NewLine +
                                "and was not analyzed." + Environment.NewLine +
                                "Only trusted system files may be" + Environment.NewLine +
                                "configured to bypass" + Environment.NewLine +
                                "herdProtect scanning." + Environment.NewLine + Environment.NewLine +
                                "If this is a fault, please discontinue use" + Environment.NewLine +
                                "and report the issue to support.example";
                            SecurityItems.Add(unverifiedItem);
                        }
                    }
                }

                // Invoke blocks this worker until SetSecurityThreats finishes on the UI thread.
                // With no items, the control stays hidden as clearThreats left it.
                if (SecurityItems.Count > 0)
                {
                    Invoke(new MethodInvoker(SetSecurityThreats));
                }
            }
            catch (Exception ex)
            {
                // Any failure in the check or in the Invoke is only logged, so the control simply
                // stays hidden.
                Manager.logError(LogEventIDS.EVENT_PROCESS.Threats_Show, LogManager_Tasks.UserHandledSecurityIssue, "getThreatsCallback", "Error checking security threats.", ex);
            }
        }


        /// <summary>
        /// Must run on the UI thread. The header becomes visible at once, and each link row becomes
        /// visible only when its own animation sequence reaches that step.
        /// </summary>
        void SetSecurityThreats()
        {
            Visible = true;
            lblHeader.Visible = true;

            SecurityItem e;

            // One item gives "Security Threat"; two or three give "Security Threats".
            lblHeader.Text = "Security Threat" + (SecurityItems.Count == 1 ? "" : "s");
            // The header fades from the white set by clearThreats to grey 51,51,51 over 150 ms.
            animationManager1.Add(new PropertyAnimation("ForeColor", lblHeader, Color.FromArgb(51, 51, 51), new TimeSpan(0, 0, 0, 0, 150), new ColorAnimator()));

            // i picks the row. From the fourth item on, no branch matches, so those items are
            // never shown.
            int i = 0;
            foreach (SecurityItem item in SecurityItems)
            {
                e = item;

                if (i == 0)
                {
                    lnkItemOne.Text = e.Text;
                    ctlToolTip1.SetToolTip(lnkItemOne, e.Tooltip);
                    lnkItemOne.Tag = e;

                    // Each row waits 500 ms, then is made visible, then its text fades in over 150
                    // ms.
                    animationManager1.Add(new AnimationSequence(new DelayAnimation(new TimeSpan(0, 0, 0, 0, 500)),
                        new PropertyAnimation("Visible", lnkItemOne, true),
                        new PropertyAnimation("ForeColor", lnkItemOne, Color.FromArgb(51, 51, 51), new TimeSpan(0, 0, 0, 0, 150), new ColorAnimator())
                        ));
                }
                else if (i == 1)
                {
                    lnkItemTwo.Text = e.Text;
                    ctlToolTip1.SetToolTip(lnkItemTwo, e.Tooltip);
                    lnkItemTwo.Tag = e;

                    animationManager1.Add(new AnimationSequence(new DelayAnimation(new TimeSpan(0, 0, 0, 0, 500)),
                        new PropertyAnimation("Visible", lnkItemTwo, true),
                        new PropertyAnimation("ForeColor", lnkItemTwo, Color.FromArgb(51, 51, 51), new TimeSpan(0, 0, 0, 0, 150), new ColorAnimator())
                        ));
                }
                else if (i == 2)
                {
                    lnkItemThree.Text = e.Text;
                    ctlToolTip1.SetToolTip(lnkItemThree, e.Tooltip);
                    lnkItemThree.Tag = e;

                    animationManager1.Add(new AnimationSequence(new DelayAnimation(new TimeSpan(0, 0, 0, 0, 500)),
                        new PropertyAnimation("Visible", lnkItemThree, true),
                        new PropertyAnimation("ForeColor", lnkItemThree, Color.FromArgb(51, 51, 51), new TimeSpan(0, 0, 0, 0, 150), new ColorAnimator())
                        ));
                }
                i++;
            }
        }

        /// <summary>
        /// Plain data holder: Text becomes the link text, Tooltip the hover text, and ItemType
        /// chooses what a click does.
        /// </summary>
        internal class SecurityItem
        {
            internal ItemTypes ItemType;
            internal string Text;
            internal string Tooltip;

            public SecurityItem()
            {
            }

            /// <summary>
            /// Read by lnk_LinkClicked to decide the click action; a new type needs its own branch
            /// there.
            /// </summary>
            internal enum ItemTypes
            {
                Proxy,
            }
        }
    }
}
