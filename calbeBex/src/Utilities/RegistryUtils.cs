/*
 * Wraps Microsoft.Win32 registry access in static helpers that read, test, enumerate, write and
 * delete keys and values under a key the caller passes in. Each call opens its own subkey handle
 * from that key, does one operation and closes the handle, so no state is kept between calls and
 * they may run in any order. Failures are swallowed rather than thrown: readers fall back to an
 * empty string, false, Unknown or a default array, and writers report success as a boolean. Every
 * method is marked NoInlining, so the JIT keeps each one as a separate stack frame.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace calbeBex.Utilities
{
    internal sealed class RegistryUtils
    {
        /// <summary>
        /// Reads one value as text, shaped by its runtime type: strings come back as they are, a
        /// string array is joined line by line, a byte array becomes decimal byte values joined by
        /// a separator from StringTable, and one further type matched by name goes through
        /// ToString. A missing key or value, a type that matches no branch, or any exception yields
        /// an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetRegistryValue(RegistryKey rkRegHive, string szRegKey, string szRegValueString)
        {
            string szReturn = "";
            try
            {
                RegistryKey rk = rkRegHive;
                // ReadSubTree opens the subkey read-only, so reading needs no write rights;
                // OpenSubKey returns null when the path does not exist, which the check below
                // relies on.
                rk = rk.OpenSubKey(szRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (rk != null)
                {

                    Object obj = rk.GetValue(szRegValueString);

                    if (obj != null)
                    {
                        // The "as string" test picks up plain and expandable string values before
                        // the name-based type comparisons below are reached.
                        if (obj as string != null)
                        {
                            szReturn = obj.ToString();
                        }
                        else if (obj.GetType().ToString() == StringTable.getString(165448))
                        {
                            // Each element gets a trailing Environment.NewLine; for {"a", "b"} the
                            // loop builds "a" + NewLine + "b" + NewLine, and the trim below cuts
                            // the last one to leave "a" + NewLine + "b".
                            foreach (string szNext in (String[])obj)
                            {
                                szReturn += szNext.ToString() + System.Environment.NewLine;
                            }
                            if (szReturn.EndsWith(System.Environment.NewLine))
                                szReturn = szReturn.Substring(0, szReturn.Length - System.Environment.NewLine.Length);
                        }
                        else if (obj.GetType().ToString() == StringTable.getString(165482))
                        {
                            szReturn = obj.ToString();
                        }
                        else if (obj.GetType().ToString() == StringTable.getString(165510))
                        {
                            // Each byte is written as its decimal value followed by the 165540
                            // entry; the trim below removes a single character whenever the text
                            // ends with the 165546 entry.
                            foreach (Byte szNext in (Byte[])obj)
                            {
                                szReturn += szNext.ToString() + StringTable.getString(165540);
                            }
                            if (szReturn.EndsWith(StringTable.getString(165546)))
                                szReturn = szReturn.Substring(0, szReturn.Length - 1);
                        }
                        obj = null;
                    }

                    // The subkey is closed only on the path where OpenSubKey succeeded; an
                    // exception thrown earlier jumps straight to the catches below.
                    rk.Close();
                    rk = null;
                }
            }
            catch (System.Security.SecurityException)
            {
                // We don't have access
            }
            catch (System.Exception)
            {

            }
            return szReturn;
        }

        /// <summary>
        /// Reads a value stored as a byte array and decodes it as ASCII, where each byte above 0x7F
        /// turns into '?'. Any failure in the inner block is swallowed and the empty string is
        /// returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetRegistryValueBinary(RegistryKey rkRegHive, string szRegKey, string szRegValueString)
        {
            string szReturn = string.Empty;
            try
            {
                RegistryKey rk = rkRegHive;
                // This OpenSubKey overload opens the key read-only, like the ReadSubTree calls in
                // the other readers.
                rk = rk.OpenSubKey(szRegKey);
                if (rk != null)
                {
                    try
                    {
                        object obj = rk.GetValue(szRegValueString);
                        // The cast throws InvalidCastException for any stored type other than
                        // byte[] and gives null for a missing value, which GetString then rejects
                        // with ArgumentNullException.
                        byte[] byData = (byte[])obj;
                        System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                        if (encoding != null)
                        {
                            //convert the Byte array to string using the ASCII encoding class
                            szReturn = encoding.GetString(byData);
                        }
                        rk.Close();
                        rk = null;
                    }
                    catch
                    {
                    }
                }
            }
            catch (System.Security.SecurityException rex)
            {
                int x = rex.Message.Length;
            }
            catch (System.Exception)
            {
            }
            return szReturn;
        }

        /// <summary>
        /// Reports whether the subkey path can be opened for reading; a key that exists but denies
        /// read access raises SecurityException and so also yields false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RegistryKeyExists(RegistryKey rkRegHive, string szRegKey)
        {
            bool bReturn = false;
            try
            {
                RegistryKey rk = rkRegHive;
                rk = rk.OpenSubKey(szRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (rk != null)
                {
                    bReturn = true;
                    rk.Close();
                }
                else
                    bReturn = false;

                rk = null;
            }
            catch (System.Security.SecurityException rex)
            {
                int x = rex.Message.Length;
            }
            catch (System.Exception)
            {
            }
            return bReturn;
        }

        /// <summary>
        /// True only when the value exists and its ToString text is non-empty: an empty string
        /// value counts as absent, a DWORD of 0 counts as present because it prints "0", and any
        /// byte array counts as present because its ToString is the type name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RegistryValueExists(RegistryKey rkRegHive, string szRegKey, string szRegValueString)
        {
            bool bReturn = false;
            try
            {
                RegistryKey rk = rkRegHive;
                rk = rk.OpenSubKey(szRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (rk != null)
                {
                    try
                    {
                        Object obj = rk.GetValue(szRegValueString);
                        if (obj != null)
                        {
                            if (obj.ToString().Length > 0)
                            {
                                bReturn = true;
                            }
                            else
                                bReturn = false;
                        }
                    }
                    catch
                    {
                        bReturn = false;
                    }
                    rk.Close();
                    rk = null;
                }
            }
            catch (System.Security.SecurityException rex)
            {
                int x = rex.Message.Length;
            }
            catch (System.Exception)
            {
            }
            return bReturn;
        }

        /// <summary>
        /// Returns the stored kind of a value, or Unknown when the key cannot be opened, the value
        /// is missing, or its text form is empty, the same emptiness rule RegistryValueExists
        /// applies; GetValueKind is consulted only after that test passes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RegistryValueKind RegistryValueKind(RegistryKey rkRegHive, string szRegKey, string szRegValueString)
        {
            RegistryValueKind rvkReturn = Microsoft.Win32.RegistryValueKind.Unknown;
            try
            {
                RegistryKey rk = rkRegHive;
                rk = rk.OpenSubKey(szRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (rk != null)
                {
                    Object obj = rk.GetValue(szRegValueString);
                    if (obj != null && obj.ToString().Length > 0)
                    {
                        rvkReturn = rk.GetValueKind(szRegValueString);
                    }
                    rk.Close();
                    rk = null;
                }
            }
            catch (System.Exception)
            {
            }
            return rvkReturn;
        }

        /// <summary>
        /// Lists the immediate subkey names of the path. When the key is missing or unreadable, the
        /// result is the one-element array created first, holding a single null entry instead of
        /// being empty, so a caller looping over it sees one null name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string[] EnumRegistryKeyNames(RegistryKey rkRegHive, string szRegKey)
        {
            string[] szaReturn = new string[1];
            try
            {
                RegistryKey rk = rkRegHive;
                rk = rk.OpenSubKey(szRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (rk != null)
                {
                    szaReturn = rk.GetSubKeyNames();
                    rk.Close();
                }
            }
            catch (System.Security.SecurityException rex)
            {
                int x = rex.Message.Length;
            }
            catch (System.Exception)
            {
            }
            return szaReturn;
        }

        /// <summary>
        /// Lists the value names of the path with the same fallback of a one-element array holding
        /// null; a default value that has data shows up as an empty-string name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string[] EnumRegistryValueNames(RegistryKey rkRegHive, string szRegKey)
        {
            string[] szaReturn = new string[1];
            try
            {
                RegistryKey rk = rkRegHive;
                rk = rk.OpenSubKey(szRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (rk != null)
                {
                    szaReturn = rk.GetValueNames();
                    rk.Close();
                }
                rk = null;
            }
            catch (System.Security.SecurityException rex)
            {
                int x = rex.Message.Length;
            }
            catch (System.Exception)
            {
            }
            return szaReturn;
        }

        /// <summary>
        /// Convenience overload that fixes the value kind to String.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SetRegistryValue(RegistryKey rkRegHive, string szRegKey, string szRegValueName, object szRegValueData)
        {
            return SetRegistryValue(rkRegHive, szRegKey, szRegValueName, szRegValueData, Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// CreateSubKey opens the path for writing and creates it, including any missing
        /// intermediate keys, if needed; then the value is written. The result is true only when
        /// both steps finish; lack of write access, or data that cannot be stored as the requested
        /// kind, makes one of them throw and the method returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SetRegistryValue(RegistryKey rkRegHive, string szRegKey, string szRegValueName, object szRegValueData, RegistryValueKind RegValueKind)
        {
            bool bReturn = false;
            try
            {
                RegistryKey rk = rkRegHive;
                rk = rk.CreateSubKey(szRegKey);
                rk.SetValue(szRegValueName, szRegValueData, RegValueKind);
                rk.Close();
                rk = null;
                bReturn = true;
            }
            catch (System.Security.SecurityException)
            {
                // We don't have access
                bReturn = false;
            }
            catch (System.UnauthorizedAccessException)
            {
                // We don't have access
                bReturn = false;
            }
            catch (System.Exception)
            {
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Ensures the subkey path exists; CreateSubKey also opens a key that is already there, so
        /// the result is true for both a new and an existing key and false only when an exception
        /// is caught.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CreateRegistryKey(RegistryKey rkRegHive, string szRegKey)
        {
            bool bReturn = false;
            try
            {
                RegistryKey rk = rkRegHive;
                rk = rk.CreateSubKey(szRegKey);
                rk.Close();

                rk = null;
                bReturn = true;
            }
            catch (System.Security.SecurityException)
            {
                // We don't have access
                bReturn = false;
            }
            catch (System.Exception)
            {
                bReturn = false;
            }
            return bReturn;
        }


        //from http://msdn.microsoft.com/en-us/library/6sdess8a.aspx
        //Note: You must open the parent or ancestor of the key you want to delete with write access, 
        //or you get an exception.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool DeleteRegistryKey(RegistryKey rkRegHive, string szRegKey, bool recursive)
        {
            // When recursive is set, DeleteSubKeyTree removes the key and everything beneath it;
            // otherwise DeleteSubKey removes only a key with no subkeys and throws
            // InvalidOperationException if it has any. A missing key throws ArgumentException, and
            // every caught exception leaves the result false.
            bool bReturn = false;
            try
            {
                RegistryKey rk = rkRegHive;
                if (recursive)
                    rk.DeleteSubKeyTree(szRegKey);
                else
                    rk.DeleteSubKey(szRegKey);
                // Close is called on the caller's own key object, not on a subkey opened here, so
                // the caller's handle is closed after a successful delete.
                rk.Close();
                rk = null;
                bReturn = true;
            }
            catch (System.Security.SecurityException rex)
            {
                int x = rex.Message.Length;
                // We don't have access
            }
            catch (System.UnauthorizedAccessException)
            {
            }
            catch (System.Exception)
            {
            }
            return bReturn;
        }

        /// <summary>
        /// Deletes one named value from the subkey; DeleteValue throws ArgumentException when the
        /// value does not exist, so a missing value returns false, just as a missing key does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool DeleteRegistryValue(RegistryKey rkRegHive, string szRegKey, string szRegValueName)
        {
            bool bReturn = false;
            try
            {
                RegistryKey rk = rkRegHive;
                //open with read-write permissions
                rk = rk.OpenSubKey(szRegKey, true);
                if (rk != null)
                {
                    rk.DeleteValue(szRegValueName);
                    rk.Close();
                    rk = null;
                    bReturn = true;
                }
            }
            catch (System.Security.SecurityException rex)
            {
                int x = rex.Message.Length;
                // We don't have access
            }
            catch (System.UnauthorizedAccessException)
            {
                // We don't have access
            }
            catch (System.Exception)
            {
            }
            return bReturn;
        }

    }
}
