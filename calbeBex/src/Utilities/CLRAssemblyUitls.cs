using System;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Xml.XPath;
using calbeBex.AppClasses;
using Microsoft.Win32.TaskScheduler;

using calbeBex;

namespace calbeBex.Utilities
{
    /// <summary>
    /// Builds a fingerprint of a managed assembly from its top-level type names and their static
    /// methods.
    /// </summary>
    class CLRAssemblyUitls
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string generateIMPHash(string FilePath)
        {
            // Stays empty when the file is missing, loading fails, or the list is 150 characters
            // or shorter.
            String IMPHash = "";
            try
            {
                if (!System.IO.File.Exists(FilePath))
                {
                    return "";
                }
                System.Text.StringBuilder imports = new System.Text.StringBuilder("");
                // Dependencies are resolved reflection-only so GetTypes can load referenced types
                // without executing them. A new handler is added on every call.
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(delegate(Object a, ResolveEventArgs c)
                {
                    return Assembly.ReflectionOnlyLoad(c.Name);
                });
                System.Reflection.Assembly assembly = System.Reflection.Assembly.ReflectionOnlyLoadFrom(FilePath);
                System.Type[] types = assembly.GetTypes();
                for (int i = 0; i < types.Length; i++)
                {
                    // Only top-level types count; nested types are skipped.
                    if (types[i].DeclaringType == null)
                    {
                        String typeName = types[i].Name;
                        // Names starting with "<" are skipped, so generated types do not change
                        // the fingerprint.
                        if (!typeName.StartsWith("<") && typeName.Length > 0)
                        {
                            imports.Append(types[i].FullName.ToLower() + ":");
                            try
                            {
                                MethodInfo[] methods = types[i].GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                                if (methods != null)
                                {
                                    for (int m = 0; m < methods.Length; m++)
                                    {
                                        MethodInfo mi = methods[m];
                                        imports.Append(typeName.ToLower() + "." + mi.Name.ToLower() + ",");
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
                String s = imports.ToString();
                // Removes the trailing comma left by the last method entry.
                if (s.EndsWith(","))
                {
                    s = s.Substring(0, s.Length - 1);
                }
                // Short lists are not hashed, leaving the result empty.
                if (s.Length > 150)
                {
                    IMPHash = Reason.StringCrypt.cm(s);
                }
            }
            catch { }
            return IMPHash;
        }
    }
}
