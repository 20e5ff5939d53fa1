/*
 * Queries and controls Windows services by name through three routes: registry values under the
 * services key for image paths, display text, descriptions and start types; ServiceController for
 * status, start, stop and pause; and direct Service Control Manager calls through NativeMethods
 * for process ids, deletion, install and a fallback stop. WMI's Win32_Service class reads and
 * changes start modes, with names passed through escapeWqlString before they go into query text.
 * Most public methods swallow exceptions and return a default (empty string, false, zero, Stopped
 * or Unknown), so callers cannot tell a failure from an absent value. serviceDelete and
 * serviceRestart build on isServiceRunning, serviceStop and serviceStart, and the lookups by file
 * path scan every service that GetServices returns.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;








using Microsoft.Win32;





namespace calbeBex.Utilities
{
	/// <summary>
	/// Holds only static members and keeps no state between calls; each method works from its own
	/// controllers, registry reads or handles.
	/// </summary>
	public sealed class ServiceUtils
	{
		/// <summary>
		/// getServiceStartupMode maps the registry Start value 0..4 to Boot, System, Automatic,
		/// Manual and Disabled. changeServiceStartupMode sends the member's name as the WMI
		/// StartMode string, so renaming a member changes what is sent. Unknown is the result when
		/// no value could be read or mapped.
		/// </summary>
		[Serializable]
		public enum ServiceStartupModes
		{
			Unknown,
			Automatic,
			Disabled,
			Manual,
			Boot,
			System
		}

		/// <summary>
		/// Collects the name of every service whose ImagePath, after
		/// FileSystemUtils.resolveFilePath, equals FilePath ignoring case through ToLower. The
		/// comparison covers the whole string, so FilePath must be in the same resolved form. If
		/// the registry read or resolution throws for a service, the inner catch skips only that
		/// service. If listing the services fails, the result is an empty list.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static List<string> getServiceNamesFromFilePath(string FilePath)
		{
			List<string> list = new List<string>();
			try
			{
				ServiceController[] services = ServiceController.GetServices(Environment.MachineName);
				ServiceController[] array = services;
				foreach (ServiceController serviceController in array)
				{
					try
					{
						string registryValue = RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + serviceController.ServiceName, "ImagePath");
						registryValue = FileSystemUtils.resolveFilePath(registryValue);
						if (FilePath.ToLower() == registryValue.ToLower() && !list.Contains(serviceController.ServiceName))
						{
							list.Add(serviceController.ServiceName);
						}
						serviceController.Dispose();
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			return list;
		}

		/// <summary>
		/// Takes the first match in the order GetServices returned the services. When several
		/// services share one executable the rest are dropped, and no match gives the empty string.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string getServiceNameFromFilePath(string FilePath)
		{
			string text = "";
			try
			{
				List<string> serviceNamesFromFilePath = getServiceNamesFromFilePath(FilePath);
				if (serviceNamesFromFilePath.Count > 0)
				{
					text = serviceNamesFromFilePath[0];
				}
			}
			catch
			{
			}
			return text;
		}

		/// <summary>
		/// Returns the raw ImagePath without resolving it, unlike getServiceNamesFromFilePath. When
		/// the ImagePath mentions svchost.exe it returns the resolved Parameters\ServiceDll path
		/// instead, as long as that path is non-empty, so the file reported is the DLL the shared
		/// host loads rather than the host itself.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string getServiceFilePath(string ServiceName)
		{
			string result = "";
			try
			{
				result = RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + ServiceName, "ImagePath");
				if (result.ToLower().Contains("svchost.exe"))
				{
					string registryValue = RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + ServiceName + "\\Parameters", "ServiceDll");
					registryValue = FileSystemUtils.resolveFilePath(registryValue);
					if (registryValue.Length > 0)
					{
						result = registryValue;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string getServiceDisplayName(string ServiceName)
		{
			string text = "";
			try
			{
				text = RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + ServiceName, "DisplayName");
				if (text.Contains(".dll,"))
				{
					// Example: for "@a.dll,-100", IndexOf gives 2, so Substring(0, 6) is "@a.dll",
					// which becomes "a.dll". The parse then starts at 2 + 6 = 8, past the
					// five-character ".dll," and the minus sign, so it reads "100". If the parse
					// fails, the id stays 0.
					string filePath = text.Substring(0, text.IndexOf(".dll,") + 4).Replace("@", "");
					int result = 0;
					int.TryParse(text.Substring(text.IndexOf(".dll,") + 6, text.Length - (text.IndexOf(".dll,") + 6)), out result);
					filePath = FileSystemUtils.resolveFilePath(filePath);
					text = SystemUtils.getStringResource(filePath, result);
				}
				else if (text.Contains(".exe,"))
				{
					// This branch is tested only when no ".dll," marker is present, and it uses
					// the same offsets as the DLL case.
					string filePath2 = text.Substring(0, text.IndexOf(".exe,") + 4).Replace("@", "");
					int result2 = 0;
					int.TryParse(text.Substring(text.IndexOf(".exe,") + 6, text.Length - (text.IndexOf(".exe,") + 6)), out result2);
					filePath2 = FileSystemUtils.resolveFilePath(filePath2);
					text = SystemUtils.getStringResource(filePath2, result2);
				}
			}
			catch
			{
			}
			return text;
		}

		/// <summary>
		/// Resolves indirect descriptions the same way as getServiceDisplayName, and also accepts a
		/// .sys file as the resource source.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string getServiceDescription(string ServiceName)
		{
			string text = "";
			try
			{
				text = RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + ServiceName, "Description");
				if (text.Contains(".dll,"))
				{
					string filePath = text.Substring(0, text.IndexOf(".dll,") + 4).Replace("@", "");
					int result = 0;
					int.TryParse(text.Substring(text.IndexOf(".dll,") + 6, text.Length - (text.IndexOf(".dll,") + 6)), out result);
					filePath = FileSystemUtils.resolveFilePath(filePath);
					text = SystemUtils.getStringResource(filePath, result);
				}
				else if (text.Contains(".exe,"))
				{
					string filePath2 = text.Substring(0, text.IndexOf(".exe,") + 4).Replace("@", "");
					int result2 = 0;
					int.TryParse(text.Substring(text.IndexOf(".exe,") + 6, text.Length - (text.IndexOf(".exe,") + 6)), out result2);
					filePath2 = FileSystemUtils.resolveFilePath(filePath2);
					text = SystemUtils.getStringResource(filePath2, result2);
				}
				else if (text.Contains(".sys,") && !text.ToLower().Contains("c:\\") && !text.ToLower().Contains("c:/"))
				{
					string filePath3 = text.Substring(0, text.IndexOf(".sys,") + 4).Replace("@", "");
					int result3 = 0;
					int.TryParse(text.Substring(text.IndexOf(".sys,") + 6, text.Length - (text.IndexOf(".sys,") + 6)), out result3);
					filePath3 = FileSystemUtils.resolveFilePath(filePath3);
					text = SystemUtils.getStringResource(filePath3, result3);
				}
			}
			catch
			{
			}
			return text;
		}

		/// <summary>
		/// Opens the manager and the service with access 4. QueryServiceStatusEx with level 0 then
		/// fills a 1000-byte buffer, and the start of that buffer is marshaled into
		/// SERVICE_STATUS_PROCESS to read dwProcessId. The result is 0 when the service cannot be
		/// opened or anything throws.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int getServiceProcess(string ServiceName)
		{
			int result = 0;
			try
			{
				IntPtr intPtr = NativeMethods.OpenSCManager(null, null, 4);
				IntPtr intPtr2 = NativeMethods.OpenService(intPtr, ServiceName, 4);
				if (intPtr2 != IntPtr.Zero)
				{
					NativeMethods.SERVICE_STATUS_PROCESS lpBuffer = new NativeMethods.SERVICE_STATUS_PROCESS();
					byte[] array = new byte[1000];
					// The buffer is pinned so that AddrOfPinnedObject stays valid while
					// marshaling, and the finally block releases the pin even if PtrToStructure
					// throws.
					GCHandle gCHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
					try
					{
						int pcbBytesNeeded;
						bool flag = NativeMethods.QueryServiceStatusEx(intPtr2, 0, array, 1000, out pcbBytesNeeded);
						if (flag)
						{
							IntPtr pStructure = gCHandle.AddrOfPinnedObject();
							Marshal.PtrToStructure(pStructure, lpBuffer);
						}
					}
					finally
					{
						gCHandle.Free();
					}
					NativeMethods.CloseServiceHandle(intPtr2);
					NativeMethods.CloseServiceHandle(intPtr);
					// If the query returned false, lpBuffer was never filled, and its dwProcessId
					// is the default 0.
					result = lpBuffer.dwProcessId;
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Stops a running service first, with serviceStop waiting up to 20 seconds, then opens it
		/// with full access and calls DeleteService. The result is what DeleteService returns, or
		/// false when the manager or service cannot be opened or a call throws.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool serviceDelete(string ServiceName)
		{
			bool flag = false;
			try
			{
				if (isServiceRunning(ServiceName))
				{
					serviceStop(ServiceName);
				}
				try
				{
					IntPtr intPtr = NativeMethods.OpenSCManager(null, null, NativeMethods.SCM_ACCESS.SC_MANAGER_ALL_ACCESS);
					if (intPtr != IntPtr.Zero)
					{
						IntPtr intPtr2 = NativeMethods.OpenService(intPtr, ServiceName, NativeMethods.SERVICE_ACCESS.SERVICE_ALL_ACCESS);
						if (intPtr2 != IntPtr.Zero)
						{
							flag = NativeMethods.DeleteService(intPtr2);
							NativeMethods.CloseServiceHandle(intPtr2);
						}
					}
					NativeMethods.CloseServiceHandle(intPtr);
				}
				catch
				{
					flag = false;
				}
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// Returns at once and gives the caller no result. The method group resolves to
		/// serviceStop(object), the only overload that fits ParameterizedThreadStart, so the name
		/// is passed through Start as an object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void serviceStopAsync(string ServiceName)
		{
			try
			{
				Thread thread = new Thread(serviceStop);
				thread.Start(ServiceName);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The thread entry point; ToString turns the thread argument back into the name, and the
		/// wait is 20 seconds.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void serviceStop(object ServiceName)
		{
			serviceStop(ServiceName.ToString(), 20);
		}

		/// <summary>
		/// Same as the two-argument overload with a 20-second wait.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool serviceStop(string ServiceName)
		{
			return serviceStop(ServiceName, 20);
		}

		/// <summary>
		/// First asks ServiceController to stop and waits WaitTime seconds, and Stopped or
		/// StopPending counts as success. If that throws, for example when the service cannot be
		/// stopped or does not exist, flag stays false. A second attempt then sends a stop control
		/// through ControlService, and its return value becomes the result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool serviceStop(string ServiceName, int WaitTime)
		{
			bool flag = false;
			try
			{
				ServiceController serviceController = new ServiceController(ServiceName);
				serviceController.Stop();
				// WaitTime is in seconds: 20 gives a 00:00:20 timeout.
				TimeSpan timeout = new TimeSpan(0, 0, WaitTime);
				// Waits until Stopped; a service still stopping when the wait ends counts as
				// success.
				try
				{
					serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
				}
				catch (System.ServiceProcess.TimeoutException)
				{
				}
				if (serviceController.Status == ServiceControllerStatus.Stopped || serviceController.Status == ServiceControllerStatus.StopPending)
				{
					flag = true;
				}
				serviceController.Dispose();
			}
			catch
			{
			}
			try
			{
				// The SCM fallback runs only when the managed stop did not report Stopped or
				// StopPending.
				if (!flag)
				{
					IntPtr intPtr = NativeMethods.OpenSCManager(null, null, NativeMethods.SCM_ACCESS.SC_MANAGER_ALL_ACCESS);
					if (intPtr != IntPtr.Zero)
					{
						IntPtr intPtr2 = NativeMethods.OpenService(intPtr, ServiceName, NativeMethods.SERVICE_ACCESS.SERVICE_ALL_ACCESS);
						if (intPtr2 != IntPtr.Zero)
						{
							NativeMethods.SERVICE_STATUS lpServiceStatus = default(NativeMethods.SERVICE_STATUS);
							flag = NativeMethods.ControlService(intPtr2, NativeMethods.SERVICE_CONTROL.STOP, ref lpServiceStatus);
						}
						NativeMethods.CloseServiceHandle(intPtr2);
					}
					NativeMethods.CloseServiceHandle(intPtr);
				}
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// Starts the service and waits up to 20 seconds; Running or StartPending counts as
		/// success. Start throws for a service that is already running, so in that case this method
		/// returns false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool serviceStart(string ServiceName)
		{
			bool flag = false;
			try
			{
				ServiceController serviceController = new ServiceController(ServiceName);
				serviceController.Start();
				TimeSpan timeout = new TimeSpan(0, 0, 20);
				// Waits for Running; a service that is still starting counts as success.
				try
				{
					serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
				}
				catch (System.ServiceProcess.TimeoutException)
				{
				}
				if (serviceController.Status == ServiceControllerStatus.Running || serviceController.Status == ServiceControllerStatus.StartPending)
				{
					flag = true;
				}
				serviceController.Dispose();
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// Uses the same pattern for pausing: Paused or PausePending within 20 seconds is success.
		/// A service that cannot pause makes Pause throw, and the result is false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool servicePause(string ServiceName)
		{
			bool flag = false;
			try
			{
				ServiceController serviceController = new ServiceController(ServiceName);
				serviceController.Pause();
				TimeSpan timeout = new TimeSpan(0, 0, 20);
				try
				{
					serviceController.WaitForStatus(ServiceControllerStatus.Paused, timeout);
				}
				catch (System.ServiceProcess.TimeoutException)
				{
				}
				if (serviceController.Status == ServiceControllerStatus.Paused || serviceController.Status == ServiceControllerStatus.PausePending)
				{
					flag = true;
				}
				serviceController.Dispose();
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// The result comes only from serviceStart. A service in any state other than Running goes
		/// straight to serviceStart with no stop.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool serviceRestart(string ServiceName)
		{
			bool result = false;
			try
			{
				// Only a Running service is stopped first. serviceStop counts a stop still pending
				// as success, and Start throws on it, so the start waits for Stopped; a service
				// not stopped within 20 seconds ends here with false.
				if (isServiceRunning(ServiceName))
				{
					serviceStop(ServiceName);
					ServiceController serviceController = new ServiceController(ServiceName);
					serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 20));
					serviceController.Dispose();
				}
				result = serviceStart(ServiceName);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns true only for Running. Paused, pending states, a missing service or any error
		/// give false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool isServiceRunning(string ServiceName)
		{
			bool flag = false;
			try
			{
				ServiceController serviceController = new ServiceController();
				serviceController.ServiceName = ServiceName;
				if (serviceController.Status == ServiceControllerStatus.Running)
				{
					flag = true;
				}
				serviceController.Dispose();
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// A missing service or any error returns Stopped, which cannot be told apart from a
		/// service that really is stopped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ServiceControllerStatus getServiceStatus(string ServiceName)
		{
			ServiceControllerStatus result = ServiceControllerStatus.Stopped;
			try
			{
				ServiceController serviceController = new ServiceController();
				serviceController.ServiceName = ServiceName;
				result = serviceController.Status;
				serviceController.Dispose();
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Parses the registry Start value. Example: Start = 3 gives Manual. A missing or
		/// non-numeric value, or a number outside 0..4, leaves the result at Unknown.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ServiceStartupModes getServiceStartupMode(string ServiceName)
		{
			ServiceStartupModes result = ServiceStartupModes.Unknown;
			try
			{
				int result2 = -1;
				if (int.TryParse(RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\" + ServiceName, "Start"), out result2))
				{
					switch (result2)
					{
					case 0:
						result = ServiceStartupModes.Boot;
						break;
					case 1:
						result = ServiceStartupModes.System;
						break;
					case 2:
						result = ServiceStartupModes.Automatic;
						break;
					case 3:
						result = ServiceStartupModes.Manual;
						break;
					case 4:
						result = ServiceStartupModes.Disabled;
						break;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Builds a map from name to mode for every service GetServices returns, reading each mode
		/// from the registry one at a time. ContainsKey keeps a repeated name from making Add
		/// throw; a throw would end the loop and return only part of the map.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Dictionary<string, ServiceStartupModes> getServiceStartupModes()
		{
			Dictionary<string, ServiceStartupModes> dictionary = new Dictionary<string, ServiceStartupModes>();
			try
			{
				ServiceController[] services = ServiceController.GetServices(Environment.MachineName);
				ServiceController[] array = services;
				foreach (ServiceController serviceController in array)
				{
					if (!dictionary.ContainsKey(serviceController.ServiceName))
					{
						dictionary.Add(serviceController.ServiceName, getServiceStartupMode(serviceController.ServiceName));
					}
					serviceController.Dispose();
				}
			}
			catch
			{
			}
			return dictionary;
		}

		/// <summary>
		/// Queries Win32_Service for the named service with a 10-second timeout and maps the
		/// StartMode text of the returned object. Auto or Automatic, Disabled, Manual, Boot and
		/// System are recognised. Any other text, no rows, or a timeout leaves the result at
		/// Unknown.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ServiceStartupModes getServiceStartupModeWMI(string ServiceName)
		{
			ServiceStartupModes result = ServiceStartupModes.Unknown;
			try
			{
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("root\\cimv2", "SELECT * FROM Win32_Service WHERE Name='" + escapeWqlString(ServiceName) + "'");
				managementObjectSearcher.Options.Timeout = new TimeSpan(0, 0, 10);
				ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
				foreach (ManagementObject item in managementObjectCollection)
				{
					string text = item["StartMode"].ToString();
					if (text == "Auto" || text == "Automatic")
					{
						result = ServiceStartupModes.Automatic;
						break;
					}
					if (text == "Disabled")
					{
						result = ServiceStartupModes.Disabled;
						break;
					}
					if (text == "Manual")
					{
						result = ServiceStartupModes.Manual;
						break;
					}
					if (text == "Boot")
					{
						result = ServiceStartupModes.Boot;
						break;
					}
					if (text == "System")
					{
						result = ServiceStartupModes.System;
						break;
					}
					// Only the first returned object is examined, even when its StartMode matches
					// none of the known strings.
					break;
				}
				managementObjectSearcher.Dispose();
				managementObjectSearcher = null;
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Calls Win32_Service.Change with only StartMode set, using the enum member's name, so
		/// Unknown is sent as the word Unknown as well. A ReturnValue of 0 means success. A nonzero
		/// code, a missing service or a throw gives false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool changeServiceStartupMode(string ServiceName, ServiceStartupModes StartupMode)
		{
			bool result = false;
			try
			{
				ManagementPath managementPath = new ManagementPath();
				ManagementBaseObject managementBaseObject = null;
				managementPath.Server = Environment.MachineName;
				managementPath.NamespacePath = "root\\cimv2";
				managementPath.RelativePath = "Win32_Service.Name='" + escapeWqlString(ServiceName) + "'";
				using (ManagementObject managementObject = new ManagementObject(managementPath))
				{
					ManagementBaseObject methodParameters = managementObject.GetMethodParameters("Change");
					methodParameters["StartMode"] = StartupMode.ToString();
					managementBaseObject = managementObject.InvokeMethod("Change", methodParameters, null);
					// The cast expects ReturnValue to be boxed as uint; any other type throws and
					// is caught, giving false.
					uint num = (uint)managementBaseObject.Properties["ReturnValue"].Value;
					if (num == 0)
					{
						result = true;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Opens the manager with create rights and calls CreateService with servicePath as the
		/// binary path. The access, type, start and error-control values are fixed numbers, and no
		/// load-order group, dependencies or account are given. Returns true when a service handle
		/// comes back and false when either open or create yields a zero handle. Unlike the other
		/// methods, it rethrows exceptions to the caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool serviceInstall(string servicePath, string serviceName, string serviceDisplayName)
		{
			try
			{
				IntPtr intPtr = NativeMethods.OpenSCManager(null, null, NativeMethods.SCM_ACCESS.SC_MANAGER_CREATE_SERVICE);
				if (intPtr.ToInt32() != 0)
				{
					IntPtr intPtr2 = NativeMethods.CreateService(intPtr, serviceName, serviceDisplayName, 983551, 16, 2, 1, servicePath, null, 0, null, null, null);
					if (intPtr2.ToInt32() == 0)
					{
						NativeMethods.CloseServiceHandle(intPtr);
						return false;
					}
					NativeMethods.CloseServiceHandle(intPtr);
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				// Rethrowing with throw ex restarts the stack trace here, so callers see this
				// method as the exception's origin.
				throw ex;
			}
		}

		/// <summary>
		/// Doubles backslashes before escaping quotes, so the backslash added for each quote is not
		/// doubled again; null becomes an empty string. Example: a\b'c becomes a\\b\'c inside the
		/// quoted WQL literal.
		/// </summary>
		private static string escapeWqlString(string value)
		{
			if (value == null)
			{
				return "";
			}
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}
	}
}
