/*
 * Draws tooltips itself: a flat light fill, a gray border and dark text in the application's
 * default font. Because OwnerDraw is on, the Popup handler sets the bubble size first, and the
 * Draw handler then paints inside those bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using calbeBex;

namespace herdProtectScan
{
    public class ctlToolTip : System.Windows.Forms.ToolTip
    {
        public ctlToolTip()
        {
            BackColor = System.Drawing.Color.White;
            ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            
            // Without OwnerDraw the Draw event is not raised and the default rendering is used.
            OwnerDraw = true;
            this.Popup += new PopupEventHandler(this.OnPopup);
            this.Draw += new DrawToolTipEventHandler(this.OnDraw);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Popup -= new PopupEventHandler(this.OnPopup);
                this.Draw -= new DrawToolTipEventHandler(this.OnDraw);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes the bubble as the measured text plus padding that grows with the text height.
        /// Heights over 180 add 34, over 100 add 30, over 60 add 26, under 16 add 14, and anything
        /// else adds 18. For example, text measured at 200x45 with Segoe UI becomes 215x63.
        /// </summary>
        private void OnPopup(object sender, PopupEventArgs e)
        {
            Size sizeText = TextRenderer.MeasureText(this.GetToolTip(e.AssociatedControl), Program.oResourceManager.Font_Default);
            
            int iAdjustHeight = 18;
            if (sizeText.Height > 180) { iAdjustHeight = 34; }
            else if (sizeText.Height > 100){ iAdjustHeight = 30; }
            else if (sizeText.Height > 60) { iAdjustHeight = 26; }
            else if (sizeText.Height < 16) { iAdjustHeight = 14; }

            int iAdjustWidth = 15;
            // Wider padding applies only for fonts other than Segoe UI and for text wider than 120
            // pixels.
            if (!Program.oResourceManager.Font_IsSegoeUI && sizeText.Width > 120) { iAdjustWidth = 30; }

            e.ToolTipSize = new Size(sizeText.Width + iAdjustWidth, sizeText.Height + iAdjustHeight);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            try
            {
                using (Graphics g = e.Graphics)
                {
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                    // Both gradient colours are identical, so the fill is a flat colour.
                    using (LinearGradientBrush brushBg = new LinearGradientBrush(e.Bounds, 
                        Color.FromArgb(250, 250, 250), Color.FromArgb(250, 250, 250), LinearGradientMode.Vertical))
                    {
                        g.FillRectangle(brushBg, e.Bounds);
                    }

                    using (Pen penBorder = new Pen(Color.FromArgb(160, 160, 160), 2))
                    {
                        g.DrawRectangle(penBorder, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
                    }

                    using (SolidBrush brushText = new SolidBrush(Color.FromArgb(60, 60, 60)))
                    using (Font font = Program.oResourceManager.Font_Default)
                    {
                        // The 8,6 offset places the text inside the padding that OnPopup added.
                        g.DrawString(e.ToolTipText, font, brushText, new PointF(e.Bounds.X + 8, e.Bounds.Y + 6));
                    }
                }
            }
            catch { }
        }
    }
}
