/*
 * Draws a scan progress strip: a thin horizontal bar filled by Value as a percentage of the
 * control's width, plus five circles marking scan stages that turn dark once currentStageBulkScan
 * reaches each stage. The Value, MaxValue and currentStageBulkScan setters store the new value and
 * then request a repaint, marshalling Invalidate onto the control's thread with Invoke when called
 * from another thread. OnPaint then hands off to drawBackground, which reads those fields.
 * Exceptions in the repaint requests and in drawing are swallowed, so a bad value or a disposed
 * control yields no error and just a skipped or partial paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace herdProtectScan
{
    public class ctlProgress : Control
    {
        private int m_MaxValue;
        private int m_Value;
        private calbeBex.ScanManager.stageBulkScan m_currentStageBulkScan;
        private System.ComponentModel.Container components = null;

        public ctlProgress()
        {

            //This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Creates the control at construction, so InvokeRequired in the setters has a handle
            // to compare threads against before the control is shown.
            CreateControl();

            // Painting goes to an off-screen buffer first, so the bar and circles appear in one
            // step without flicker.
            SetStyle(ControlStyles.DoubleBuffer, true);

            // With Opaque set, no background is erased before OnPaint, so only the pixels
            // drawBackground fills change on each paint.
            SetStyle(ControlStyles.Opaque, true);
        }

        #region Properties

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // ORs one extra extended window style bit into the inherited flags, keeping all
                // others.
                cp.ExStyle = cp.ExStyle | 0x20;
                return cp;
            }
        }

        #endregion


        #region Cleanup
        /// <summary>
        /// Only the designer container is released here; the brushes in drawBackground are disposed
        /// by their own using blocks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
        }
        #endregion

        #region Properties

        public int MaxValue
        {
            get { return m_MaxValue; }
            // Stored and repainted but not read by drawBackground, which always treats Value as a
            // percentage of 100.
            set
            {
                m_MaxValue = value;
                try
                {
                    if (!IsDisposed)
                    {
                        if (InvokeRequired)
                        {
                            MethodInvoker m = delegate { Invalidate(); };
                            // Invoke blocks the calling thread until the UI thread has queued the
                            // repaint, so a worker updating progress waits briefly on the UI
                            // thread.
                            Invoke(m);
                        }
                        else
                        {
                            Invalidate();
                        }
                    }
                }
                catch
                {
                }
            }
        }


        public int Value
        {
            get { return m_Value; }
            set
            {
                // Unlike the other setters, an unchanged Value skips the repaint, so frequent
                // identical updates cost nothing.
                if (m_Value != value)
                {
                    m_Value = value;
                    try
                    {
                        if (!IsDisposed)
                        {
                            if (InvokeRequired)
                            {
                                MethodInvoker m = delegate { Invalidate(); };
                                Invoke(m);
                            }
                            else
                            {
                                Invalidate();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        internal calbeBex.ScanManager.stageBulkScan currentStageBulkScan
        {
            get { return this.m_currentStageBulkScan; }
            // The stage is compared by its numeric enum value in drawBackground, so the drawing
            // depends on the enum's members keeping their order from pre to post.
            set
            {
                m_currentStageBulkScan = value;
                try
                {
                    if (!IsDisposed)
                    {
                        if (InvokeRequired)
                        {
                            MethodInvoker m = delegate { Invalidate(); };
                            Invoke(m);
                        }
                        else
                        {
                            Invalidate();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        #endregion
        #region Drawing
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // drawBackground runs after the base handler, so its fills land on top of anything the
            // Paint event drew.
            base.OnPaint(e);
            this.drawBackground(e);
        }

        protected void drawBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
            try
            {
                Rectangle r = this.ClientRectangle;
                // Value is scaled from 0 to 100 onto the client width: at width 200 and Value 50
                // the fill is 100 px; Value 150 gives 300, clamped to 200 below.
                int width = Convert.ToInt32(((double)r.Width / 100) * this.Value);
                if (width > r.Width) width = r.Width;

                //draw bar
                Rectangle noRect = new Rectangle(0, 16, r.Width, 5);
                // The light track always spans the full width, at y 16 with height 5, so its
                // middle at 18.5 lines up with the centre of the 19 px circles drawn at y 9.
                using (SolidBrush noB = new SolidBrush(Color.FromArgb(220, 220, 220)))
                {
                    pevent.Graphics.FillRectangle(noB, noRect);
                }

                // A zero or negative Value gives a width of zero or less, so the dark fill is
                // skipped and only the track shows.
                if (width > 0)
                {
                    Rectangle yesRect = new Rectangle(0, 16, width, 5);
                    using (SolidBrush yesB = new SolidBrush(Color.FromArgb(102, 102, 102)))
                    {
                        pevent.Graphics.FillRectangle(yesB, yesRect);
                    }
                }


                pevent.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                //draw rundlles
                Rectangle circleRect1 = new Rectangle(3, 9, 19, 19); //prep for scan
                // Circles 2 to 4 sit at fixed fractions from the right edge and circle 5 sits 30
                // px from it; at width 200 their x values are 90, 120, 148 and 170, with circle 1
                // fixed at 3.
                Rectangle circleRect2 = new Rectangle(r.Width - (int)(r.Width * 0.55f), 9, 19, 19);
                Rectangle circleRect3 = new Rectangle(r.Width - (int)(r.Width * 0.35f) - 10, 9, 19, 19);
                Rectangle circleRect4 = new Rectangle(r.Width - (int)(r.Width * 0.25f) - 2, 9, 19, 19);
                Rectangle circleRect5 = new Rectangle(r.Width - 30, 9, 19, 19); // complete

                using (SolidBrush noB = new SolidBrush(Color.FromArgb(220, 220, 220)))
                {
                    // Circle 1 gets the light fill only while the stage equals pre, while the
                    // other circles get it until their own stage is reached.
                    if (currentStageBulkScan == calbeBex.ScanManager.stageBulkScan.pre)
                    {
                        pevent.Graphics.FillEllipse(noB, circleRect1);
                    }

                    if ((int)currentStageBulkScan < (int)calbeBex.ScanManager.stageBulkScan.scanASEPs)
                    {
                        pevent.Graphics.FillEllipse(noB, circleRect2);
                    }

                    if ((int)currentStageBulkScan < (int)calbeBex.ScanManager.stageBulkScan.connectToCloud)
                    {
                        pevent.Graphics.FillEllipse(noB, circleRect3);
                    }

                    if ((int)currentStageBulkScan < (int)calbeBex.ScanManager.stageBulkScan.analysis)
                    {
                        pevent.Graphics.FillEllipse(noB, circleRect4);
                    }

                    if ((int)currentStageBulkScan < (int)calbeBex.ScanManager.stageBulkScan.post)
                    {
                        pevent.Graphics.FillEllipse(noB, circleRect5);
                    }
                }



                using (SolidBrush yesB = new SolidBrush(Color.FromArgb(102, 102, 102)))
                {
                    // A circle gets the dark fill once the stage reaches it; circle 1 turns dark
                    // from scanProcesses onward, so once under way it shows as completed.
                    if ((int)this.currentStageBulkScan >= (int)calbeBex.ScanManager.stageBulkScan.scanProcesses)
                    {
                        pevent.Graphics.FillEllipse(yesB, circleRect1);
                    }

                    if ((int)this.currentStageBulkScan >= (int)calbeBex.ScanManager.stageBulkScan.scanASEPs)
                    {
                        pevent.Graphics.FillEllipse(yesB, circleRect2);
                    }

                    if ((int)this.currentStageBulkScan >= (int)calbeBex.ScanManager.stageBulkScan.connectToCloud)
                    {
                        pevent.Graphics.FillEllipse(yesB, circleRect3);
                    }

                    if ((int)this.currentStageBulkScan >= (int)calbeBex.ScanManager.stageBulkScan.analysis)
                    {
                        pevent.Graphics.FillEllipse(yesB, circleRect4);
                    }

                    if ((int)this.currentStageBulkScan >= (int)calbeBex.ScanManager.stageBulkScan.post)
                    {
                        pevent.Graphics.FillEllipse(yesB, circleRect5);
                    }
                }

                using (SolidBrush white = new SolidBrush(Color.FromArgb(255, 255, 255)))
                {
                    // Each circle is shrunk by 1 px on every side and filled white, leaving just a
                    // 1 px ring in the light or dark colour drawn before; the white must come last
                    // or it would cover nothing.
                    circleRect1.Inflate(-1, -1);
                    pevent.Graphics.FillEllipse(white, circleRect1);
                    circleRect2.Inflate(-1, -1);
                    pevent.Graphics.FillEllipse(white, circleRect2);
                    circleRect3.Inflate(-1, -1);
                    pevent.Graphics.FillEllipse(white, circleRect3);
                    circleRect4.Inflate(-1, -1);
                    pevent.Graphics.FillEllipse(white, circleRect4);
                    circleRect5.Inflate(-1, -1);
                    pevent.Graphics.FillEllipse(white, circleRect5);

                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
