/*
 * Keeps a persistent, case-insensitive list of excluded file paths in an encrypted file beside the
 * running assembly. Each call reloads the whole file through loadExclusions and works on that
 * in-memory list. addExclusion and removeExclusion rewrite the whole file through saveExclusions
 * only when the list actually changes. Errors are logged and swallowed, so callers never see an
 * exception, and a file that cannot be read acts as an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32.TaskScheduler;
using System.ServiceProcess;

namespace calbeBex
{
	internal static partial class Exclusions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<string> loadExclusions()
		{
			// This list is returned on every path, so a missing or unreadable file gives an empty
			// list rather than null.
			List<string> list = new List<string>();
			try
			{
				string path = Exclusions.ExclusionsFilePath();
				if (!File.Exists(path))
				{
					return list;
				}
				string text = Reason.StringCrypt.readFileEncrypted(path, true);
				if (text.Length > 0)
				{
					// Splitting with StringSplitOptions.None keeps empty pieces. For example,
					// "c:\a.exe\r\nC:\B.DLL\r\n" splits into "c:\a.exe", "C:\B.DLL" and a trailing
					// "", which the length check below drops.
					string[] array = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
					for (int i = 0; i < array.Length; i++)
					{
						if (array[i] != null)
						{
							if (array[i].Length > 0)
							{
								// Entries are stored in lowercase so that lowercased lookups match
								// regardless of the case in the file.
								list.Add(array[i].ToLower());
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Manager.logError("", "", calbeBex.Exclusions.DecryptString("JUIfgeljNlVuKdydzDKdQQ=="), calbeBex.Exclusions.DecryptString("qp1pgUpa/Hg2CbZGo5QN8Bh+vVH2SwgyMnC9i7rjujw="), ex);
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void saveExclusions(List<string> exclusions)
		{
			try
			{
				StringBuilder stringBuilder = new StringBuilder("");
				foreach (string string_ in exclusions)
				{
					// AppendLine ends every entry with Environment.NewLine, the same separator
					// loadExclusions splits on.
					stringBuilder.AppendLine(string_);
				}
				// The whole file is overwritten with the current list.
				Reason.StringCrypt.writeFileEncrypted(Exclusions.ExclusionsFilePath(), stringBuilder.ToString(), true);
			}
			catch (Exception ex)
			{
				Manager.logError("", "", calbeBex.Exclusions.DecryptString("pDa/1mX5pYxDy2vuPeUUgA=="), calbeBex.Exclusions.DecryptString("mr+FyamAaqesXnY/DQqZ55w/2fP48y0HSFM4Gs3+uIY="), ex);
			}
		}

		/// <summary>
		/// add to exclude list
		/// </summary>
		/// <param name="FilePath">file path to exclude</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void addExclusion(string FilePath)
		{
			try
			{
				List<string> list = Exclusions.loadExclusions();
				// The path is added only if absent, so this call never creates duplicates. A null
				// path throws here, and the catch below logs it.
				if (!list.Contains(FilePath.ToLower()))
				{
					list.Add(FilePath.ToLower());
					Exclusions.saveExclusions(list);
				}
			}
			catch (Exception ex)
			{
				Manager.logError("", "", calbeBex.Exclusions.DecryptString("Z3L0m378Bka42fLvjGdFyg=="), calbeBex.Exclusions.DecryptString("IXP9WXMKiSKuiowwCtINMer2PUUoIaBJCne50vu49E8=") + FilePath, ex);
			}
		}

		/// <summary>
		/// Verify if this file is excluded
		/// </summary>
		/// <param name="FilePath">path to file</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool isExcluded(string FilePath)
		{
			// This default of false is returned if loading or lowercasing fails.
			bool result = false;
			try
			{
				List<string> source = Exclusions.loadExclusions();
				// The file is reread and decrypted on every check.
				result = source.Contains(FilePath.ToLower());
			}
			catch (Exception ex)
			{
				Manager.logError("", "", calbeBex.Exclusions.DecryptString("3VEtEIvzp7QcCoZEb3YC5w=="), calbeBex.Exclusions.DecryptString("6RgJ5YCCoNEy+D3GvHzUUg==") + FilePath, ex);
			}
			return result;
		}

		/// <summary>
		/// remove from exclude list
		/// </summary>
		/// <param name="FilePath">file path to remove</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void removeExclusion(string FilePath)
		{
			try
			{
				List<string> list = Exclusions.loadExclusions();
				if (list.Contains(FilePath.ToLower()))
				{
					// RemoveAll deletes every matching entry, including duplicates that the file
					// may already hold.
					list.RemoveAll((string f) => f.ToLower() == FilePath.ToLower());
					Exclusions.saveExclusions(list);
				}
			}
			catch (Exception ex)
			{
				Manager.logError("", "", calbeBex.Exclusions.DecryptString("QUZJWFUmoSi7mXtOfOjcFQ=="), calbeBex.Exclusions.DecryptString("AI0ck5OMs4vn97b0/BabLWLosL/2HgFncdyyLb8+uk0=") + FilePath, ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ExclusionsFilePath()
		{
			// The file lives in the directory of the executing assembly.
			return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), calbeBex.Exclusions.DecryptString("o9/TkJsYaa8H3BzSBU5AWg=="));
		}
	}
}
