using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace herdProtectScan
{
	/// <summary>
	/// Image control that fakes transparency by painting the visible siblings that overlap it, then
	/// stretching its image over the whole client area.
	/// </summary>
	public class ctlTransparentImage : UserControl
    {
		private Image _Image;
		public Image Image
		{
			get { return _Image; }
			set 
			{ 
				_Image = value; 
				// Repaint at once so the new image shows without waiting for another paint
				// request.
				this.Invalidate(); 
			}
		}

		private PictureBoxSizeMode _SizeMode;
		public PictureBoxSizeMode SizeMode
		{
			get { return _SizeMode; }
			set 
			{ 
				_SizeMode = value; 
				this.Invalidate(); 
			}
		}

		public ctlTransparentImage()
		{
			  // Only the initial value; OnPaintBackground always stretches the image to the client
			  // area, whatever this is set to.
			  _SizeMode = PictureBoxSizeMode.StretchImage;
              // With UserPaint and AllPaintingInWmPaint, background and foreground are both drawn
              // in WM_PAINT, so the sibling copy and the image land in one double-buffered pass.
              this.SetStyle(
                                ControlStyles.UserPaint |
                                ControlStyles.AllPaintingInWmPaint |
                                ControlStyles.OptimizedDoubleBuffer,
                                true);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
            base.OnPaintBackground(e);

            Graphics gfx = e.Graphics;
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.CompositingQuality = CompositingQuality.GammaCorrected;

            // Without a parent there are no siblings to copy, so only the image is drawn.
            if (this.Parent != null)
            {
                // Make the background of the control transparent
                this.BackColor = Color.Transparent;

                Graphics g = e.Graphics;
            
                // Step through each sibling control behind this one, from the bottom
                // of the Z-order up to the control directly behind this one.
                for (int idx = this.Parent.Controls.GetChildIndex(this)
                           , controlCount = this.Parent.Controls.Count - 1; controlCount > idx; controlCount--)
                {
                    // Get a reference to the current sibling control
                    Control c = this.Parent.Controls[controlCount];

                    // Is the sibling control positioned such that it intersects with this control
                    // and is the sibling control visible?
                    if (c.Bounds.IntersectsWith(this.Bounds) && c.Visible)
                    {
                        // Get a new Bitmap object that is the same size as the sibling control
                        Bitmap bmp = new Bitmap(c.Width, c.Height, g);

                        // Copy the control's image, borders and etc. to the Bitmap object
                        c.DrawToBitmap(bmp, c.ClientRectangle);

                        // Translate the graphics object (used to draw this control) to coordinates
                        // relative to the sibling control's coordinates
                        g.TranslateTransform(c.Left - this.Left, c.Top - this.Top);

                        // Draw the image of the sibling control to this control
                        g.DrawImageUnscaled(bmp, Point.Empty);

                        // Put the graphics object back to where it was before we translated it
                        g.TranslateTransform(this.Left - c.Left, this.Top - c.Top);

                        // Clean up
                        bmp.Dispose();
                    };
                };
            }

            // Draw the image on top of the stuff drawn above
            if (_Image != null)
            {
                // Source is the whole image in pixels and the target is the client rectangle, so a
                // 50x20 image on a 100x40 control is drawn at twice its size.
                gfx.DrawImage(_Image, this.ClientRectangle, 0, 0, _Image.Width, _Image.Height, GraphicsUnit.Pixel);
            }
		}

		/// <summary>
		/// Everything is drawn in OnPaintBackground; this override adds nothing.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            base.OnPaint(e);
		}

		protected override void OnMove(EventArgs e)
		{
            // The parent area under the old or new bounds must repaint, or the siblings copied as
            // background go stale.
            base.OnMove(e);

            if (this.Parent != null)
                this.Parent.Invalidate(this.Bounds, true);

            this.Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
            base.OnResize(e);

            if (this.Parent != null)
                this.Parent.Invalidate(this.Bounds, true);

            this.Invalidate();
		}
	}
}
