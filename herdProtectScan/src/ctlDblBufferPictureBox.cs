/*
 * A PictureBox that switches on double buffering when it is built, so it paints through an
 * off-screen buffer, and it disposes its own component container along with the base control.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace herdProtectScan
{
    public class ctlDblBufferPictureBox : PictureBox
    {
        private IContainer components;

        public ctlDblBufferPictureBox()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
