/*
 * Draws a soft rounded shadow behind an owner form, using a separate layered window that follows
 * the owner. The constructor hooks the owner's show, move, resize, visibility and activation
 * events, and every handler ends in update. update redraws the shadow bitmap only when the size,
 * the foreground state or a pending request calls for it, then moves the window to sit just
 * beneath the owner. On the first show and on each re-show, a thread-pool item waits briefly,
 * clears the hidden flag and marshals another update onto the UI thread, so the shadow appears
 * after the owner does. SelectBitmap pushes the finished bitmap to the window through
 * UpdateLayeredWindow.
 */
namespace herdProtectScan
{
    using calbeBex.Utilities;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// One instance serves one owner and holds a reference to it from construction until Dispose.
    /// </summary>
    public class frmDropshadow : Form
    {
        private Form parentForm = null;
        /// <summary>
        /// Becomes true on the owner's first Shown event and then stays true; until then update
        /// returns without drawing or moving anything.
        /// </summary>
        private bool IsReady = false;
        /// <summary>
        /// While true, the bitmap is pushed with constant alpha 0, so the window exists but shows
        /// nothing. It starts true and is cleared only by the two delayed workers.
        /// </summary>
        private bool HideShadow = true;
        /// <summary>
        /// One-shot request for a redraw even when size and activation are unchanged. The delayed
        /// workers set it, and a completed redraw clears it.
        /// </summary>
        private bool ForceUpdate = false;
        /// <summary>
        /// Total extra width and height of the shadow over the owner, split evenly between the two
        /// sides. With 14, a 400x300 owner gets a 414x314 shadow placed 7 pixels up and left of the
        /// owner. Metro-style systems use 8.
        /// </summary>
        private int sizeoffset = 14;
        /// <summary>
        /// Last seen answer to whether the owner is the foreground window. A change triggers a
        /// redraw, because active and inactive shadows use different opacity.
        /// </summary>
        public bool parentActive = true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public frmDropshadow(Form parentForm)
        {
            this.parentForm = parentForm;
            this.Visible = false;
            base.ShowInTaskbar = false;
            base.StartPosition = parentForm.StartPosition;
            // Turns off automatic scaling so the window keeps the exact pixel size that update
            // sets.
            this.AutoScaleMode = AutoScaleMode.None;
            // Each handler subscribed here ends in update, and Dispose removes the same set.
            this.parentForm.Shown += new EventHandler(this.ParentForm_Shown);
            this.parentForm.Resize += new EventHandler(this.ParentForm_Resize);
            this.parentForm.Move += new EventHandler(this.ParentForm_Move);
            this.parentForm.VisibleChanged += new EventHandler(this.ParentForm_VisibleChanged);
            this.parentForm.Activated += new EventHandler(this.ParentForm_Activated);
            base.Activated += new EventHandler(this.frmDropshadow_Activated);
            this.parentForm.Deactivate += new EventHandler(this.ParentForm_Deactivate);
            if (calbeBex.Utilities.OSVersion.HasMetroUI)
            {
                this.sizeoffset = 8;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParentForm_Shown(object sender, EventArgs args)
        {
            // Only the first Shown starts the delayed fade-in; later Shown events just run update.
            if (!this.IsReady)
            {
                this.IsReady = true;
                // Keeps the first paint invisible: the update below may redraw because the size
                // differs, but it uses opacity 0 until the worker clears this flag 200 ms later.
                this.HideShadow = true;
                try
                {
                    // A failure to queue is swallowed, and the shadow then stays at opacity 0
                    // until a later re-show queues ShowShadowAfterVisible.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(this.ShowShadowAfterShown));
                }
                catch
                {
                }
            }
            this.update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParentForm_Move(object sender, EventArgs args)
        {
            this.update();
        }

        /// <summary>
        /// Runs on a thread-pool thread. It writes the flags from that thread, and the marshalled
        /// update reads them on the UI thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowShadowAfterVisible(object state)
        {
            try
            {
                // The pause lets the owner finish becoming visible before the shadow appears.
                // ShowShadowAfterShown waits 200 ms instead for the first show.
                Thread.Sleep(100);
                this.ForceUpdate = true;
                this.HideShadow = false;
                // A form disposed during the pause is skipped. Any exception from Invoke, such as
                // one caused by the handle going away in between, is swallowed by the catch.
                if (!base.IsDisposed)
                {
                    // update touches window handles and must run on the UI thread, so the call is
                    // marshalled with a blocking Invoke.
                    if (base.InvokeRequired)
                    {
                        base.Invoke(new MethodInvoker(this.InvokeUpdateAfterVisible));
                    }
                    else
                    {
                        this.update();
                    }
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParentForm_Activated(object sender, EventArgs args)
        {
            this.update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void frmDropshadow_Activated(object sender, EventArgs args)
        {
            this.update();
        }

        /// <summary>
        /// Works the same way as ShowShadowAfterVisible but pauses 200 ms; only the owner's first
        /// Shown queues it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowShadowAfterShown(object state)
        {
            try
            {
                Thread.Sleep(200);
                this.ForceUpdate = true;
                this.HideShadow = false;
                if (!base.IsDisposed)
                {
                    if (base.InvokeRequired)
                    {
                        base.Invoke(new MethodInvoker(this.InvokeUpdateAfterShown));
                    }
                    else
                    {
                        this.update();
                    }
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParentForm_Deactivate(object sender, EventArgs args)
        {
            this.update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            try
            {
                this.parentForm.Shown -= new EventHandler(this.ParentForm_Shown);
                this.parentForm.Resize -= new EventHandler(this.ParentForm_Resize);
                this.parentForm.Move -= new EventHandler(this.ParentForm_Move);
                this.parentForm.VisibleChanged -= new EventHandler(this.ParentForm_VisibleChanged);
                this.parentForm.Activated -= new EventHandler(this.ParentForm_Activated);
                base.Activated -= new EventHandler(this.frmDropshadow_Activated);
                this.parentForm.Deactivate -= new EventHandler(this.ParentForm_Deactivate);
                this.parentForm = null;
            }
            catch
            {
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParentForm_Resize(object sender, EventArgs args)
        {
            this.update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectBitmap(Bitmap bitmap, int opacity)
        {
            // UpdateLayeredWindow needs a screen DC plus a memory DC holding the bitmap. All of
            // these GDI objects are released in finally.
            IntPtr dc = NativeMethods.GetDC(IntPtr.Zero);
            IntPtr compatibleDc = NativeMethods.CreateCompatibleDC(dc);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr oldBitmap = IntPtr.Zero;
            try
            {
                // GetHbitmap creates a new GDI bitmap, which this method owns and deletes. The
                // background colour passed is transparent black.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBitmap = NativeMethods.SelectObject(compatibleDc, hBitmap);
                Size psize = new Size(bitmap.Width, bitmap.Height);
                Point pprSrc = new Point(0, 0);
                Point topPos = new Point(base.Left, base.Top);
                NativeMethods.BLENDFUNCTION blendfunction = new NativeMethods.BLENDFUNCTION();
                // Source-over blending with AlphaFormat 1 (per-pixel source alpha) and flag 2
                // (alpha blending) makes the window combine each pixel's own alpha with
                // SourceConstantAlpha.
                blendfunction.BlendOp = 0;
                blendfunction.BlendFlags = 0;
                blendfunction.SourceConstantAlpha = (byte) opacity;
                blendfunction.AlphaFormat = 1;
                NativeMethods.UpdateLayeredWindow(base.Handle, dc, ref topPos, ref psize, compatibleDc, ref pprSrc, 0, ref blendfunction, 2);
            }
            finally
            {
                NativeMethods.ReleaseDC(IntPtr.Zero, dc);
                // The previous bitmap is selected back into the memory DC first, because a GDI
                // bitmap still selected into a DC cannot be deleted.
                if (hBitmap != IntPtr.Zero)
                {
                    NativeMethods.SelectObject(compatibleDc, oldBitmap);
                    NativeMethods.DeleteObject(hBitmap);
                }
                NativeMethods.DeleteDC(compatibleDc);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void update()
        {
            try
            {
                if ((this != null) && !base.IsDisposed)
                {
                    if (this.IsReady)
                    {
                        if (this.parentForm != null)
                        {
                            bool forceUpdate = false;
                            // If this window's size minus the offset differs from the owner's
                            // size, the owner was resized and the bitmap must be rebuilt at the
                            // new size.
                            if ((base.Width - this.sizeoffset) != this.parentForm.Width)
                            {
                                forceUpdate = true;
                            }
                            if ((base.Height - this.sizeoffset) != this.parentForm.Height)
                            {
                                forceUpdate = true;
                            }
                            // Foreground state is read from Win32 rather than from the activation
                            // events, so the check is also correct when update runs from Move or
                            // Resize.
                            bool isActive = NativeMethods.GetForegroundWindow() == this.parentForm.Handle;
                            if (isActive != this.parentActive)
                            {
                                this.parentActive = isActive;
                                forceUpdate = true;
                            }
                            // With no size change, no activation change and no pending request,
                            // the old bitmap is kept and only position and visibility are
                            // refreshed.
                            if (forceUpdate || this.ForceUpdate)
                            {
                                base.Size = new Size(this.parentForm.Width + this.sizeoffset, this.parentForm.Height + this.sizeoffset);
                                // The bitmap, base.Size and the outline rectangle all use the
                                // owner's outer size.
                                Bitmap image = new Bitmap(this.parentForm.Width + this.sizeoffset, this.parentForm.Height + this.sizeoffset);
                                // Nine nested rounded outlines form the gradient. Each is inset
                                // one pixel from the last and drawn with a higher alpha, so the
                                // outer edge is nearly clear and the ring eight pixels in is
                                // darkest. Non-Metro alphas run 5, 10, 20, 30, 50, 70, 90, 110,
                                // 130; the Metro values run from 10 to 150.
                                using (Graphics graphics = Graphics.FromImage(image))
                                {
                                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                                    graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                    int radius = 11;
                                    Rectangle rect = new Rectangle(0, 0, this.parentForm.Width + this.sizeoffset, this.parentForm.Height + this.sizeoffset);
                                    using (GraphicsPath path = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 10 : 5, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen, path);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path2 = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen2 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 20 : 10, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen2, path2);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path3 = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen3 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 30 : 20, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen3, path3);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path4 = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen4 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 50 : 30, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen4, path4);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path5 = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen5 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 70 : 50, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen5, path5);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path6 = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen6 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 90 : 70, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen6, path6);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path7 = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen7 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 110 : 90, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen7, path7);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path8 = GraphicUtils.CreateRoundRect(rect, 15, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen8 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 130 : 110, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen8, path8);
                                        }
                                    }
                                    rect.Inflate(-1, -1);
                                    using (GraphicsPath path9 = GraphicUtils.CreateRoundRect(rect, radius, GraphicUtils.Corners.All))
                                    {
                                        using (Pen pen9 = new Pen(Color.FromArgb(calbeBex.Utilities.OSVersion.HasMetroUI ? 150 : 130, 0, 0, 0), 1f))
                                        {
                                            graphics.DrawPath(pen9, path9);
                                        }
                                    }
                                }
                                // Overall opacity is 0 while hidden; otherwise it is 110 when the
                                // owner is in the foreground and 90 when not, or 60 and 40 on
                                // Metro-style systems. This constant scales the alpha of every
                                // ring.
                                this.SelectBitmap(image, this.HideShadow ? 0 : (this.parentActive ? (calbeBex.Utilities.OSVersion.HasMetroUI ? 60 : 110) : (calbeBex.Utilities.OSVersion.HasMetroUI ? 40 : 90)));
                                // SelectBitmap works from its own GDI bitmap made by GetHbitmap,
                                // so the managed bitmap can be released right away.
                                image.Dispose();
                                // Clearing the request here means a pending ForceUpdate is used up
                                // by one redraw.
                                this.ForceUpdate = false;
                            }
                            // Runs on every update, even without a redraw. Passing the owner's
                            // handle as the insert-after window places the shadow directly beneath
                            // the owner in z-order. The position is shifted by half of sizeoffset
                            // so the shadow extends equally on all sides.
                            NativeMethods.SetWindowPos(base.Handle, this.parentForm.Handle, this.parentForm.Left - (this.sizeoffset / 2), this.parentForm.Top - (this.sizeoffset / 2), this.parentForm.ClientSize.Width + this.sizeoffset, this.parentForm.ClientSize.Height + this.sizeoffset, NativeMethods.SetWindowPosFlags.DoNotActivate | NativeMethods.SetWindowPosFlags.IgnoreResize);
                            // Visibility follows the owner on every call, so a hidden owner hides
                            // the shadow even when no redraw happened.
                            if (this.parentForm.Visible)
                            {
                                base.Show();
                            }
                            else
                            {
                                this.Hide();
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParentForm_VisibleChanged(object sender, EventArgs args)
        {
            // Hiding only sets the flag here; the window itself is hidden by the update below. A
            // show that happens before IsReady is left to ParentForm_Shown.
            if (!this.parentForm.Visible)
            {
                this.HideShadow = true;
            }
            else if (this.IsReady)
            {
                try
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(this.ShowShadowAfterVisible));
                }
                catch
                {
                }
            }
            this.update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvokeUpdateAfterShown()
        {
            this.update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvokeUpdateAfterVisible()
        {
            this.update();
        }

        protected override CreateParams CreateParams
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                CreateParams createParams = base.CreateParams;
                // 0x80000 is WS_EX_LAYERED, which UpdateLayeredWindow requires. 0x20 is
                // WS_EX_TRANSPARENT, which together with the layered style lets mouse input pass
                // through the shadow to the windows beneath it.
                createParams.ExStyle |= 0x80000;
                createParams.ExStyle |= 0x20;
                return createParams;
            }
        }
    }
}
