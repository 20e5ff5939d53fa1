/*
 * Scans fixed registry locations under LocalMachine and CurrentUser, treats each subkey or value
 * name found there as a CLSID, and turns it into a file path through FileSystemUtils, with extra
 * value lookups as fallbacks in one scanner. Each existing file is returned as a lowercased path
 * and, when the caller passes a list, also becomes an ASEPObject holding the CLSID, registry
 * details, a Disabled or Quarantined state and the registry key or value that backs it. A
 * non-empty MD5 string keeps only files with that hash, and an empty one keeps every file. Some
 * scanners also record entries whose CLSID leads to no existing file in a caller-supplied invalid
 * list. Shorter overloads pass an empty hash and null lists, so only paths are gathered, and any
 * exception stops the scan, is logged, and returns the paths found so far.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using calbeBex.Utilities;
using System.Runtime.CompilerServices;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
        /// <summary>
        /// Scans four roots, two under LocalMachine and two under CurrentUser, and treats each
        /// subkey name as a CLSID. The JIT never inlines methods marked NoInlining, so each scanner
        /// keeps its own stack frame. ASEPObjects and InvalidResourceObjectRegistryKeys are
        /// appended to in place and never reassigned here; passing null for either skips that
        /// output. Entries already appended stay in the caller's lists even if a later step throws.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEBHOs(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys)
        {
            // Paths are added without any duplicate check, so a file reached from two roots or two
            // CLSIDs appears twice, once for each hit.
            List<string> filePaths = new List<string>();

            try
            {
                // The roots are visited in insertion order, LocalMachine first and then
                // CurrentUser, and this order sets the order of the returned paths and objects.
                List<KeyValuePair<RegistryKey, string>> lstKeys = new List<KeyValuePair<RegistryKey, string>>();
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"4RpFX53hJ_fHYKDlt4Sln0ku92_fyJHRg_d4EOZQ.KUV_1W9aYotCCWF6DGLHGsz7Uuh_1Tkp9cH.l2YIpXhn66bxBxT6Tw")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"_Po3BOR8K_1VDOZQN4y4QYTLF8Z4fU87EqesXll7r53Vj_1Ke2_1ppndBQiHZ2jFWtiHMljeQF_fKgGcI68_1y2_0Zg8d8rFRsCIG1BY6NZoxQ4yqu9WekwG7S0pI.5nw")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, ParseER(@"zezk6gOuKEeRHGd_1XWrqutnPHvz1.9EUOeFXXmD_1euNECBhb9x__8_1_0Q4_1n65XUFzZamj6Z_0bcjGNJN28QX02ii60k0ae99hzniOMBysoT.AHe5Kk")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, ParseER(@"_8OcFN8FZeCaVDjTsSsQ2O7lp_1oMeRnhcEsxjXoTJ30msGbvCn3bGg.vMAFuzoE1EaEYn_1IGqU3XAZN92fKRgmPCF6LEviEHdZAO_0TmbvqesCZpX.8QJdEX")));

                // Each pair holds a hive handle and a subkey path relative to it; the two are
                // always used together when reading values or building resource keys.
                foreach (KeyValuePair<RegistryKey, string> typedRegRoot in lstKeys)
                {
                    RegistryKey regRoot = typedRegRoot.Key;
                    string regKey = typedRegRoot.Value;

                    // The subkey names under regKey are the CLSIDs to check; if enumerating
                    // throws, the catch below ends the whole scan, including any roots not yet
                    // visited.
                    String[] subKeyNames = RegistryUtils.EnumRegistryKeyNames(regRoot, regKey);
                    foreach (String subKeyName in subKeyNames)
                    {
                        // Skipping null names keeps getFilePathFromCLSID and the registry path
                        // concatenations from getting a null CLSID.
                        if (subKeyName != null)
                        {
                            // The CLSID becomes a file path; File.Exists returns false for a null
                            // or empty path, so an unresolvable CLSID takes the invalid branch
                            // rather than throwing.
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subKeyName);
                            if (File.Exists(filePath))
                            {
                                // Because && binds tighter than ||, this reads as (hash given and
                                // MD5 equal) or (no hash given), and short-circuiting means
                                // fileMD5 runs only when a hash was supplied. The comparison is
                                // exact ordinal string equality, so the caller's hash must match
                                // fileMD5's output in case and format. A null matchFileHash throws
                                // on .Length once an existing file is reached, and the catch then
                                // ends the scan.
                                if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                {
                                    // Paths are lowercased with the current culture before being
                                    // stored, so callers comparing them should lowercase their own
                                    // paths as well.
                                    filePaths.Add(filePath.ToLower());

                                    // A null list means the caller only wants paths, so no
                                    // ASEPObject is built and no registry values are read for
                                    // reporting.
                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject asepObject = new ASEPObject();
                                        asepObject.ASEP = ParseER(@"vysprZb3wmSutONt0_1URUnA_fTNwPVAi_1r.MLQgmc");
                                        asepObject.FilePath = filePath.ToLower();
                                        asepObject.DisplayName = subKeyName;
                                        asepObject.CLSID = subKeyName;
                                        asepObject.CLSIDName = getNamefromCLSID(subKeyName);
                                        // Data1 is read from the CLSID's own subkey, which is
                                        // regKey, the ParseER separator and the subkey name, using
                                        // an empty value name.
                                        asepObject.Data1 = RegistryUtils.GetRegistryValue(regRoot, regKey + ParseER(@"hFkVHOV.lx") + subKeyName, "");
                                        asepObject.Data2 = "";
                                        asepObject.Data3 = "";

                                        // Disabled comes from an add-on check keyed by the CLSID,
                                        // separate from the registry location that was scanned.
                                        if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subKeyName))
                                        {
                                            asepObject.State = ASEPObject.States.Disabled;
                                        }

                                        // The quarantine check runs after the disabled check, so
                                        // an item that is both ends up Quarantined. QuarantineGUID
                                        // is filled through out on every call, whether or not the
                                        // check succeeds.
                                        if (Quarantine.isQuarantinedASEP(ParseER(@"kvCwERT.TxXew.xYQMim"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                        {
                                            asepObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The resource key points at the CLSID's own subkey, so
                                        // any later action on this object targets that whole key
                                        // rather than a single value.
                                        asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"An4B7r.gVL_0DQpc") + subKeyName));

                                        ASEPObjects.Add(asepObject);
                                    }
                                }
                            }
                            else
                            {
                                // Reached only when the CLSID has no existing file. These entries
                                // skip the hash filter, since there is no file to hash.
                                if (InvalidResourceObjectRegistryKeys != null)
                                {
                                    InvalidResourceObjectRegistryKeys.Add(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"WnXOU3BMCv7_0houYDurEe") + subKeyName));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging here swallows the exception, so callers never see a failure; they only
                // get a possibly shorter list.
                Manager.logError(ParseER(@"rzLg6d4Pm3Q0fz9v8fVG81yJaLM4kBZN"), ParseER(@"sELzewChBI.XtSZRgoGf9oRJWjbJh4Xc.h_1AlctSrFzqkGcs_IhrjalyQLi70TOXzh7_1AChW0mtOBn6BSmr_1jee3dQoHpGArrIzpt6FZoJCOArFmtDBKC"), ParseER(@"D_1zSj4a3KTHoElvqBuk9V7HhxLR.mI7UELQOxJ49MTXSrXv.z.A4tETN"), ParseER(@"TQW7vhSZF4Dz_8wQnMHZzHqY7dx6F9jN_0.0UUdKkDtf6QEX7VPKBbmfPVkAk"), ex);
            }

            // Returns an empty list, never null, when nothing matched or the first step failed.
            return filePaths;
        }

        /// <summary>
        /// Paths-only form: an empty hash keeps every file, and the null ASEPObjects local makes
        /// the scanner build no objects.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEToolbars()
        {
            List<ASEPObject> ASEPObjects = null;
            return getIEToolbars("", ref ASEPObjects);
        }

        /// <summary>
        /// Forwards with a null invalid-values list, so entries whose file is missing are dropped
        /// without being recorded.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEToolbars(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;
            return getIEToolbars(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        /// <summary>
        /// Scans two LocalMachine locations, and here the CLSIDs are value names under regKey, not
        /// subkeys. Because of that, every registry reference is a ResourceObjectRegistryValue of
        /// root, key, name and data, not a whole key.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEToolbars(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            List<string> filePaths = new List<string>();

            try
            {
                List<KeyValuePair<RegistryKey, string>> lstKeys = new List<KeyValuePair<RegistryKey, string>>();

                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"7zmooXIiaAAIWQVgXQxHVfQljIffqJkcq1i8vpnMq._1ySuUdN7JdNw.hd2XxIlOOKYybIWAHlHsuvbwuVpny0oQY3duT2EHmLELVFEH8wmBYcgaO6tikv187ZvQZlvQ")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"7zffv4WopjNgpdwJNy9JfrfhOl5Odbah9PRQxuXMVU5iHi854NC02NNp6OSo_7zbcOc6Gruzitz8q79Reqe85A9AmXcibYb6PIs7Gu8aSczoZFLi0DNw.Iia74rUIw")));

                foreach (KeyValuePair<RegistryKey, string> typedRegRoot in lstKeys)
                {
                    RegistryKey regRoot = typedRegRoot.Key;
                    string regKey = typedRegRoot.Value;

                    // Value names, not subkey names, are enumerated, so each CLSID sits directly
                    // in regKey and no separator is added to the path.
                    String[] subValueNames = RegistryUtils.EnumRegistryValueNames(regRoot, regKey);
                    foreach (String subValueName in subValueNames)
                    {
                        if (subValueName != null)
                        {
                            // For example, a value named after a CLSID whose server file exists is
                            // kept, while one whose file was deleted goes to the invalid branch
                            // below.
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subValueName);
                            if (File.Exists(filePath))
                            {

                                // Same filter as the other scanners: an empty hash keeps every
                                // file, and a non-empty one keeps only files whose MD5 string
                                // matches exactly.
                                if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                {
                                    filePaths.Add(filePath.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject asepObject = new ASEPObject();
                                        asepObject.ASEP = ParseER(@"LRcoIfVHwkKlJznDClKx2L5Qe7MY.yPOC1Lum6zj2uapq84uGha8LGOuh1W");
                                        asepObject.FilePath = filePath.ToLower();
                                        asepObject.DisplayName = subValueName;
                                        asepObject.CLSID = subValueName;
                                        asepObject.CLSIDName = getNamefromCLSID(subValueName);
                                        // Data1 holds the data of the value whose name is the
                                        // CLSID, read straight from regKey.
                                        asepObject.Data1 = RegistryUtils.GetRegistryValue(regRoot, regKey, subValueName);
                                        asepObject.Data2 = "";
                                        asepObject.Data3 = "";

                                        if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subValueName))
                                        {
                                            asepObject.State = ASEPObject.States.Disabled;
                                        }

                                        // Runs after the disabled check, so Quarantined takes
                                        // precedence over Disabled for the reported state.
                                        if (Quarantine.isQuarantinedASEP(ParseER(@"xfdCACNdYC_1YBgKRp"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                        {
                                            asepObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The value's data is read a second time here, so the
                                        // resource copy is taken separately from Data1.
                                        asepObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(regRoot, regKey, subValueName, RegistryUtils.GetRegistryValue(regRoot, regKey, subValueName)));

                                        ASEPObjects.Add(asepObject);
                                    }
                                }
                            }
                            else
                            {
                                if (InvalidResourceObjectRegistryValues != null)
                                {
                                    // The invalid entry is built from regRoot and regKey, so it
                                    // names the location that was scanned for each root in
                                    // lstKeys.
                                    InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(regRoot, regKey, subValueName, RegistryUtils.GetRegistryValue(regRoot, regKey, subValueName)));

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null list from enumeration or a bad hash argument, is
                // logged and ends both roots' scans.
                Manager.logError(ParseER(@"SkGWXur6JtiD3GLkvmnyaQhLZwI1hh_0rTJK6Ddy36r_1Lodj9f_0mB.cpFFGNUr0YGdZR0VW_1t_0"), ParseER(@"30fm5nE1Ia4ypyPyEjEg7hq6RsBTm_1rXehxwsWGAb.Eu_7SmEc9HMBQNeO319o5RJXemczlKELWGtts"), ParseER(@"W2QY2.1iQHkflJw8yQYLuD5FNtANqnc_7uKIPM_8sHmlO1FfU.pVdr4.ol4HXb4VozlRcQz9CliaS3dgnVf"), ParseER(@"VQUET88EdriVrubEsGnTFwdKELUMSUrz5bz0EbGhzzKK9KWOcHFYmm4XmxpD3LHf9.AA7QdMh97Fhto"), ex);
            }

            // Holds only paths collected before any exception.
            return filePaths;
        }

        /// <summary>
        /// Paths-only form with an empty hash and no object output.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEExtensions()
        {
            List<ASEPObject> ASEPObjects = null;
            return getIEExtensions("", ref ASEPObjects);
        }

        /// <summary>
        /// Scans in two passes and has no invalid-entry output. The first pass reads subkeys under
        /// two LocalMachine roots and tries up to five ways to find a file for each. The second
        /// pass reads value names under two CurrentUser roots and tries only the direct CLSID
        /// lookup. For every hit, Data1 and Data2 record the hive name and the subkey path that was
        /// scanned.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEExtensions(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> filePaths = new List<string>();

            try
            {
                // First pass: subkey-based roots under LocalMachine, each subkey named by a CLSID.
                List<KeyValuePair<RegistryKey, string>> lstKeys = new List<KeyValuePair<RegistryKey, string>>();

                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"4_1lxYeADqs232g1icDrl.CCrf6XGQCHsxFLUT36UYkqH0ZiYcSU3GpulJQiUyZKF_79Z.HMhGPKuU5069W2fiAeBe7bx0WNotONMymCmGkQe.L16wGJW3Ffysg")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"LDU7fRwTlTbKwi9.q7y9FVN6aSkHk8tf7OAqy42wy_7q.BwcurZ0gQ#QyXjq4cNiUyesJ60KPg")));

                foreach (KeyValuePair<RegistryKey, string> typedRegRoot in lstKeys)
                {
                    RegistryKey regRoot = typedRegRoot.Key;
                    string regKey = typedRegRoot.Value;

                    // Each subkey name goes through the fallback chain below; the first stage that
                    // yields an existing file decides the path and the branch that records it.
                    String[] subKeyNames = RegistryUtils.EnumRegistryKeyNames(regRoot, regKey);
                    foreach (String subKeyName in subKeyNames)
                    {
                        if (subKeyName != null)
                        {

                            // Stage one resolves the subkey name itself as a CLSID; if it yields
                            // an existing file, the outer else branch records it and no later
                            // stage runs.
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subKeyName);
                            // Stages two and three read a named value from the CLSID's subkey and
                            // pass its data back through getFilePathFromCLSID, so that data is
                            // itself treated as a CLSID.
                            if (!File.Exists(filePath))
                            {
                                // A missing value leaves CodeBase as whatever GetRegistryValue
                                // returns for absence, and File.Exists then fails and moves on to
                                // the next stage.
                                string CodeBase = RegistryUtils.GetRegistryValue(regRoot, regKey + ParseER(@"vHYICbQ1Cji8qyO7NB1LGMkvy") + subKeyName, ParseER(@"HlGOSgfFyZFzYoh"));
                                filePath = FileSystemUtils.getFilePathFromCLSID(CodeBase);
                                if (!File.Exists(filePath))
                                {
                                    // Stage three follows the same pattern as stage two with a
                                    // different value name and separator string.
                                    CodeBase = RegistryUtils.GetRegistryValue(regRoot, regKey + ParseER(@"RJ8Vnv4yHlSXJ9p") + subKeyName, ParseER(@"olOuYd0USd"));
                                    filePath = FileSystemUtils.getFilePathFromCLSID(CodeBase);
                                    if (!File.Exists(filePath))
                                    {
                                        // Stages four and five read values whose data goes through
                                        // resolveFilePath, so that data is treated as a path
                                        // rather than a CLSID.
                                        string hklmCLSID = RegistryUtils.GetRegistryValue(regRoot, regKey + ParseER(@"O_78oF2Nk6d2pMyO53bsimtZbZ3yq") + subKeyName, ParseER(@"FxGd4uNQ_7geGmix"));
                                        filePath = FileSystemUtils.resolveFilePath(hklmCLSID);
                                        if (!File.Exists(filePath))
                                        {
                                            // Stage five is the last attempt; if its path does not
                                            // exist either, the subkey is skipped with nothing
                                            // recorded, since this method keeps no invalid list.
                                            string browserHelperObject = RegistryUtils.GetRegistryValue(regRoot, regKey + ParseER(@"GS3CwIohkCcHzSuETDXX7HAMt8.6tq5TGvBHQTzIzA") + subKeyName, ParseER(@"NyrRWOyb"));
                                            filePath = FileSystemUtils.resolveFilePath(browserHelperObject);

                                            // Only this innermost stage checks existence with an
                                            // if; stages one to four record through the else
                                            // branch of their failed check, so every recorded path
                                            // has passed File.Exists.
                                            if (File.Exists(filePath))
                                            {

                                                if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                                {
                                                    filePaths.Add(filePath.ToLower());

                                                    if (ASEPObjects != null)
                                                    {
                                                        ASEPObject asepObject = new ASEPObject();
                                                        asepObject.ASEP = ParseER(@"41LVJDbu3JSgULw3kk_0sDGPnCyMWwRi6EkJ_7jJsUYHz_8Pm2DyvFVDfL0LyiNjhsaJiqyfKDODzOWaLIF");
                                                        asepObject.FilePath = filePath.ToLower();
                                                        asepObject.DisplayName = subKeyName;
                                                        asepObject.CLSID = subKeyName;
                                                        asepObject.CLSIDName = getNamefromCLSID(subKeyName);
                                                        // Unlike the BHO and toolbar scanners, Data1 and
                                                        // Data2 store the hive name and scanned path rather
                                                        // than a registry value's data.
                                                        asepObject.Data1 = regRoot.Name.ToString();
                                                        asepObject.Data2 = regKey.ToString();
                                                        asepObject.Data3 = "";

                                                        if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subKeyName))
                                                        {
                                                            asepObject.State = ASEPObject.States.Disabled;
                                                        }

                                                        if (Quarantine.isQuarantinedASEP(ParseER(@"pq67e988OEiZ2tpJ"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                                        {
                                                            asepObject.State = ASEPObject.States.Quarantined;
                                                        }

                                                        asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"RPK0qAhQ4AFzRzbbN") + subKeyName));

                                                        ASEPObjects.Add(asepObject);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {

                                            // Stage four hit: the path came from resolveFilePath
                                            // on the value read at stage four; for example, when
                                            // the first three stages give missing files and this
                                            // value resolves to an existing file, the object is
                                            // built here.
                                            if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                            {
                                                filePaths.Add(filePath.ToLower());

                                                if (ASEPObjects != null)
                                                {
                                                    ASEPObject asepObject = new ASEPObject();
                                                    asepObject.ASEP = ParseER(@"uGSOmM4y4CTdwBmg6TdVr31oe7SZMl3hnLFAGQr8iLjFu7RsGyuF6flKEd13K3aG_1Foveb_0jOvKDZzIOn.kyYf59");
                                                    asepObject.FilePath = filePath.ToLower();
                                                    asepObject.DisplayName = subKeyName;
                                                    asepObject.CLSID = subKeyName;
                                                    asepObject.CLSIDName = getNamefromCLSID(subKeyName);
                                                    asepObject.Data1 = regRoot.Name.ToString();
                                                    asepObject.Data2 = regKey.ToString();
                                                    asepObject.Data3 = "";

                                                    if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subKeyName))
                                                    {
                                                        asepObject.State = ASEPObject.States.Disabled;
                                                    }

                                                    if (Quarantine.isQuarantinedASEP(ParseER(@"QPGcZ65CQD5lE282A6NTMbjH19Wz"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                                    {
                                                        asepObject.State = ASEPObject.States.Quarantined;
                                                    }

                                                    asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"Qt6WZ7u6wUngagsOoyKQtD8lClhIJIrsBrROjLw") + subKeyName));

                                                    ASEPObjects.Add(asepObject);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {

                                        // Stage three hit: stages one and two failed, and the
                                        // value read at stage three resolved as a CLSID to an
                                        // existing file.
                                        if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                        {
                                            filePaths.Add(filePath.ToLower());

                                            if (ASEPObjects != null)
                                            {
                                                ASEPObject asepObject = new ASEPObject();
                                                asepObject.ASEP = ParseER(@"W2NsO5Tm44IU.SlP7B_1Ico580FV5AFn6WGq5Ee");
                                                asepObject.FilePath = filePath.ToLower();
                                                asepObject.DisplayName = subKeyName;
                                                asepObject.CLSID = subKeyName;
                                                asepObject.CLSIDName = getNamefromCLSID(subKeyName);
                                                asepObject.Data1 = regRoot.Name.ToString();
                                                asepObject.Data2 = regKey.ToString();
                                                asepObject.Data3 = "";

                                                if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subKeyName))
                                                {
                                                    asepObject.State = ASEPObject.States.Disabled;
                                                }

                                                if (Quarantine.isQuarantinedASEP(ParseER(@"uq6tBeIQpYa1tiyvmltLBqh8a9la"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                                {
                                                    asepObject.State = ASEPObject.States.Quarantined;
                                                }

                                                asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"BgL_8pQYlVbHZWKYVQ7F56.8cX6YEZ__2VYBEgpiBNn3") + subKeyName));

                                                ASEPObjects.Add(asepObject);
                                            }
                                        }
                                    }
                                }
                                else
                                {

                                    // Stage two hit: the subkey name did not resolve, but the
                                    // first fallback value did. Each stage's branch passes its own
                                    // string to ParseER for the ASEP field and resource key.
                                    if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        filePaths.Add(filePath.ToLower());

                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject asepObject = new ASEPObject();
                                            asepObject.ASEP = ParseER(@"1zQYK7ngXIiZ3Ln9z1Uz1EJFPPa3i7JmpVeY2mlHjRAVL9fhZOlrk38wmXOqg_7n9Nb_1vfXd6L0LeuUvGAgym");
                                            asepObject.FilePath = filePath.ToLower();
                                            asepObject.DisplayName = subKeyName;
                                            asepObject.CLSID = subKeyName;
                                            asepObject.CLSIDName = getNamefromCLSID(subKeyName);
                                            asepObject.Data1 = regRoot.Name.ToString();
                                            asepObject.Data2 = regKey.ToString();
                                            asepObject.Data3 = "";

                                            if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subKeyName))
                                            {
                                                asepObject.State = ASEPObject.States.Disabled;
                                            }

                                            if (Quarantine.isQuarantinedASEP(ParseER(@"p.b1Uvy.g2BAHGaH9ej89xEgwcr"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                            {
                                                asepObject.State = ASEPObject.States.Quarantined;
                                            }

                                            asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"uVh7qfe3HtFaLy6cLYGEqY.udVC__1nnZQ4O2yChdk1") + subKeyName));

                                            ASEPObjects.Add(asepObject);
                                        }
                                    }
                                }
                            }
                            else
                            {

                                // Stage one hit: the subkey name resolved directly, which is the
                                // most direct case. The resource key still names the CLSID's
                                // subkey under the scanned root, like every other stage.
                                if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                {
                                    filePaths.Add(filePath.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject asepObject = new ASEPObject();
                                        asepObject.ASEP = ParseER(@"F7PhaRG7pTskNa__26l9wVW_2kZ0sTEp.QuKkrsk8FHyD_1UAEnXGwZT.m8TtXSHhX7sBcXyhWONdh_1Awkbu3BYwI7");
                                        asepObject.FilePath = filePath.ToLower();
                                        asepObject.DisplayName = subKeyName;
                                        asepObject.CLSID = subKeyName;
                                        asepObject.CLSIDName = getNamefromCLSID(subKeyName);
                                        asepObject.Data1 = regRoot.Name.ToString();
                                        asepObject.Data2 = regKey.ToString();
                                        asepObject.Data3 = "";

                                        if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subKeyName))
                                        {
                                            asepObject.State = ASEPObject.States.Disabled;
                                        }

                                        if (Quarantine.isQuarantinedASEP(ParseER(@"OWDKbWN8oWIOhXxFhJ"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                        {
                                            asepObject.State = ASEPObject.States.Quarantined;
                                        }

                                        asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"qkkef8_2KGvGONei8ETn6nZVHSs47yr73ery3LrTHOzd") + subKeyName));

                                        ASEPObjects.Add(asepObject);
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: lstKeys is replaced with two CurrentUser roots, whose CLSIDs are
                // value names rather than subkeys.
                lstKeys = new List<KeyValuePair<RegistryKey, string>>();
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, ParseER(@"PbsFQnSVGIX3ba5hRjHZM3B6R4qClfHQk725Yz0GLzES7u1edm8n63pNLwi4YBEdnL__8gB3cTakAlhB4f27KmltVuUeZzci9y9cCtqrnuV0dxHCfMAQKNFV1b_0vqSP7UeeQ._8KNazlMLdhca9J_7srh3.M")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, ParseER(@"oW7nzYcidV2Ff.nrp_1cyO2N5_0kvhWFcyO3#u7hfLG_8XRoVOQ.jnrSxnQF8TDKSTykX6M3k6q6yffxsj4DZU6gQsf2Ulk9QOf.6dWUOLypMXE.ep9jqUuxJfBbNqd.7pRqWop2YQ")));

                foreach (KeyValuePair<RegistryKey, string> typedRegRoot in lstKeys)
                {
                    RegistryKey regRoot = typedRegRoot.Key;
                    string regKey = typedRegRoot.Value;

                    // Entries here are value names in regKey; the first pass's fallback chain is
                    // not applied to them.
                    String[] subValueNames = RegistryUtils.EnumRegistryValueNames(regRoot, regKey);
                    foreach (String subValueName in subValueNames)
                    {
                        if (subValueName != null)
                        {
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subValueName);
                            // There is no else branch here, so value names with no existing file
                            // are dropped silently.
                            if (File.Exists(filePath))
                            {

                                if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                {
                                    filePaths.Add(filePath.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject asepObject = new ASEPObject();
                                        asepObject.ASEP = ParseER(@"ehAVx.l5UdJEjvvI9EW4Apul7_7sX3T3iBXYpVclVOfBSpJKEFZZQzm4MvHB5lMOV3b5NrVcrUZdWBwaIkh8G");
                                        asepObject.FilePath = filePath.ToLower();
                                        asepObject.DisplayName = subValueName;
                                        asepObject.CLSID = subValueName;
                                        asepObject.CLSIDName = getNamefromCLSID(subValueName);
                                        asepObject.Data1 = regRoot.Name.ToString();
                                        asepObject.Data2 = regKey.ToString();
                                        asepObject.Data3 = "";

                                        if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subValueName))
                                        {
                                            asepObject.State = ASEPObject.States.Disabled;
                                        }

                                        if (Quarantine.isQuarantinedASEP(ParseER(@"tNegf.m.uw85gOMOc4rtETdlei3nMWwAUikKkjmTuM3FGzMr9Cs8ZDGry66mM"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                        {
                                            asepObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // Although the CLSID here is a value name, the object
                                        // records a key path built from regKey, a separator and
                                        // that name, not a ResourceObjectRegistryValue.
                                        asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"zu.7sdW4MI0aDdGzsCfXY27DFkNIIq__7eLXuNJ.9B26_</uBUOj7O1.syP2f7cipRD7wP40IU1M1jtWK6lYvGHNZhzBk") + subValueName));

                                        ASEPObjects.Add(asepObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // One catch covers both passes, so a failure in the first pass means no
                // CurrentUser root is scanned.
                Manager.logError(ParseER(@"flBvndfhfRS8q_5w4d32H_3ZYnZlZhB.o.YOdfev_1A6Q.MNZnBH8S7yrw4_8VT4aTceCl"), ParseER(@"CidM1poj7OgM5.yXRlcoFZS1eptGl.NC#2ocwX.V04rvNJCfIdR"), ParseER(@"HejLbBg6PiZxVNe2uaeL_3.4L5D1ehUZRtivoVCfIo432eqK1yZn"), ParseER(@"fovQZ_2iOL5Dl3jJKUggmcx45_0lr.B6rj_7boVBRE3F9a1PGcyznfwk5SF9QqGItIIJLntfHXhhIbUcKiw"), ex);
            }

            // Paths from both passes, first-pass paths first, with no duplicate removal.
            return filePaths;
        }

        /// <summary>
        /// Paths-only form with an empty hash and no object output.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEExplorerBars()
        {
            List<ASEPObject> ASEPObjects = null;
            return getIEExplorerBars("", ref ASEPObjects);
        }

        /// <summary>
        /// Forwards with a null invalid list, so explorer-bar entries with missing files go
        /// unrecorded.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEExplorerBars(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys = null;
            return getIEExplorerBars(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryKeys);
        }

        /// <summary>
        /// Scans two LocalMachine and two CurrentUser roots and handles each subkey as a CLSID. It
        /// builds objects and invalid entries the same way as the subkey-based scanner above, but
        /// Data1 and Data2 store the hive name and scanned path.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEExplorerBars(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys)
        {
            List<string> filePaths = new List<string>();

            try
            {
                List<KeyValuePair<RegistryKey, string>> lstKeys = new List<KeyValuePair<RegistryKey, string>>();
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"bYbiErETGmhcgeIVlh6YZRxP85j5bzuHTpRln7UV36wWAbnuU95KNpJPd_0_7b89Q3PR7enOdNZds1YmzkbD._1ob")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, ParseER(@"qELYuRp#vwadBYEb#wtDSNKiI0CP7HrASMU3QA0HNj6lmnE6Rz.TbQIK1vhLzYr5vBqTOI.FTyIo4M2Nf8w#BgyU71tENCzzzEv77.iR#IXwCC6si7nFvhlBBSA")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, ParseER(@"s6FBXw3LCqQJ0S_2fkKsW2WgThDgLedr13yextnk3hP7zfpPt_1E4KS.nr39vmPgCDFIQH7V_2lJJiIYM1icmB#XnX_7FGWyYdC7lfVMhlAhFnxDB_7janhV0OaoIS")));
                lstKeys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, ParseER(@"LZhStpTX88bhP9XIMDWYZld315t9HQzI.FrK_25QpOvNtlTaeGZ5jSRxFhbI0MNIhO3J7K.Rfut_1pdJSehZmy8#FSBHfbdaMPJranyeioYt0Hye_7zYE_7KssT")));

                foreach (KeyValuePair<RegistryKey, string> typedRegRoot in lstKeys)
                {
                    RegistryKey regRoot = typedRegRoot.Key;
                    string regKey = typedRegRoot.Value;

                    // EnumRegistryKeyNames is called, so subValueNames holds subkey names despite
                    // its name, and resource paths append it after a separator.
                    String[] subValueNames = RegistryUtils.EnumRegistryKeyNames(regRoot, regKey);
                    foreach (String subValueName in subValueNames)
                    {
                        if (subValueName != null)
                        {
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subValueName);
                            if (File.Exists(filePath))
                            {

                                if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash || matchFileHash.Length == 0)
                                {
                                    filePaths.Add(filePath.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject asepObject = new ASEPObject();
                                        asepObject.ASEP = ParseER(@"_7LQ0XtVfIGFCk.Vl2_8JE4yu1zMRW0iLmAWlHGGpjsGhQ51uV6ElCk1GV_7Gb_8AH7fpRv4xDOWupwibvetj82v");
                                        asepObject.FilePath = filePath.ToLower();
                                        asepObject.DisplayName = subValueName;
                                        asepObject.CLSID = subValueName;
                                        asepObject.CLSIDName = getNamefromCLSID(subValueName);
                                        asepObject.Data1 = regRoot.Name.ToString();
                                        asepObject.Data2 = regKey.ToString();
                                        asepObject.Data3 = "";

                                        if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subValueName))
                                        {
                                            asepObject.State = ASEPObject.States.Disabled;
                                        }

                                        if (Quarantine.isQuarantinedASEP(ParseER(@"5kNoTwnXh2EJ5AHxAR94U0P7urYS4r6jS2QUmk3_7pg1TI_2_2mLaUHx0NHaXPosCth9kTDwbvN.IYi.xF"), asepObject.FilePath, out asepObject.QuarantineGUID))
                                        {
                                            asepObject.State = ASEPObject.States.Quarantined;
                                        }

                                        asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"zg_7WWg0qlokJ65Ku.X_7OoBwHlCQ.FV2DyT2t4gCe__7n7hQ1ALP") + subValueName));

                                        ASEPObjects.Add(asepObject);
                                    }
                                }
                            }
                            else
                            {
                                // Invalid entries are added only here, for CLSIDs whose file is
                                // missing, and they point at the CLSID's subkey under the scanned
                                // root.
                                if (InvalidResourceObjectRegistryKeys != null)
                                {
                                    InvalidResourceObjectRegistryKeys.Add(new ResourceObjectRegistryKey(regRoot, regKey + ParseER(@"5Ht4yoROXxdGd_1Ar2f0v.G8cQXmPHBF8jFDv7FSR.29ZM8Ca.SgQe") + subValueName));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Apart from the first, every argument passed to ParseER here is an empty literal,
                // and ex is passed through for logging.
                Manager.logError(ParseER(@"Z.wkT53b6GoHgw2AqKGfv0wBQLET3WFe.4_"), ParseER(@""), ParseER(@""), ParseER(@""), ex);
            }

            // Returns the paths collected before any exception, in root order.
            return filePaths;
        }

        /// <summary>
        /// Paths-only form: empty hash and a null object list, so nothing but paths is collected.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEPluginExtensions()
        {
            List<ASEPObject> ASEPObjects = null;
            return getIEPluginExtensions("", ref ASEPObjects);
        }

        /// <summary>
        /// Forwards to the three-argument overload with a null invalid-key list, so entries whose
        /// file is missing are not recorded.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> getIEPluginExtensions(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // The local null is passed by ref because the target overload takes the list by ref,
            // and a null local reports nothing.
            List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys = null;
            return getIEPluginExtensions(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryKeys);
        }

    }
}
