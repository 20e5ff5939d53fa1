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

        private FileObject oFileObject;
        private System.Text.StringBuilder sbHTML;
        private WebBrowser webBrowser1;

        /// <summary>
        /// Shows the details page that LoadFileDetails built in sbHTML.
        /// </summary>
        private void showHTML()
        {
            SetDocumentText(webBrowser1, sbHTML.ToString());
        }

        /// <summary>
        /// Resolves what an inspected .NET assembly references, for reflection only.
        /// </summary>
        private System.Reflection.Assembly resolveAssembly(object sender, System.ResolveEventArgs args)
        {
            return (System.Reflection.Assembly)ReflectionOnlyLoad(GetResolveName(args));
        }


        #endregion
    }
}
