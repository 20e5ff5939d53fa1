/*
 * Base borderless window that draws its own dark header, thin grey outline and minimize/close
 * buttons, and supplies its own dragging and edge resizing. The constructor sets up
 * double-buffered user painting and the button panel. Load places that panel, picks the padding,
 * starts an optional fade-in and attaches a drop-shadow form. Resize, Shown and ResizeEnd keep the
 * window region in step with the size and switch the composited extended style through a flag that
 * the CreateParams override reads. WndProc maps pointer positions near the edges to resize hit
 * codes, and a mouse-down on the form starts a caption-style move.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Windows;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using calbeBex.Utilities;

namespace herdProtectScan
{
    public class frmBase : Form
    {
        const int CS_DROPSHADOW = 0x00020000;
        const int CS_SAVEBITS = 0x00000800;
        const int WS_EX_COMPOSITED = 0x02000000;

        bool animateshow = false;
        bool enablecomposite = true;
        bool _enablecompositeExStyle = true;
        bool showtitle = true;
        int titleoffsetx = 0;
        bool showheader = true;
        bool showheaderclose = true;
        bool showheaderspacing = true;
        bool isdraggable = true;
        bool isresizable = true;
        /// <summary>
        /// Header button strip. It starts 44 px wide, room for the two 22 px buttons, and
        /// addControl widens it for each extra control.
        /// </summary>
        internal ctlDblBufferPanel panelControls;
        private ctlButton btnControlClose;
        private ctlButton btnControlMinimize;
        AnimationManager animationManagerMain;
        frmDropshadow ofrmDropshadow;
        /// <summary>
        /// Holds the extended style from the first CreateParams read; -1 means it has not been
        /// captured yet.
        /// </summary>
        int originalExStyle = -1;

        public bool AnimateShow { get => animateshow; set => animateshow = value; }
        public bool EnableComposite { get => enablecomposite; set => enablecomposite = value; }
        public bool IsDraggable { get => isdraggable; set => isdraggable = value; }
        public bool IsResizable { get => isresizable; set => isresizable = value; }
        public bool ShowTitle { get => showtitle; set => showtitle = value; }
        public int TitleOffsetX { get => titleoffsetx; set => titleoffsetx = value; }
        public bool ShowHeader { get => showheader; set => showheader = value; }
        public bool ShowHeaderClose { get => showheaderclose; set => showheaderclose = value; }
        public bool ShowHeaderSpacing { get => showheaderspacing; set => showheaderspacing = value; }

        /// <summary>
        /// Every step is inside a try with an empty catch, so a failure partway through leaves the
        /// form partly set up without any error.
        /// </summary>
        public frmBase()
        {
            try
            {
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.ResizeRedraw, true);
                base.DoubleBuffered = true;
                base.Load += new EventHandler(this.frmBase_Load);
                base.Shown += new EventHandler(this.frmBase_Shown);
                base.ResizeEnd += new EventHandler(this.frmBase_ResizeEnd);
                base.Resize += new EventHandler(this.frmBase_Resize);
                // Top-level, borderless, without a control box and hidden, so the header, outline
                // and buttons drawn by this class are the only window chrome. The top padding of
                // 28 keeps docked child content below the header strip.
                base.Parent = null;
                base.TopLevel = true;
                base.ControlBox = false;
                base.StartPosition = FormStartPosition.Manual;
                base.FormBorderStyle = FormBorderStyle.None;
                base.ShowInTaskbar = false;
                base.Visible = false;
                base.AutoScaleMode = AutoScaleMode.None;
                base.BackColor = Color.FromArgb(255, 255, 255);
                base.Padding = new System.Windows.Forms.Padding(6, 28, 6, 7);

                panelControls = new ctlDblBufferPanel();

                this.btnControlClose = new ctlButton();
                this.btnControlMinimize = new ctlButton();
                panelControls.SuspendLayout();
                this.SuspendLayout();
                //
                // panelControls
                //
                panelControls.Size = new System.Drawing.Size(44, 25);
                // Anchored top-right, so after Load places it, the strip stays a fixed distance
                // from the right edge when the form is resized.
                panelControls.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                panelControls.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
                this.panelControls.BackColor = System.Drawing.Color.Transparent;
                this.Controls.Add(this.panelControls);
                // 
                // btnControlMinimize
                // 
                this.btnControlMinimize.Cursor = System.Windows.Forms.Cursors.Default;
                this.btnControlMinimize.Text = "_";
                this.btnControlMinimize.Font = Program.oResourceManager.Font_Default_Plus1_Bold;
                this.btnControlMinimize.Dock = DockStyle.Right;
                this.btnControlMinimize.Name = "btnControlMinimize";
                this.btnControlMinimize.Size = new System.Drawing.Size(22, 22);
                this.btnControlMinimize.TabStop = false;
                this.btnControlMinimize.NoBorder = true;
                this.panelControls.Controls.Add(this.btnControlMinimize);
                this.btnControlMinimize.Click += new EventHandler(this.btnControlMinimize_Click);
                // 
                // btnControlClose
                // 
                this.btnControlClose.Cursor = System.Windows.Forms.Cursors.Default;
                this.btnControlClose.Text = "x";
                this.btnControlClose.Font = Program.oResourceManager.Font_Default_Plus1_Bold;
                this.btnControlClose.Dock = DockStyle.Right;
                this.btnControlClose.Name = "btnControlClose";
                this.btnControlClose.Size = new System.Drawing.Size(22, 22);
                this.btnControlClose.TabStop = false;
                this.btnControlClose.NoBorder = true;
                this.panelControls.Controls.Add(this.btnControlClose);
                this.btnControlClose.Click += new EventHandler(this.btnControlClose_Click);

                panelControls.ResumeLayout(false);
                this.ResumeLayout(false);

                // Only clicks on the form's own surface start a drag. Clicks on child controls go
                // to those controls.
                this.MouseDown += new MouseEventHandler(panelHeader_MouseDown);

                // IsResizable and enablecomposite still hold their field defaults here, because a
                // derived constructor body runs after this one; setting them later does not re-run
                // this step.
                if (this.IsResizable == true)
                {
                    if (enablecomposite == true)
                    {
                        toggleCompositeExStyle(true);
                    }
                    else
                    {
                        toggleCompositeExStyle(false);
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// The control is docked left inside the strip and the strip grows by its width. Call this
        /// before Load, because Load works out the strip's position from its current width.
        /// </summary>
        internal void addControl(Control e)
        {
            e.Dock = DockStyle.Left;
            this.panelControls.Width += e.Width;
            this.panelControls.Controls.Add(e);
        }
        void frmBase_Load(object e, System.EventArgs f)
        {
            try
            {
                if (this.showheaderspacing)
                {
                    // Right-aligns the strip 5 px from the form edge. For example, a 400 px form
                    // with the default 44 px strip puts it at x = 351, y = 4.
                    panelControls.Location =
                        new Point(this.Width - panelControls.Width - 5, 4);

                    // The minimize button follows the form's standard MinimizeBox property, and
                    // the close button follows ShowHeaderClose.
                    btnControlMinimize.Visible = this.MinimizeBox;
                    btnControlClose.Visible = this.showheaderclose;
                    base.Padding = new System.Windows.Forms.Padding(6, 28, 6, 7);
                }
                else
                {
                    panelControls.Visible = false;
                    base.Padding = new System.Windows.Forms.Padding(6, 28, 6, 7);
                }

                // The fade-in runs only when AnimateShow is set and the OS is newer than XP.
                // Opacity starts at 0 and is animated to 1 over 200 ms; in every other case the
                // form appears fully opaque at once.
                if (animateshow == true && OSVersion.IsAbove(WindowsVersion.WindowsXP) == true)
                {
                    this.Opacity = 0;

                    animationManagerMain = new AnimationManager();
                    animationManagerMain.Clear();
                    animationManagerMain.Add(
                        new AnimationSequence(
                            new PropertyAnimation(
                                "Opacity", this, 1, new TimeSpan(0, 0, 0, 0, 200), new DoubleAnimator())));
                }
                else
                {
                    this.Opacity = 1;
                }
                // The shadow form is created once the form is loaded and is disposed with it in
                // Dispose.
                ofrmDropshadow = new frmDropshadow(this);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Windows reads this each time the window's styles are built, so it applies whatever
        /// _enablecompositeExStyle holds at that moment. When EnableComposite is false, the base
        /// parameters are returned unchanged.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                try
                {
                    if (originalExStyle == -1)
                    {
                        originalExStyle = base.CreateParams.ExStyle;
                    }
                    if (enablecomposite == true)
                    {
                        if (_enablecompositeExStyle == true)
                        {
                            // nur bei Windows Vista und höher setzen
                            if (OSVersion.IsAboveOrEqual(WindowsVersion.WindowsVista) == true)
                            {
                                cp.ExStyle |= WS_EX_COMPOSITED; // Turns on WS_EX_COMPOSITED
                            }
                        }
                        else
                        {
                            cp.ExStyle = base.CreateParams.ExStyle;// Turns off WS_EX_COMPOSITED & WS_EX_LAYERED, otherwise flickering occurs
                        }
                    }
                }
                catch (Exception)
                {
                }
                return cp;
            }
        }

        /// <summary>
        /// Stores the flag that the CreateParams getter reads. The MaximizeBox assignment goes
        /// through the form's style update, which reads CreateParams again.
        /// </summary>
        protected void toggleCompositeExStyle(bool Enable)
        {
            _enablecompositeExStyle = Enable;
            base.MaximizeBox = true;
        }
        /// <summary>
        /// The region is set here because setRegion does nothing while the form is still hidden.
        /// </summary>
        void frmBase_Shown(object e, System.EventArgs f)
        {
            this.setRegion();
            // Fixed-size forms drop the composited style once shown and again after each resize
            // drag ends.
            if (this.IsResizable == false)
            {
                toggleCompositeExStyle(false);
            }
        }

        void frmBase_ResizeEnd(object e, System.EventArgs f)
        {
            this.Refresh();
            if (this.IsResizable == false)
            {
                toggleCompositeExStyle(false);
            }
        }
        void frmBase_Resize(object e, System.EventArgs f)
        {
            this.setRegion();

            // During a live resize of a fixed-size form, composition is switched back on if
            // EnableComposite allows it, and ResizeEnd then turns it off again.
            if (this._enablecompositeExStyle == false && enablecomposite == true && this.IsResizable == false)
            {
                toggleCompositeExStyle(true);
            }
        }

        /// <summary>
        /// Clips the window to a rectangle of the current size. CreateRoundRectRgn is called with
        /// zero corner radii, so the shape is square-cornered.
        /// </summary>
        internal void setRegion()
        {
            if (this.Visible == false)
            {
                return;
            }
            // set rounded rect; where gdi32 is not there (Mono) the form keeps its plain rectangle
            IntPtr hRgn;
            try
            {
                // If the native call throws, for example because gdi32 is missing, the method
                // returns and leaves the current region as it is.
                hRgn = NativeMethods.CreateRoundRectRgn(0, 0, Width + 1, Height, 0, 0);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                // Region.FromHrgn builds its own Region from the handle, so the GDI handle is
                // always deleted in finally, even if the assignment throws.
                Region = Region.FromHrgn(hRgn);
            }
            finally
            {
                NativeMethods.DeleteObject(hRgn);
            }
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                // Handles the non-client hit-test message, but only for resizable forms. Anything
                // not matched below, and any exception, goes on to the default handling.
                if (m.Msg == 0x0084)
                {
                    if (this.isresizable == true)
                    {
                        int x, y;
                        IntPtr lparam = m.LParam;
                        // The screen point is packed as two signed 16-bit halves, so coordinates
                        // on monitors left of or above the primary one come out negative. For
                        // example, an lParam of 0xFFF60064 gives x = 100 and y = -10.
                        x = unchecked((short)((long)lparam & 0xffff));
                        y = unchecked((short)(((long)m.LParam & 0xffff0000L) >> 16));
                        Point clientpoint = this.PointToClient(new Point(x, y));
                        Size allcsize = this.ClientSize;

                        // Tests run in order: corners first, then edges, each a 16 px band. On a
                        // 400x300 client area, (390, 290) gives bottom-right and (5, 290) gives
                        // bottom-left. (390, 100) gives the right edge. There is no top-edge case,
                        // so the top cannot be used for resizing.
                        if ((clientpoint.X >= (allcsize.Width - 16) && clientpoint.Y >= (allcsize.Height - 16)) && allcsize.Height >= 16)//Lower right
                        {
                            // On a right-to-left mirrored form the left and right codes are
                            // swapped, so the grip stays under the pointer.
                            m.Result = (IntPtr)(IsMirrored ? NativeMethods.HTBOTTOMLEFT : NativeMethods.HTBOTTOMRIGHT);
                            return;
                        }

                        if ((clientpoint.X <= 16 && clientpoint.Y >= (allcsize.Height - 16)))//Lowerleft
                        {
                            m.Result = (IntPtr)(IsMirrored ? NativeMethods.HTBOTTOMRIGHT : NativeMethods.HTBOTTOMLEFT);
                            return;
                        }

                        // The side edges start below y = 28, the header height, so points at the
                        // far right of the header, including the button strip, are not treated as
                        // resize zones.
                        if ((clientpoint.X >= (allcsize.Width - 16) && clientpoint.Y > (28)))//Right border MOUSE ------ Y > headerhoehe - header liegt oben
                        {
                            m.Result = (IntPtr)(IsMirrored ? NativeMethods.HTLEFT : NativeMethods.HTRIGHT);
                            return;
                        }

                        if ((clientpoint.Y >= (allcsize.Height - 16)))//down border
                        {
                            m.Result = (IntPtr)(IsMirrored ? NativeMethods.HTTOP : NativeMethods.HTBOTTOM);
                            return;
                        }

                        if ((clientpoint.X <= (16) && clientpoint.Y > (28)))//Left border - Y > headerhoehe - header liegt oben
                        {
                            m.Result = (IntPtr)(IsMirrored ? NativeMethods.HTRIGHT : NativeMethods.HTLEFT);
                            return;
                        }
                    }
                }
            }
            catch (Exception) { }
            base.WndProc(ref m);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Painting order is header fill, then title, then outline, with base.OnPaint last
                // so Paint handlers draw over the chrome.
                e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                // header
                Rectangle recttitle =
                    new Rectangle(
                        this.ClientRectangle.Left,
                        this.ClientRectangle.Top,
                        this.ClientRectangle.Width,
                        63);
                using (SolidBrush brush =
                    new SolidBrush(System.Drawing.Color.FromArgb(
                    51,
                    51,
                    51)))
                {
                    // A corner radius of 0 makes this a plain rectangle. The fill is 63 px tall,
                    // so it reaches below the 28 px padding line.
                    using (GraphicsPath path = GraphicUtils.CreateRoundRect(recttitle, 0, GraphicUtils.Corners.TopLeft | GraphicUtils.Corners.TopRight))
                    {
                        e.Graphics.FillPath(brush, path);
                    }
                }

                // region title
                if (this.Text.Length > 0 && this.showheader == true && this.showtitle == true)
                {
                    using (Font tFont = Program.oResourceManager.Font_Default_Plus1_Bold)
                    {
                        using (SolidBrush brush =
                            new SolidBrush(System.Drawing.Color.FromArgb(51, 51, 51)))
                        {
                            using (SolidBrush brushShadow =
                                new SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255)))
                            {
                                // The title is drawn twice: a white copy one pixel lower as a
                                // shadow, then the dark text on top. With Segoe UI both are drawn
                                // one pixel higher, at 7 and 6 instead of 8 and 7.
                                e.Graphics.DrawString(
                                    this.Text,
                                    tFont,
                                    brushShadow,
                                    8 + this.TitleOffsetX,
                                    Program.oResourceManager.Font_IsSegoeUI == true ? 7 : 8);
                            }
                            e.Graphics.DrawString(
                                this.Text,
                                tFont,
                                brush,
                                8 + this.TitleOffsetX,
                                Program.oResourceManager.Font_IsSegoeUI == true ? 6 : 7);
                        }
                    }
                }

                //Border
                Rectangle rect =
                    new Rectangle(
                        this.ClientRectangle.Left,
                        this.ClientRectangle.Top,
                        this.ClientRectangle.Width,
                        this.ClientRectangle.Height - 1);

                using (GraphicsPath path = GraphicUtils.CreateRoundRect(rect, 0, GraphicUtils.Corners.All))
                {
                    using (Pen outlinePen =
                        new Pen(System.Drawing.Color.FromArgb(
                        170,
                        170,
                        170)))
                    {
                        e.Graphics.DrawPath(outlinePen, path);
                    }
                }
                base.OnPaint(e);
            }
            catch { }
        }
        void btnControlMinimize_Click(object e, System.EventArgs f)
        {
            try
            {
                this.WindowState = FormWindowState.Minimized;
            }
            catch { }
        }
        void btnControlClose_Click(object e, System.EventArgs f)
        {
            try
            {
                this.Close();
            }
            catch { }
        }
        //Header
        public void panelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.isdraggable == true)
                {
                    NativeMethods.ReleaseCapture();
                    // Releasing capture and posting a caption press hands the drag to Windows' own
                    // move loop, which is how a borderless window can be moved. IsDraggable turns
                    // this off.
                    NativeMethods.SendMessage(this.Handle, NativeMethods.WM_NCLBUTTONDOWN, (IntPtr)NativeMethods.HT_CAPTION, IntPtr.Zero);
                }
            }
            catch { }
        }
        protected override void Dispose(bool disposing)
        {
            // Owned child controls, the animation manager and the shadow form are disposed, and
            // the handlers are detached. Exceptions are swallowed so that base.Dispose below
            // always runs.
            try
            {
                if (panelControls != null)
                {
                    panelControls.Dispose();
                }
                if (btnControlClose != null)
                {
                    btnControlClose.Dispose();
                }
                if (btnControlMinimize != null)
                {
                    btnControlMinimize.Dispose();
                }
                if (animationManagerMain != null)
                {
                    animationManagerMain.Dispose();
                }
                if (ofrmDropshadow != null)
                {
                    ofrmDropshadow.Dispose();
                }
                // Detach events to allow GC to collect object faster
                base.Load -= new EventHandler(this.frmBase_Load);
                base.Shown -= new EventHandler(this.frmBase_Shown);
                base.ResizeEnd -= new EventHandler(this.frmBase_ResizeEnd);
                base.Resize -= new EventHandler(this.frmBase_Resize);

            }
            catch { }
            base.Dispose(disposing);
        }
    }
}
