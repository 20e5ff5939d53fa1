/*
 * Starts the scanner's Windows Forms app. It installs crash logging, stops on systems older than
 * Windows XP, and allows one running copy unless a particular argument is passed. It relaunches
 * itself elevated where UAC applies and the process is not an administrator, enables debug
 * privileges, then initializes the shared Manager in scan-only mode and runs the main form. Each
 * step sits in its own try block, so a failed check is logged through Manager.logError and startup
 * goes on, except where a step returns or exits on purpose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using calbeBex;
using calbeBex.Utilities;
using System.Xml.XPath;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using calbeBex.Utilities.AntiMalwareProductUtils;

namespace herdProtectScan
{
    static class Program
    {
        internal static ResourceManager oResourceManager = null;
        internal static frmMain ofrmMain = null;
        internal static IntPtr frmMainWindowHandle;
        internal static List<AntiMalwareProduct> AntiMalwareProducts = new List<AntiMalwareProduct>();
        internal static bool QuarantineMode = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] e)
        {
            // The handlers go in before any form or check so that exceptions from everything below
            // reach logging. CatchException routes UI-thread exceptions to
            // Application_ThreadException instead of the default error dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);           

            try
            {

                if (OSVersion.IsBelow(WindowsVersion.WindowsXP))
                {
                    System.Windows.Forms.MessageBox.Show(SecureString.decrypt("AwQDCwwZGAsHAwkVGQwQBBoNCBI="), SecureString.decrypt("EwUNIxYIExYbBxEYEQ=="), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error,   MessageBoxDefaultButton.Button1);
                    return;
                }
              
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("BAsECwYABAcIDgABEBISEw=="), SecureString.decrypt("AwQLDg8cHBYXAQ4MAxITERg="), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgCAgQOHAMHEhcPER4="), exc);
            }            

            try
            {
                
                // Counts every process with this executable's process name, including this one, so
                // more than one means another copy is running.
                if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                {
                        // A matching command-line argument, compared case-insensitively, lets the
                        // second copy continue.
                        if (!arrayContainsString(SecureString.decrypt("HBUSCw0dBxEQAQ==") ,e))
                        {
                            System.Windows.Forms.MessageBox.Show(SecureString.decrypt("CQ84Lh4SLToKCg8BflQAGi49Hho7Dw4JLTQ8Ehs9OA8TOiYhOwQv"), SecureString.decrypt("EwUNIxYIExYbBxEYEQ=="), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error,   MessageBoxDefaultButton.Button1);
                            Application.Exit();
                            return;
                        }
                }
                
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("CAUCAAM0NSoRMTwNExQ="), SecureString.decrypt("CAUEBQQtMx8AAA=="), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgPBhQAFC4xHxsKEToE"), exc);
            }
            
            try
            {
                    // On UAC systems a non-administrator process relaunches itself elevated.
                    // _RunAsAdmin then calls ForceExit, so nothing below runs in the unelevated
                    // copy.
                    if (OSVersion.HasUac) //is vista
                    {
                        if (!SystemUtils.isRunAsAdmin())
                        {
                            _RunAsAdmin(true, e);
                        }

                    }
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("CBEWHQQFHBgMFSAoMhU="), SecureString.decrypt("CBEWHQQFHBgMFSAvOCUFGA=="), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgPAxgOESovJisGDg=="), exc);
            }

            try
            {
                // The debug privilege is required to go on. If enabling it fails, the error is
                // logged, a message is shown, and Main returns without building the UI.
                Process.EnterDebugMode();
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("HhEEGRYREBgOGj8CDBk="), SecureString.decrypt("AQsGHRofHBoNBTsqJQIU"), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgIHx4fCDUtNQ0fDQs="), exc);
                System.Windows.Forms.MessageBox.Show(SecureString.decrypt("ARUYOQQmFyAZGwYYASM="), SecureString.decrypt("EwUNIxYIExYbBxEYEQ=="), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error,   MessageBoxDefaultButton.Button1);
                return;
            }            

            oResourceManager = new ResourceManager();

            try
            {
                // ScanOnlyMode is set before initialize, and the key passed in is the MD5 hash
                // string of Manager.UUID. A failure here is logged and the form still opens.
                Manager.ScanOnlyMode = true;
                Manager.initialize(StringUtils.createMD5Hash(Manager.UUID));
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("HhEEGQwaHgEYBQIUGjU="), SecureString.decrypt("AQsGERcEMSkUIBweAwYZBQ=="), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgIHhYVFjAzJQ0BAgMDB0ULDxEnMSAUHA=="), exc);
            }
            
            try
            {

                // The form is kept in ofrmMain for other code. Run blocks until the form closes,
                // and any exception escaping it is swallowed.
                ofrmMain = new herdProtectScan.frmMain();
                Application.Run(ofrmMain);
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void _RunAsAdmin(bool isVista, string[] value)
        {
            try
            {
                ProcessStartInfo proc = new ProcessStartInfo();
                proc.UseShellExecute = true;
                proc.WorkingDirectory = Environment.CurrentDirectory;
                proc.FileName = Application.ExecutablePath;
                if (isVista)
                {
                    proc.Verb = SecureString.decrypt("GREMGEEOGT8eHhghBxkB");
                }
                proc.Arguments = SecureString.decrypt("ARUYXiUGC0QMDh4VESBKRVQENw==");
                try
                {
                    Process.Start(proc);
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(SecureString.decrypt("AQc8PDonCCMrORY8HRIgCVQZBRMVIyAAOjJB"), SecureString.decrypt("EwUNIxYIExYbBxEYEQ=="), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error,   MessageBoxDefaultButton.Button1);
                }
                ForceExit();                
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("CAs7EQYhNRocFScvKzU="), SecureString.decrypt("CAs7EQYhNRocFScwKD4bHRYV"), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgPDzc0OTwDLg0BDioc"), exc);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ForceExit()
        {
            try
            {
                // Exit code 1 goes to the OS, and the process ends at once without returning to
                // Application.Run.
                System.Environment.Exit(1);
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("HBUSCxEMF0Y="), SecureString.decrypt("HBUSCxEMFzofKnkzKTIjBwY="), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgPAxMDFik1Ki4rDxUGHA=="), exc);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool arrayContainsString(string value, string[] arrayTocheck)
        {
            bool hasString = false;

            if (arrayTocheck==null)
            {
                return false;
            }
            
            try
            {
                if (arrayTocheck.Length > 0)
                {
                    foreach (string arrayValue in arrayTocheck)
                    {
                        if (value.Equals(arrayValue, StringComparison.OrdinalIgnoreCase))
                        {
                            hasString = true;
                            break;
                        }
                    }

                }
            }
            catch (Exception exc)
            {
                Manager.logError(SecureString.decrypt("CAsGHhAVSw0IAAYDARI="), SecureString.decrypt("CAsGHhAVDAkOBxAdHRY="), SecureString.decrypt("BQoOIBAZGwMNDw8DEg=="), SecureString.decrypt("HQgPDgYBEhwGAQ8YBwg=")+value, exc);
            }


            return hasString;
        }

        /// <summary>
        /// The cast assumes the thrown object is an Exception. If it is not, or logging itself
        /// fails, the catch drops the error so the handler never throws again.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Manager.logError(SecureString.decrypt("EQcaHxYEFRQ="), SecureString.decrypt("EQcaHxYEFRQHGwAIBwABAQ=="), SecureString.decrypt("CgMFBxUyBgQEFBYAER4="), SecureString.decrypt("EQsdGBAMEQsCEwAOF1oCHQwLDQc="), (Exception)e.ExceptionObject);
            }
            catch 
            {
                
            }
           
        }

        /// <summary>
        /// Logs UI-thread exceptions routed here by CatchException mode, after which the
        /// application keeps running. Any failure while logging is ignored.
        /// </summary>
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            try
            {
                Manager.logError(SecureString.decrypt("EQcaHxYEFRQ="), SecureString.decrypt("EQcaHxYEFRQHGwAIBwABAQ=="), SecureString.decrypt("CgMFBxUyBgQEFBYAER4="), SecureString.decrypt("EQsdGBAMEQsCEwAOF1oQGgIbHB0QDBYJNigHFAwRBgIZRQ=="), e.Exception);
            }
            catch 
            {

            }
        }
    }
}
