/*
 * Runs one command chosen by a command-line flag, writes its result to the console and sends
 * failures to the shared error log. Main checks the flags in a fixed order, and only the first one
 * present runs, so later flags are ignored. Each command reads its settings from "prefix plus
 * separator plus value" arguments through _getArgValue. Exceptions inside a command are caught and
 * logged there. Exceptions that escape are passed to the process-wide handler that Main registers
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using calbeBex;
using calbeBex.Utilities;

namespace herdProtectHelper
{
    class Program
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void Main(String[] args)
        {
            // The handler is registered before anything else, so an exception thrown outside the
            // try below is still logged rather than lost.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(handleExceptions);

            try
            {
                // The order of these checks sets the priority when several flags are given:
                // whitelist upload, then file submission, then process kill, then file deletion.
                if (_getArgIndex(StringTable.getString(0), args))
                {
					_runCommandSendOutWhitelist(args);
                    return;
                }

                if (_getArgIndex(StringTable.getString(28), args))
                {
					_runCommandSubmitFile(args);
                    return;
                }

                if (_getArgIndex(StringTable.getString(52), args))
                {
					_runCommandKillProcess(args);
                    return;
                }

                if (_getArgIndex(StringTable.getString(78), args))
                {
					_runCommandDeleteFile(args);
                    return;
                }
            }
            catch ( System.Exception e)
            {
                // Reached only if a command lets an exception escape; the process then ends
                // normally with nothing printed.
                Manager.logError(StringTable.getString(102), StringTable.getString(140), StringTable.getString(158), StringTable.getString(170), e);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool _getArgIndex(System.Object n, System.Object param)
        {
			bool result = false;
			
			
			String val = "";
		
			
			
			if (param == null) return false;

			
			

			try
			{
				if (((String[])param).Length > 0)
				{
					for (int i = 0; i < ((String[])param).Length; i++)
					{
						
						
						
						val = ((String[])param)[i];

						if (((String)n).Equals(val, StringComparison.OrdinalIgnoreCase))
						{
							result = true;
							break;
						}//if
					}//for
				}
			}
			catch (Exception e)
			{
			Manager.logError(StringTable.getString(190), StringTable.getString(228), StringTable.getString(246), StringTable.getString(260) + ((String)n), e);
				
			}
			return result;
        }//func

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static String _getArgValue(System.Object n, System.Object param)
        {
			String result = "";
			
			
			String val = "";
		
			if (param == null) return result;

			
			

			try
			{
				if (((String[])param).Length > 0)
				{
					for (int i = 0; i < ((String[])param).Length; i++)
					{
						
						
						
						val = ((String[])param)[i];

						if (val.StartsWith((String)n, StringComparison.OrdinalIgnoreCase))
						{
							if ( val.Contains(StringTable.getString(288)) == true)
							{
								result = (String)val.Substring(((String)n).Length + 1, val.Length - (((String)n).Length + 1));
								break;
							}
							else
							{
								continue;
							}
						}
					}//for
				}
			}
			catch (Exception e)
			{
			Manager.logError(StringTable.getString(294), StringTable.getString(332), StringTable.getString(350),  StringTable.getString(376) + ((String)n), e);
			}
			
			return result;
		}//func

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void _runCommandSendOutWhitelist(System.Object n)
        {
			String whitelistFile = "";

			try
			{
				String urlWhitelist = (String)_getArgValue(StringTable.getString(404), n);
                if (urlWhitelist.Length <= 0)
                {
                    return;
                }

				whitelistFile = (String)_getArgValue(StringTable.getString(414), n);

                String content = "";
                // Names of two characters or fewer are ignored, and the body stays empty. The name
                // is resolved inside the temp folder.
                if (whitelistFile.Length > 2)
                {
                    String whitelistPath = (String)Path.Combine((String)Path.GetTempPath(), whitelistFile);
                    if (File.Exists(whitelistPath))
                    {
                        content = (String)FileSystemUtils.readFile(whitelistPath);
                        // The file is deleted right after reading and before the upload, so it is
                        // gone even if the upload then fails.
                        File.Delete(whitelistPath);
                    }
                }

				String headersWhitelist = "";
                headersWhitelist = (String)_getArgValue(StringTable.getString(428), n);

				// The 60000 is the timeout passed to the upload; the headers argument may be
				// empty.
				String response = (String)APIManager.uploadString(urlWhitelist, (Dictionary<String, String>)null, content, 60000, 1, headersWhitelist, true);

				
				

				Console.WriteLine(response);
			}
			catch (Exception e)
			{
			Manager.logError(StringTable.getString(444), StringTable.getString(482), StringTable.getString(500), StringTable.getString(528) + whitelistFile, e);
			}
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void _runCommandSubmitFile(System.Object n)
        {
			try
			{
                String filePath = (String)_getArgValue(StringTable.getString(556), n).Replace(StringTable.getString(576), "");
                if (filePath.Length <= 0)
                {
                    return;
                }

                if (!File.Exists(filePath))
                {
                    return;
                }

                String fileHash = (String)FileSystemUtils.fileSHA1(filePath);
                // A hash of 20 characters or fewer is taken as a failed hash, and the method
                // returns with nothing printed.
                if (fileHash.Length <= 20)
                {
                    return;
                }

                // ScanOnlyMode must be set before initialize, so that initialization runs in that
                // mode; initialize receives an MD5 hash of the UUID.
                Manager.ScanOnlyMode = true;
                Manager.initialize(StringUtils.createMD5Hash(Manager.UUID));

                bool submitted = APIManager.submitFile(filePath, fileHash);
                Console.WriteLine(submitted.ToString());
			}
			catch (Exception e)
			{
			Manager.logError(StringTable.getString(582), StringTable.getString(620), StringTable.getString(638),  StringTable.getString(662), e);
			}
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void _runCommandKillProcess(System.Object n)
        {
			try
			{
				int nPID = 0;
				// TryParse leaves nPID at 0 when the value is missing or not a number, so those
				// cases, like negative IDs, return below.
				Int32.TryParse( (String)_getArgValue(StringTable.getString(680), n), out nPID);
                if (nPID <= 0)
                {
                    return;
                }
				Console.WriteLine((bool)ProcessesUtils.killProcessAggresive(nPID));
			}
			catch (Exception e)
			{
			Manager.logError(StringTable.getString(690), StringTable.getString(728), StringTable.getString(746), StringTable.getString(772), e);
			}
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void _runCommandDeleteFile(System.Object n)
        {
			try
			{
				// The removed substring comes from the string table. The delete result is printed
				// only when the file exists; otherwise nothing is written.
				String param = (String)_getArgValue(StringTable.getString(790), n).Replace(StringTable.getString(810), "");
                if (param.Length > 0)
                {
                    if (File.Exists(param))
                    {
                        Console.WriteLine((bool)FileSystemUtils.fileDelete(param, false));
                    }
                }
			}
			catch (Exception e)
			{
			Manager.logError(StringTable.getString(816), StringTable.getString(854), StringTable.getString(872), StringTable.getString(898), e);
			}
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void handleExceptions(System.Object sender, UnhandledExceptionEventArgs args)
        {
			try
			{
			// Any failure while logging is swallowed so that the handler itself never throws.
			Manager.logError(StringTable.getString(916), StringTable.getString(954), StringTable.getString(972), StringTable.getString(1016), (Exception)((UnhandledExceptionEventArgs)args).ExceptionObject);
			}
			catch { }
			
		}
    }
}
