using System.Windows.Forms;
using herdProtectLib;
using calbeBex;
using calbeBex.Utilities;
using Secretary;



namespace herdProtectScan
{
    internal partial class frmFileDetails : frmBase 
    {
        #region Private Methods...


        /// <summary>
        /// Delegate type so a parameterless completion handler can be passed to Control.Invoke.
        /// </summary>
        private delegate void DelegateLoadComplete();


        #endregion
    }
}
