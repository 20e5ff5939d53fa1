/*
 * Draws a flat, rounded, green push button that implements IButtonControl, so a form can use it as
 * its accept or cancel button. Mouse, keyboard, focus and enabled-change handlers write the visual
 * state into m_ButtonState. doStateChange repaints only when that state differs from the last one
 * it recorded. Painting runs in two passes: OnPaintBackground repaints the parent behind the
 * button, draws the rounded shape for the current state and computes contentRect, then OnPaint
 * places the image and text inside that rectangle. Exceptions during focus loss, painting and
 * disposal are swallowed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace herdProtectScan
{
    public class ctlButton : Control, IButtonControl
    {

        private DialogResult m_DialogResult;
        /// <summary>
        /// Set through NotifyDefault as focus arrives or leaves; OnMouseLeave reads it to fall back
        /// to Focused rather than Normal.
        /// </summary>
        private bool m_IsDefault;
        /// <summary>
        /// The input handlers assign this field directly and bypass the ButtonState setter, so
        /// their repaint comes from doStateChange comparing it with currentState.
        /// </summary>
        private CustomButtonState m_ButtonState = CustomButtonState.Normal; // default
        private ContentAlignment m_ImageAlign = ContentAlignment.MiddleCenter; // default
        private ContentAlignment m_TextAlign = ContentAlignment.MiddleCenter; // default
        private int m_TextOffsetY;
        private ImageList m_ImageList; // default
        /// <summary>
        /// -1 means no list image; DrawImage also skips any index outside the list's range.
        /// </summary>
        private int m_ImageIndex = -1; // default
        /// <summary>
        /// Set through setImage; when not null it is drawn in place of the ImageList entry.
        /// </summary>
        private Image m_Image ; // default
        private int m_ImageOffsetY; // default
        /// <summary>
        /// True from a Space key-down until its key-up; while set, hover and mouse-move handlers
        /// leave the Pressed look alone.
        /// </summary>
        private bool keyPressed;
        /// <summary>
        /// Written only by OnPaintBackground and read by DrawImage and DrawText, so the background
        /// pass must run before OnPaint; until the first background paint it is an empty rectangle.
        /// </summary>
        private Rectangle contentRect;
        private bool m_noborder=false;
        /// <summary>
        /// The state doStateChange last acted on; comparing against it keeps repeated events with
        /// no visual change from repainting.
        /// </summary>
        private CustomButtonState currentState;


        #region ctlButton Extra miembros
        public bool UseVisualStyleBackColor { get;set; }

        # endregion

        public ctlButton()
        {
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer does both paint passes in one
            // buffered pass; StandardClick lets the base class raise OnClick from mouse input,
            // which the OnClick override then filters by state.
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.StandardClick
                | ControlStyles.Selectable
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer, true);
            // This is also the color DrawImage passes to DrawImageDisabled when the button is
            // disabled.
            BackColor = System.Drawing.Color.White;
        }

        [Category("Behavior")]
        [Description("The dialog result produced in a modal form by clicking the button.")]
        [DefaultValue(typeof(DialogResult), "None")]
        public DialogResult DialogResult
        {
            get { return m_DialogResult; }
            set
            {
                // Undefined values are ignored silently here, whereas ImageAlign and TextAlign
                // throw for them.
                if (Enum.IsDefined(typeof(DialogResult), value))
                {
                    m_DialogResult = value;
                }
            }
        }

        /// <summary>
        /// Called by the hosting form and by the focus handlers; it repaints even when the flag did
        /// not change.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            if (m_IsDefault != value)
            {
                m_IsDefault = value;
            }
            Invalidate();
        }

        /// <summary>
        /// Raises Click through the base OnClick, skipping this class's Pressed check; CanSelect is
        /// false for a disabled or hidden button, so nothing fires then.
        /// </summary>
        public void PerformClick()
        {
            if (CanSelect)
            {
                base.OnClick(EventArgs.Empty);
            }
        }
        [Browsable(false)]
        public CustomButtonState ButtonState
        {
            get { return m_ButtonState; }
            // Unlike the handlers, this setter repaints at once, and only on a real change.
            set
            {
                if (m_ButtonState != value)
                {
                    m_ButtonState = value;
                    Invalidate();
                }
            }
        }
        protected override System.Drawing.Size DefaultSize
        {
            // The 28-pixel height is within the 30-pixel limit in DrawText, so a default-sized
            // button gets the one-pixel downward text shift.
            get { return new System.Drawing.Size(93, 28); }
        }
        [Browsable(false)]
        public bool IsDefault
        {
            get { return m_IsDefault; }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(ImageList), null)]
        public ImageList ImageList
        {
            get { return m_ImageList; }
            set
            {
                m_ImageList = value;
                Invalidate();
            }
        }

        [DefaultValue(-1)]
        [Category("Appearance")]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design", typeof(UITypeEditor))]
        public int ImageIndex
        {
            get { return m_ImageIndex; }
            set
            {
                m_ImageIndex = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The image takes precedence over ImageList and ImageIndex and is disposed together with
        /// the button.
        /// </summary>
        public void setImage(Image image)
        {
            m_Image = image;
            Invalidate();
        }

        [Category("Appearance")]
        [DefaultValue(typeof(ContentAlignment), "MiddleCenter")]
        public ContentAlignment ImageAlign
        {
            get { return m_ImageAlign; }
            set
            {
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ContentAlignment));
                }
                else if (m_ImageAlign != value)
                {
                    m_ImageAlign = value;
                    Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(ContentAlignment), "MiddleCenter")]
        public ContentAlignment TextAlign
        {
            get { return m_TextAlign; }
            set
            {
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ContentAlignment));
                }
                else if (m_TextAlign != value)
                {
                    m_TextAlign = value;
                    Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [DefaultValue(0)]
        public int TextOffsetY
        {
            get { return m_TextOffsetY; }
            set
            {
                m_TextOffsetY = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(0)]
        public int ImageOffsetY
        {
            get { return m_ImageOffsetY; }
            set
            {
                m_ImageOffsetY = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool NoBorder
        {
            get
            {
                return m_noborder;
            }
            set
            {
                if (m_noborder != value)
                {
                    m_noborder = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The button owns whatever was assigned to ImageList or passed to setImage: both are
        /// disposed here, and any exception from that is swallowed before base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose of images
                try
                {
                    if (m_ImageList != null)
                    {
                        m_ImageList.Dispose();
                        m_ImageList = null;
                    }

                    if (m_Image != null)
                    {
                        m_Image.Dispose();
                        m_Image = null;
                    }
                }
                catch { }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Space sets Pressed and marks a keyboard press; any other key still calls doStateChange,
        /// which repaints only if the state differs from the last recorded one.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space)
            {
                keyPressed = true;
                m_ButtonState = CustomButtonState.Pressed;
            }
            doStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Releasing Space clicks only if the state is still Pressed; releasing it after a mouse
        /// action changed the state produces no click.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space)
            {
                if (ButtonState == CustomButtonState.Pressed)
                {
                    PerformClick();
                }
                keyPressed = false;
                m_ButtonState = CustomButtonState.Focused;
            }
            doStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Hot is skipped while Space is held, so hovering cannot hide the keyboard press.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (!keyPressed)
                m_ButtonState = CustomButtonState.Hot;
            doStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// A default button drops back to Focused so it keeps its default look; otherwise it
        /// returns to Normal.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (!keyPressed)
            {
                if (IsDefault) // "Default"
                    m_ButtonState = CustomButtonState.Focused;
                else
                    m_ButtonState = CustomButtonState.Normal;
            }
            doStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Only the left button focuses and presses; other buttons leave the state as it was.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                Focus();
                m_ButtonState = CustomButtonState.Pressed;
            }
            doStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Resets to Focused for any mouse button; OnClick only calls PerformClick if the state is
        /// still Pressed when it runs.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_ButtonState = CustomButtonState.Focused;
            doStateChange(EventArgs.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Contains excludes the right and bottom edges, so on a 93-wide button x = 93 counts
            // as outside; dragging off with the left button held shows Hot instead of Pressed.
            if (new Rectangle(Point.Empty, Size).Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
            {
                m_ButtonState = CustomButtonState.Pressed;
            }
            else
            {
                // Returns before doStateChange, so moving without a button held during a Space
                // press causes no repaint.
                if (keyPressed) return;
                m_ButtonState = CustomButtonState.Hot;
            }
            doStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Becoming focused marks the button as default, and NotifyDefault's Invalidate repaints it
        /// in the Focused state.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            m_ButtonState = CustomButtonState.Focused;
            NotifyDefault(true);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            try
            {
                base.OnLostFocus(e);
                // Without a containing form the state is left as is; the default flag is cleared
                // only when focus went to the form itself.
                if (FindForm() != null)
                {
                    if (FindForm().Focused)
                        NotifyDefault(false);
                    m_ButtonState = CustomButtonState.Normal;
                }
            }

            catch { }
        }
        /// <summary>
        /// Disabled is also honored in OnPaintBackground through the Enabled check, so the gray
        /// look appears even if a handler later overwrites the state.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Enabled)
            {
                m_ButtonState = CustomButtonState.Normal;
            }
            else
            {
                m_ButtonState = CustomButtonState.Disabled;
            }
            doStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// The Click event is raised only through PerformClick, and only while the button is shown
        /// as Pressed.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (ButtonState == CustomButtonState.Pressed)
            {
                Focus();
                PerformClick();
            }
        }

        /// <summary>
        /// Handled exactly like OnClick, so a double click can raise Click when the state is
        /// Pressed.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if (ButtonState == CustomButtonState.Pressed)
            {
                Focus();
                PerformClick();
            }
        }

        /// <summary>
        /// A mnemonic raises Click directly. This skips the Pressed check, but is handled only
        /// while the button can be selected.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            if (CanSelect && Control.IsMnemonic(charCode, this.Text))
            {
                base.OnClick(EventArgs.Empty);
                return true;
            }
            else
            {
                return base.ProcessMnemonic(charCode);
            }
        }

        /// <summary>
        /// The caption is painted by DrawText, so a new caption needs a repaint.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <summary>
        /// Besides the background, this pass computes contentRect for the image and text pass, so
        /// it runs first on every repaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            try
            {
                // The container saves the graphics state so the parent's painting cannot leave its
                // transform or clip behind.
                GraphicsContainer gc = pevent.Graphics.BeginContainer();
                Rectangle r = this.Bounds;
                // Shifts drawing into parent coordinates: for a button at Left 20, Top 10, the
                // parent's point (20,10) lands on the button's (0,0), so the parent's background
                // and paint render exactly what lies behind it.
                pevent.Graphics.TranslateTransform(-Left, -Top);

                using (PaintEventArgs e = new PaintEventArgs(pevent.Graphics, r))
                {
                    this.InvokePaintBackground(this.Parent, e);
                    this.InvokePaint(Parent, e);
                    pevent.Graphics.ResetTransform();
                    pevent.Graphics.EndContainer(gc);
                }
                // Applied after the container is closed, so the restore above does not undo it.
                pevent.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;


                Rectangle rectangle1 = this.ClientRectangle;
                Rectangle rectangle2 = new Rectangle(rectangle1.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
                // Two pixels narrower and shorter so the 1-pixel outline fits: 93x28 gives a 91x26
                // shape at (0,0).
                Rectangle rectangle3 = new Rectangle(rectangle2.X, rectangle2.Y, rectangle2.Width - 2, rectangle2.Height - 2);


                int radius = 3;

                Color centerColor = Color.FromArgb(108, 166, 16);
                Color fillColor = Color.FromArgb(108, 166, 16);
                Color borderColor = Color.FromArgb(108, 166, 16);

                // Normal and Focused keep the green defaults; in each branch the two gradient
                // colors are equal, so the fill is flat.
                if (m_ButtonState == CustomButtonState.Hot)
                {
                    borderColor = Color.FromArgb(78, 123, 7);
                }
                else if (m_ButtonState == CustomButtonState.Pressed)
                {
                    borderColor = Color.FromArgb(78, 123, 7);
                    centerColor = Color.FromArgb(96, 148, 15);
                    fillColor = Color.FromArgb(96, 148, 15);
                }
                else if (m_ButtonState == CustomButtonState.Disabled || !this.Enabled)
                {
                    borderColor = Color.FromArgb(220, 220, 220);                  
                    centerColor = Color.FromArgb(220, 220, 220);
                    fillColor = Color.FromArgb(220, 220, 220);
                }

                // The path is still built when NoBorder is set, so contentRect is computed the
                // same way with or without a visible shape.
                using (GraphicsPath path = GraphicUtils.CreateRoundRect(rectangle3, radius, GraphicUtils.Corners.All))
                {
                    if (m_noborder == false)
                    {
                        using (LinearGradientBrush brush = new LinearGradientBrush(rectangle3, centerColor, fillColor, LinearGradientMode.Vertical))
                        {
                            pevent.Graphics.FillPath(brush, path);
                        }
                        using (Pen p = new Pen(borderColor, 1))
                        {
                            pevent.Graphics.DrawPath(p, path);
                        }
                    }


                    // find our inner most borders
                    bool ok = false;
                    // Shrinks one pixel per side until all four corners fall inside the rounded
                    // path, or the rectangle collapses below one pixel.
                    while ((!ok) && ((rectangle3.Width >= 1) && (rectangle3.Height >= 1)))
                    {
                        ok = ((path.IsVisible(rectangle3.Left, rectangle3.Top) && path.IsVisible(rectangle3.Right, rectangle3.Top)) && path.IsVisible(rectangle3.Left, rectangle3.Bottom)) && path.IsVisible(rectangle3.Right, rectangle3.Bottom);
                        // Runs after the test, so when the loop ends the rectangle is one pixel
                        // smaller on each side than the first one that fit.
                        rectangle3.Inflate(-1, -1);
                    }

                    // allow content rect to be inflated and paint the area
                    this.contentRect = rectangle3;
                    // Undoes that last shrink, giving back the first rectangle that fit.
                    this.contentRect.Inflate(1, 1);
                    // Moves the rectangle up one pixel without changing its height.
                    this.contentRect.Y = this.contentRect.Y - 1;
                }

            }
            catch { }
        }

        /// <summary>
        /// The image is drawn before the text, so text lands on top; base.OnPaint runs after the
        /// try, so Paint handlers still run if drawing fails.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                DrawImage(e.Graphics);
                DrawText(e.Graphics);
            }
            catch { }

            base.OnPaint(e);
        }

        /// <summary>
        /// The parent's pixels are part of this button's background, so a change in the parent must
        /// repaint it.
        /// </summary>
        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            Invalidate();
        }

        protected override void OnParentBackgroundImageChanged(EventArgs e)
        {
            base.OnParentBackgroundImageChanged(e);
            Invalidate();
        }

        /// <summary>
        /// Chooses setImage's image first, else the ImageList entry, and returns silently when
        /// there is none or the index is out of range.
        /// </summary>
        private void DrawImage(System.Drawing.Graphics e)
        {
            try
            {
                Image image = null;
                if (m_Image != null)
                {
                    image = m_Image;
                }
                else if (ImageList == null || ImageIndex == -1)
                {
                    return;
                }
                else if (ImageIndex < 0 || ImageIndex >= ImageList.Images.Count)
                {
                    return;
                }
                else
                {
                    image = ImageList.Images[ImageIndex];
                }

                if (image == null)
                {
                    return;
                }
                else
                {
                    Point p = Point.Empty;
                    switch (ImageAlign)
                    {
                        // Left and right columns align to contentRect, the center column to the
                        // full control width; TopLeft alone adds a 4-pixel indent.
                        case ContentAlignment.TopLeft:
                            {
                                p.X = this.contentRect.Left + 4;
                                p.Y = this.contentRect.Top;
                            }
                            break;

                        case ContentAlignment.TopCenter:
                            {
                                p.X = ((this.Width - image.Width) / 2);
                                p.Y = this.contentRect.Top;
                            }
                            break;

                        case ContentAlignment.TopRight:
                            {
                                p.X = this.contentRect.Right - image.Width;
                                p.Y = this.contentRect.Top;
                            }
                            break;

                        case ContentAlignment.MiddleLeft:
                            {
                                p.X = this.contentRect.Left;
                                p.Y = ((this.Height - image.Height) / 2);
                            }
                            break;

                        case ContentAlignment.MiddleCenter:
                            {
                                // Integer halves of the whole control: a 16x16 image on a 93x28
                                // button lands at (38,6).
                                p.X = ((this.Width - image.Width) / 2);
                                p.Y = ((this.Height - image.Height) / 2);
                            }
                            break;

                        case ContentAlignment.MiddleRight:
                            {
                                // MiddleRight is pulled one pixel left and one pixel up compared
                                // with the other right and middle placements.
                                p.X = this.contentRect.Right - image.Width - 1;
                                p.Y = ((this.Height - image.Height) / 2) - 1;
                            }
                            break;

                        case ContentAlignment.BottomLeft:
                            {
                                p.X = this.contentRect.Left;
                                p.Y = this.contentRect.Bottom - image.Height;
                            }
                            break;

                        case ContentAlignment.BottomCenter:
                            {
                                p.X = ((this.Width - image.Width) / 2);
                                p.Y = this.contentRect.Bottom - image.Height;
                            }
                            break;

                        case ContentAlignment.BottomRight:
                            {
                                p.X = this.contentRect.Right - image.Width;
                                p.Y = this.contentRect.Bottom - image.Height;
                            }
                            break;
                    }

                    if (this.m_ImageOffsetY != 0)
                    {
                        p.Y += this.m_ImageOffsetY;
                    }

                    if (this.Enabled)
                    {
                        e.DrawImage(image, p.X, p.Y, image.Width, image.Height);
                    }
                    else
                    {
                        // Disabled images are drawn grayed against BackColor instead of with their
                        // own colors.
                        ControlPaint.DrawImageDisabled(e, image, p.X, p.Y, this.BackColor);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Lays the caption into contentRect with alignment, mnemonic display and color chosen from
        /// TextAlign, keyboard cues, NoBorder and the state.
        /// </summary>
        private void DrawText(System.Drawing.Graphics e)
        {
            try
            {
                e.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                e.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                RectangleF mainTextRectangleF = this.contentRect;

                if (m_TextOffsetY != 0)
                {
                    // Offsets add up: on a 28-high button with Font_IsSegoeUI false and
                    // TextOffsetY 0, the text rectangle moves down 2 pixels.
                    mainTextRectangleF.Y += m_TextOffsetY;
                }

                if (this.Height <= 30)
                {
                    mainTextRectangleF.Y = mainTextRectangleF.Y + 1;
                }

                if (Program.oResourceManager.Font_IsSegoeUI == false)
                {
                    mainTextRectangleF.Y = mainTextRectangleF.Y + 1;
                }

                // NoWrap keeps the caption on one line and NoClip lets it run past contentRect
                // instead of being cut off.
                using (StringFormat stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap | System.Drawing.StringFormatFlags.NoClip))
                {
                    if (this.ShowKeyboardCues)
                    {
                        // Show underlines the mnemonic letter; Hide removes the ampersand without
                        // an underline.
                        stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                    }
                    else
                    {
                        stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                    }

                    // The row of TextAlign sets LineAlignment and the column sets Alignment, Near,
                    // Center or Far.
                    switch (this.TextAlign)
                    {
                        case ContentAlignment.TopLeft:
                            {
                                stringFormat.Alignment = StringAlignment.Near;
                                stringFormat.LineAlignment = StringAlignment.Near;
                            }
                            break;

                        case ContentAlignment.TopCenter:
                            {
                                stringFormat.Alignment = StringAlignment.Center;
                                stringFormat.LineAlignment = StringAlignment.Near;
                            }
                            break;

                        case ContentAlignment.TopRight:
                            {
                                stringFormat.Alignment = StringAlignment.Far;
                                stringFormat.LineAlignment = StringAlignment.Near;
                            }
                            break;

                        case ContentAlignment.MiddleLeft:
                            {
                                stringFormat.Alignment = StringAlignment.Near;
                                stringFormat.LineAlignment = StringAlignment.Center;
                            }
                            break;

                        case ContentAlignment.MiddleCenter:
                            {
                                stringFormat.Alignment = StringAlignment.Center;
                                stringFormat.LineAlignment = StringAlignment.Center;
                            }
                            break;

                        case ContentAlignment.MiddleRight:
                            {
                                stringFormat.Alignment = StringAlignment.Far;
                                stringFormat.LineAlignment = StringAlignment.Center;
                            }
                            break;

                        case ContentAlignment.BottomLeft:
                            {
                                stringFormat.Alignment = StringAlignment.Near;
                                stringFormat.LineAlignment = StringAlignment.Far;
                            }
                            break;

                        case ContentAlignment.BottomCenter:
                            {
                                stringFormat.Alignment = StringAlignment.Center;
                                stringFormat.LineAlignment = StringAlignment.Far;
                            }
                            break;

                        case ContentAlignment.BottomRight:
                            {
                                stringFormat.Alignment = StringAlignment.Far;
                                stringFormat.LineAlignment = StringAlignment.Far;
                            }
                            break;
                    }

                    Color foreColor;
                    if (this.Enabled)
                    {
                        // On the green fill, text is white, dimmed to 250 when pressed.
                        if (m_noborder == false)
                        {
                            if (m_ButtonState == CustomButtonState.Pressed)
                            {
                                foreColor = Color.FromArgb(250, 250, 250);
                                
                            }
                            else
                            {
                                foreColor = Color.FromArgb(255,255,255);
                            }

                            using (SolidBrush foreBrush = new SolidBrush(foreColor))
                            {
                                e.DrawString(Text, Font, foreBrush, mainTextRectangleF, stringFormat);
                            }
                        }
                        else
                        {
                            // Without a fill, text is gray at 160 and lightens to 200 on hover and
                            // 252 when pressed.
                            foreColor = Color.FromArgb(160, 160, 160);

                            if (this.m_ButtonState == CustomButtonState.Hot)
                            {
                                foreColor = Color.FromArgb(200, 200, 200);
                            }
                            else if (this.m_ButtonState == CustomButtonState.Pressed)
                            {
                                foreColor = Color.FromArgb(252, 252, 252);
                            }

                            using (SolidBrush foreBrush = new SolidBrush(foreColor))
                            {
                                e.DrawString(Text, Font, foreBrush, mainTextRectangleF, stringFormat);
                            }
                        }
                    }
                    else
                    {
                        // Disabled text is white on the light gray fill drawn by
                        // OnPaintBackground.
                        foreColor = Color.FromArgb(255, 255, 255);
                        using (SolidBrush foreBrush = new SolidBrush(foreColor))
                        {
                            e.DrawString(Text, Font, foreBrush, mainTextRectangleF, stringFormat);
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Shared by the input handlers: repaints only when the state differs from currentState,
        /// then records the new state.
        /// </summary>
        private void doStateChange(EventArgs e)
        {
            if (ButtonState == currentState)
            {
                return;
            }
            currentState = ButtonState;
            Invalidate();
        }
    }
}
