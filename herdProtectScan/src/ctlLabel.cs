/*
 * A text-drawing control that paints its Text with DrawString, optionally over an offset shadow
 * copy, and resets its width to the measured text on every draw. It draws in OnPaint on the
 * framework's Graphics. It also draws at once whenever text, font or size changes, on a Graphics
 * it creates and disposes itself. Property setters refresh the control only when the value
 * actually changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    public class ctlLabel : Control
    {
        /// <summary>
        /// Shadow settings read by ctlLabelDrawText. By default the shadow is drawn in white, one
        /// pixel right and one pixel down from the text origin.
        /// </summary>
        private Boolean _Shadow = false;
        private int _ShadowOffsetX = 1;
        private int _ShadowOffsetY = 1;
        private Color _ShadowColor = Color.White;
        private Boolean _Wrap = false;
        /// <summary>
        /// The container is disposed with the control when Dispose is called with disposing true.
        /// </summary>
        private System.ComponentModel.Container components = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ctlLabel()
        {
            components = new System.ComponentModel.Container();
            // Creates the window handle during construction, before initializeControl sizes the
            // control to its text.
            CreateControl();
            initializeControl();
            // Opaque stops the framework from painting a background, so only what ctlLabelDrawText
            // draws reaches the control's surface.
            SetStyle(ControlStyles.Opaque, true);
        }

        public Boolean Shadow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Shadow;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The equality check avoids a needless repaint; Refresh invalidates the control
                // and repaints it at once.
                if (_Shadow != value)
                {
                    _Shadow = value;
                    Refresh();
                }
            }
        }

        public int ShadowOffsetX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ShadowOffsetX;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_ShadowOffsetX != value)
                {
                    _ShadowOffsetX = value;
                    Refresh();
                }
            }
        }

        public int ShadowOffsetY
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ShadowOffsetY;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_ShadowOffsetY != value)
                {
                    _ShadowOffsetY = value;
                    Refresh();
                }
            }
        }

        public Color ShadowColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ShadowColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_ShadowColor != value)
                {
                    _ShadowColor = value;
                    Refresh();
                }
            }
        }

        public Boolean Wrap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Wrap;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_Wrap != value)
                {
                    _Wrap = value;
                    Refresh();
                }
            }
        }

        protected override CreateParams CreateParams
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT
                return cp;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initializeControl()
        {
            // The width follows the text's measured width, and the height is left unchanged.
            Size sz = TextRenderer.MeasureText(this.Text, this.Font);
            this.Width = sz.Width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Draws immediately on a Graphics created from the handle instead of waiting for the
            // next paint.
            ctlLabelDrawText(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ctlLabelDrawText(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // ctlLabelDrawText sets Width, which can raise SizeChanged and re-enter here once. The
            // second pass measures the same width, so no further SizeChanged follows.
            ctlLabelDrawText(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ctlLabelDrawText(e.Graphics);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ctlLabelDrawText(Graphics gObj)
        {
            try
            {
                // Records whether the Graphics was created here, so that only that one is disposed
                // at the end.
                Boolean ownsGraphics = (gObj == null);
                if (gObj == null)
                    gObj = this.CreateGraphics();
                gObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                gObj.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                Size sz = TextRenderer.MeasureText(this.Text, this.Font);
                // Resizing on every draw keeps the width equal to the measured text, for example
                // after Text or Font grows.
                this.Width = sz.Width;

                // The shadow is drawn first, so the foreground text at (0,0) is painted over it.
                if (_Shadow)
                    gObj.DrawString(this.Text, this.Font, new SolidBrush(_ShadowColor), (float)this.ShadowOffsetX, (float)this.ShadowOffsetY);

                gObj.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), 0, 0);

                // The Graphics supplied by PaintEventArgs in OnPaint is left to the framework.
                if (ownsGraphics)
                    gObj.Dispose();
            }
            catch
            {
            }
        }
    }
}
