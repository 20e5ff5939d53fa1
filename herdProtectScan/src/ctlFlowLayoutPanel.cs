using System.Windows.Forms;

namespace herdProtectScan.BaseControls
{
    /// <summary>
    /// Flow layout panel that turns on double buffering to reduce flicker when its rows repaint.
    /// </summary>
    public class ctlFlowLayoutPanel : FlowLayoutPanel
    {
        public ctlFlowLayoutPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
