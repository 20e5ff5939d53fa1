using System.Windows.Forms;

namespace herdProtectScan
{
    /// <summary>
    /// Panel that turns on double buffering to reduce flicker when it repaints.
    /// </summary>
    public class ctlDblBufferPanel : Panel
    {
        public ctlDblBufferPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
