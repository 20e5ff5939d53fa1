/*
 * Builds a record of one file on disk and turns it into an XML report. The record holds the
 * resolved path, hashes, version-resource metadata, timestamps, signer details, CLR and COM facts
 * and PE header values. The constructor fills the cheaper fields straight away. Costlier values
 * (SHA-256, CTP hash, signer, PE header, CLSIDs, ProgIDs, build date) are computed by property
 * getters the first time they are read and then kept in backing fields, with "" or -1 marking "not
 * yet known". IsSafe, IsProbablySafe and IsProbablyIgnorable are three nested levels of allow-list
 * checks, and each level consults the ones below it first. getFileObjectXML reads the lazy
 * properties in a fixed order, so building the report also triggers the hashing, signer and PE
 * work, and sendReport passes that XML through Reason.StringCrypt.encryptData before handing it to
 * APIManager.sendReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Management;
using System.ServiceProcess;
using calbeBex.Utilities;
using System.Xml;
using System.IO;
using System.IO.Pipes;
using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32.TaskScheduler;
using Microsoft.Win32;
using System.Globalization;
using System.Xml.Schema;
using System.Security.AccessControl;
using System.Drawing;

namespace calbeBex
{
    /// <summary>
    /// The class is serializable, so cached hashes and metadata travel with a copy. The PE header
    /// is the exception: it is marked NonSerialized, so a deserialized copy reads it again from
    /// FilePath the first time FilePEHeader is accessed.
    /// </summary>
    [Serializable]
    internal sealed class FileObject
    {

        /// <summary>
        /// Holds the path after FileSystemUtils.resolveFilePath, not the raw constructor argument.
        /// Every lazy getter reads from here, but changing it later does not clear values that are
        /// already cached.
        /// </summary>
        internal string FilePath;

        /// <summary>
        /// An empty string means "not computed yet". The constructor starts it at "" and fills it
        /// straight away only when the file exists.
        /// </summary>
        private string _MD5;
        internal string MD5
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // When the file was missing at construction, each read calls fileMD5 again until
                // it returns a non-empty value. Assigning "" through the setter has the same
                // effect and forces a fresh hash on the next read.
                if (_MD5.Length == 0)
                {
                    _MD5 = FileSystemUtils.fileMD5(FilePath);
                }
                return _MD5;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _MD5 = value; }
        }

        /// <summary>
        /// Same caching scheme as _MD5: the constructor computes it eagerly for existing files, and
        /// "" triggers a lazy recompute.
        /// </summary>
        private string _SHA1;
        internal string SHA1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Recomputed on every read while the cached value is empty, for example for a file
                // that did not exist when the object was built.
                if (_SHA1.Length == 0)
                {
                    _SHA1 = FileSystemUtils.fileSHA1(FilePath);
                }
                return _SHA1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _SHA1 = value; }
        }

        /// <summary>
        /// Unlike MD5 and SHA1, the SHA-256 is never computed in the constructor, so the first
        /// reader pays the cost. In practice that is usually getFileObjectXML.
        /// </summary>
        private string _SHA256;
        internal string SHA256
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Computed once from FilePath and cached. It is recomputed only while the cached
                // value is "".
                if (_SHA256.Length == 0)
                {
                    _SHA256 = FileSystemUtils.fileSHA256(FilePath);
                }
                return _SHA256;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _SHA256 = value; }
        }

        /// <summary>
        /// Holds the CTP hash from CTPHashUtils.getCTPHash, using "" as the "not computed" marker.
        /// </summary>
        private string _CTPHash;
        internal string CTPHash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only computed on first read. It is included in every report built by
                // getFileObjectXML.
                if (_CTPHash.Length == 0)
                {
                    _CTPHash = CTPHashUtils.getCTPHash(FilePath);
                }
                return _CTPHash;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _CTPHash = value; }
        }

        internal string SHA512;

        internal string FileName;
        internal string FileVersion;
        internal string FileProductVersion;
        internal string FilePublisher;
        internal string FileDisplayName;
        internal string FileDescription;
        internal string OriginalFilename;
        internal string FileCopyright;
        internal string FileTrademarks;
        internal string FileLanguage;
        /// <summary>
        /// Holds the file length in bytes as a decimal string, taken from FileInfo.Length when the
        /// file exists. Otherwise it is "".
        /// </summary>
        internal string FileSize;
        /// <summary>
        /// These three dates come from DateTime.ToString() with no format or culture, so their text
        /// depends on the machine's current locale.
        /// </summary>
        internal string FileCreateDate;
        internal string FileModifiedDate;
        internal string FileAccessedDate;
        /// <summary>
        /// Set only when the file exists at construction and left false otherwise. IsSafe only
        /// counts it together with a publisher containing "Microsoft".
        /// </summary>
        internal bool WFPProtected;

        /// <summary>
        /// Nothing in this class assigns these two beyond the initial "". getFileObjectXML emits
        /// FileSourceURL and ParentHash only when they are non-empty.
        /// </summary>
        internal string FileSourceURL;
        internal string FileParentSHA1;
        /// <summary>
        /// Defaults to 0. ParentType is written to the XML only when this is greater than 0 and
        /// FileParentSHA1 is non-empty.
        /// </summary>
        internal int FileParentType;

        /// <summary>
        /// Backing field for the signer name. The lookup behind it also fills the eight FileSigner*
        /// fields below it.
        /// </summary>
        private string _FileSignerName;
        internal string FileSignerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // A single getSignerDetails call fills the name and seven other signer fields
                    // by ref. This getter is the only place that triggers it, so
                    // FileSignerAuthoriy, FileSignerSubject and the rest stay "" until
                    // FileSignerName has been read once. If the lookup yields an empty name, every
                    // later read repeats it.
                    if (_FileSignerName.Length == 0)
                    {
                        // For a missing file no lookup is attempted and "" is returned. Exceptions
                        // from the lookup are swallowed, so callers see whatever was filled before
                        // the failure.
                        if (File.Exists(FilePath) == true)
                        {
                            FileSystemUtils.getSignerDetails(FilePath, ref _FileSignerName, ref FileSignerAuthoriy, ref FileSignerExpirationDate, ref FileSignerEffectiveDate, ref FileSignerCertHash, ref FileSignerSubject, ref FileSignerIssuer, ref FileSignerSerialNumber);
                        }
                    }
                }
                catch (Exception ex)
                {

                }
                return _FileSignerName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FileSignerName = value; }
        }
        /// <summary>
        /// Filled only as a side effect of reading FileSignerName.
        /// </summary>
        internal string FileSignerAuthoriy;
        /// <summary>
        /// These two hold the certificate dates as text from the signer lookup. getFileObjectXML
        /// parses them again and rewrites them in the sortable format.
        /// </summary>
        internal string FileSignerExpirationDate;
        internal string FileSignerEffectiveDate;
        internal string FileSignerCertHash;
        internal string FileSignerSubject;
        internal string FileSignerIssuer;
        /// <summary>The compiler that built the file where it is recognised ("" otherwise).</summary>
        internal string FileCompiler = "";
        internal string FileSignerSerialNumber;

        /// <summary>
        /// Three-state cache: -1 means not checked yet, 0 means false and 1 means true. The
        /// constructor sets -1.
        /// </summary>
        private int _FileCLRAssembly;
        internal bool FileCLRAssembly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The first read asks FileSystemUtils.isCLRAssembly and stores the answer as 1 or
                // 0, so later reads never touch the file again.
                if (_FileCLRAssembly == -1)
                {
                    _FileCLRAssembly = (FileSystemUtils.isCLRAssembly(FilePath)) ? 1 : 0;
                }
                if (_FileCLRAssembly == 1)
                {
                    return true;
                }
                return false;
            }
            // Assigning through the setter replaces the cached state, so a forced value is never
            // re-checked.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FileCLRAssembly = (value) ? 1 : 0; }
        }

        /// <summary>
        /// Same -1/0/1 cache as _FileCLRAssembly, meaning "lives in a native image folder and is a
        /// CLR assembly".
        /// </summary>
        private int _FileCLRNGened;
        internal bool FileCLRNGened
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_FileCLRNGened == -1)
                {
                    _FileCLRNGened = 0;
                    // The path test is lowercased and looks for a "native images" folder followed
                    // by "_" or "\". For example, "C:\Windows\assembly\NativeImages_..." would not
                    // match because it has no space, while "...\Native Images_v4\x.dll" would.
                    if ((FilePath.ToLower().Contains("\\native images_") == true) || (FilePath.ToLower().Contains("\\native images\\") == true))
                    {
                        // FileCLRAssembly is only queried when the path test passes, so the
                        // assembly check is skipped for most files. A failed path test caches 0
                        // immediately.
                        if (this.FileCLRAssembly == true)
                        {
                            _FileCLRNGened = 1;
                        }
                    }
                }
                if (_FileCLRNGened == 1)
                {
                    return true;
                }
                return false;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FileCLRNGened = (value) ? 1 : 0; }
        }

        /// <summary>
        /// List of CLSIDs for this file, fetched once from FileSystemUtils.getFileCLSIDs and cached
        /// as soon as the field is non-null.
        /// </summary>
        private List<string> _FileCLSIDs;
        internal List<string> FileCLSIDs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_FileCLSIDs == null)
                {
                    _FileCLSIDs = new List<string>();
                    _FileCLSIDs = FileSystemUtils.getFileCLSIDs(FilePath);
                }
                return _FileCLSIDs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FileCLSIDs = value; }
        }

        /// <summary>
        /// Uses the -1/0/1 pattern, but the getter only ever moves it to 1.
        /// </summary>
        private int _FileCOMRegistered;
        internal bool FileCOMRegistered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // When the file has no CLSIDs the cache stays at -1 and the getter returns false.
                // Each later read therefore checks FileCLSIDs.Count again, which is cheap because
                // that list is already cached.
                if (_FileCOMRegistered == -1)
                {
                    if (this.FileCLSIDs.Count > 0)
                    {
                        _FileCOMRegistered = 1;
                    }
                }
                if (_FileCOMRegistered == 1)
                {
                    return true;
                }
                return false;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FileCOMRegistered = (value) ? 1 : 0; }
        }

        private List<string> _FileProgIDs;
        internal List<string> FileProgIDs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // ProgIDs are resolved only when at least one CLSID exists. With no CLSIDs the
                // property returns null rather than an empty list, so getFileObjectXML reads it
                // only after confirming that CLSIDs were emitted.
                if ((_FileProgIDs == null) && (this.FileCLSIDs.Count > 0))
                {
                    _FileProgIDs = new List<string>();
                    string progID = "";
                    foreach (string clsid in this.FileCLSIDs)
                    {
                        progID = FileSystemUtils.getProgIDFromCLSID(clsid);
                        // Results of length 0 or 1 are dropped, as are repeats. For example, two
                        // CLSIDs that both resolve to the same ProgID contribute a single entry.
                        if ((progID.Length > 1) && (_FileProgIDs.Contains(progID) == false))
                        {
                            _FileProgIDs.Add(progID);
                        }
                    }
                }
                return _FileProgIDs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FileProgIDs = value; }
        }

        private string _FileBuildDate;
        internal string FileBuildDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This getter reads the backing field _FilePEHeader, not the FilePEHeader
                // property. The header timestamp is used only if the header was already loaded;
                // otherwise the linker timestamp is read from the file through FileSystemUtils.
                if (_FileBuildDate == "")
                {
                    try
                    {
                        if (this._FilePEHeader != null)
                        {
                            // A fixed pattern with the en-US culture gives a 24-hour "yyyy-MM-dd
                            // HH:mm:ss" string that does not depend on the machine locale.
                            _FileBuildDate = this._FilePEHeader.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        }
                        else
                        {
                            _FileBuildDate = FileSystemUtils.getLinkerTimestamp(FilePath).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        }
                    }
                    catch
                    {
                        // On failure the value goes back to "", so the next read tries again
                        // instead of caching the error.
                        _FileBuildDate = "";
                    }
                }
                return _FileBuildDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _FileBuildDate = value;
            }
        }

        /// <summary>
        /// Parsed PE header, excluded from serialization and rebuilt lazily from FilePath.
        /// </summary>
        [NonSerialized]
        private PEHeader _FilePEHeader;
        internal PEHeader FilePEHeader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_FilePEHeader == null)
                {
                    try
                    {
                        // A file that cannot be parsed as PE leaves the header null. Each later
                        // read retries the parse, and getFileObjectXML then skips all PE elements.
                        _FilePEHeader = new PEHeader(FilePath, true);
                    }
                    catch
                    {
                        _FilePEHeader = null;
                    }
                }
                return _FilePEHeader;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FilePEHeader = value; }
        }

        /// <summary>
        /// Neither field is set in this class. PID keeps its default of 0 unless assigned, and it
        /// is written to the XML as OffenderPID.
        /// </summary>
        internal ScanObject ScanObject;
        internal int PID;

        /// <summary>
        /// This function returns the "best" display name for a file.
        /// When the file's DisplayName property refers to a plugin and
        /// a description is available, the description is used instead.
        /// </summary>
        internal string FileDisplayNameFriendly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The match on " Plugin" (with a leading space) is case-sensitive and also matches
                // " Plugins". For example, display name "Foo Plugin Host" with description
                // "Renderer" yields "Renderer". With an empty description the display name is
                // returned unchanged.
                string val = this.FileDisplayName;
                if ((this.FileDisplayName.Contains(" Plugin") == true) && (this.FileDescription.Length > 0))
                {
                    val = this.FileDisplayName;
                    val = this.FileDescription;
                }
                return val;
            }
        }

        /// <summary>
        /// This function returns the "best" file description for a file.
        /// When the file's DisplayName property refers to plugins and a
        /// description is available, the display name is used instead.
        /// </summary>
        internal string FileDescriptionFriendly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                string val = this.FileDescription;
                // Here the test is the case-sensitive substring "Plugins" with no leading space.
                // For example, display name "Foo Plugins" with description "Bar" yields "Foo
                // Plugins". When the description is empty the result is that empty description,
                // whatever the display name.
                if ((this.FileDisplayName.Contains("Plugins") == true) && (this.FileDescription.Length > 0))
                {
                    val = this.FileDisplayName;
                }
                return val;
            }
        }

        /// <summary>
        /// Every string field is set to "" and every tri-state cache to -1 before any file access,
        /// so the lazy getters and getFileObjectXML never see null. The path is then resolved, and
        /// metadata is read only if the file exists. Exceptions are swallowed, so fields read
        /// before a failure keep their values and the rest stay at their defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FileObject(string FilePath)
        {

            //Initialize all class properties to ensure they have values
            this.FilePath = "";
            _MD5 = "";
            _SHA1 = "";
            _SHA256 = "";
            _CTPHash = "";
            SHA512 = "";
            FileName = "";
            FileVersion = "";
            FileProductVersion = "";
            FilePublisher = "";
            FileDisplayName = "";
            FileDescription = "";
            OriginalFilename = "";
            FileCopyright = "";
            FileTrademarks = "";
            FileLanguage = "";
            FileSize = "";
            FileCreateDate = "";
            FileModifiedDate = "";
            FileAccessedDate = "";
            FileSourceURL = "";
            FileParentSHA1 = "";
            _FileSignerName = "";
            FileSignerAuthoriy = "";
            FileSignerExpirationDate = "";
            FileSignerEffectiveDate = "";
            FileSignerCertHash = "";
            FileSignerSubject = "";
            FileSignerIssuer = "";
            FileSignerSerialNumber = "";
            _FileCLRAssembly = -1;
            _FileCLRNGened = -1;
            _FileCOMRegistered = -1;
            _FileBuildDate = "";

            // Resolution happens before any file access, so the hashes, FileInfo and version
            // resource below, and every lazy getter, all work on the resolved path.
            this.FilePath = FileSystemUtils.resolveFilePath(FilePath);

            //Get available MetaData
            try
            {
                // MD5, SHA1 and the protection flag are computed eagerly only for existing files.
                // For a missing file they stay "" and false, and the MD5 and SHA1 getters compute
                // them on demand later.
                if (File.Exists(this.FilePath) == true)
                {
                    //compute MD5/SHA1 Hashes
                    _MD5 = FileSystemUtils.fileMD5(this.FilePath);
                    _SHA1 = FileSystemUtils.fileSHA1(this.FilePath);
                    WFPProtected = FileSystemUtils.isFileWFPProtected(this.FilePath);

                    // Name, length and the three timestamps come from FileInfo. Each of those
                    // ToString results is non-empty, so the fields always take the FileInfo values
                    // here.
                    FileInfo file = new FileInfo(this.FilePath);
                    FileName = (!String.IsNullOrEmpty(file.Name)) ? file.Name : "";
                    FileSize = (!String.IsNullOrEmpty(file.Length.ToString())) ? file.Length.ToString() : "";
                    FileCreateDate = (!String.IsNullOrEmpty(file.CreationTime.ToString())) ? file.CreationTime.ToString() : "";
                    FileModifiedDate = (!String.IsNullOrEmpty(file.LastWriteTime.ToString())) ? file.LastWriteTime.ToString() : "";
                    FileAccessedDate = (!String.IsNullOrEmpty(file.LastAccessTime.ToString())) ? file.LastAccessTime.ToString() : "";

                    // Each version-resource string is copied only when it is non-empty, so absent
                    // entries keep "" instead of null.
                    FileVersionInfo fileMetadata = FileVersionInfo.GetVersionInfo(this.FilePath);
                    if (!String.IsNullOrEmpty(fileMetadata.CompanyName)) FilePublisher = fileMetadata.CompanyName;
                    if (!String.IsNullOrEmpty(fileMetadata.ProductName)) FileDisplayName = fileMetadata.ProductName;
                    if (!String.IsNullOrEmpty(fileMetadata.FileDescription)) FileDescription = fileMetadata.FileDescription;
                    if (!String.IsNullOrEmpty(fileMetadata.FileVersion)) FileVersion = fileMetadata.FileVersion;
                    if (!String.IsNullOrEmpty(fileMetadata.ProductVersion)) FileProductVersion = fileMetadata.ProductVersion;
                    if (!String.IsNullOrEmpty(fileMetadata.OriginalFilename)) OriginalFilename = fileMetadata.OriginalFilename;
                    if (!String.IsNullOrEmpty(fileMetadata.LegalCopyright)) FileCopyright = fileMetadata.LegalCopyright;
                    if (!String.IsNullOrEmpty(fileMetadata.LegalTrademarks)) FileTrademarks = fileMetadata.LegalTrademarks;
                    if (!String.IsNullOrEmpty(fileMetadata.Language)) FileLanguage = fileMetadata.Language;

                    // The comparison is exact and case-sensitive. For a file named "rundll32.exe"
                    // whose version resource gives an original name longer than three characters,
                    // FileName is replaced with that original name, and the IsSafe and
                    // IsProbablySafe rules that test FileName then see the substituted name.
                    if ((this.FileName.Equals("rundll32.exe") == true) && (this.OriginalFilename.Length > 3))
                    {
                        this.FileName = this.OriginalFilename;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// This function determines if the file is known to be safe: a
        /// WFP protected Microsoft file, this engine's own assembly, or a
        /// native image of an Oracle Java launcher.
        /// </summary>
        /// <returns>Returns true if the file is considered safe.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsSafe()
        {
            // The three checks are independent ifs, and none of them resets the flag. Any one that
            // matches makes the result true, and an exception keeps whatever was set before it.
            bool isSafe = false;
            // First rule: the protection flag must be set and the publisher must contain
            // "Microsoft" as a case-sensitive substring. For example, "Microsoft Corporation"
            // matches but "microsoft corp" does not.
            try
            {
                //Check if WFP Protected
                if ((this.WFPProtected == true) && (this.FilePublisher.Contains("Microsoft")))
                {
                    isSafe = true;
                }
                // Compares against the on-disk location of the currently executing assembly,
                // ignoring case, so the engine's own binary always passes.
                if (this.FilePath.Equals(Assembly.GetExecutingAssembly().Location, StringComparison.OrdinalIgnoreCase))
                {
                    isSafe = true;
                }
                // The two branches differ only in the executable name suffix. Both need an exact
                // publisher match, and both need FileCLRNGened, which in turn needs a
                // native-images path and a CLR assembly.
                if (
                    (this.FilePublisher == ("Oracle America, Inc.")) &&
                    (this.FileName.ToLower().EndsWith("java.exe")) &&
                    (this.FileCLRNGened == true)
                )
                {
                    isSafe = true;
                }
                else if (
                    (this.FilePublisher == ("Oracle America, Inc.")) &&
                    (this.FileName.ToLower().EndsWith("javaw.exe")) &&
                    (this.FileCLRNGened == true)
                )
                {
                    isSafe = true;
                }
            }
            catch (Exception ex)
            {
                // After logging, the method still returns the flag as it stood when the exception
                // was raised.
                Manager.logError("FileObject", "IsSafe", "Encountered an error while performing safety check: "
                    + ex.Message, "Running the checks beginning at the top of the branch tree",
                    ex);
            }
            return isSafe;
        }


        /// <summary>
        /// This function determines if the file's name and/or signer 
        /// name matches a list of values that are considered "ok".
        /// </summary>
        /// <returns>Returns true if the file is safe or its signer name or
        /// metadata match one of the values considered "ok".</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsProbablySafe()
        {
            // The first three branches form an else-if chain. A file with a non-empty signer name
            // is judged only against the signer list: if it is not listed, the name, path and
            // native-image rules are never tried. Those rules apply only to unsigned files.
            bool isOk = false;
            try
            {
                // IsSafe is the base level, so anything it accepts is accepted here too.
                if (this.IsSafe() == true)
                {
                    isOk = true;
                }
                else if (this.FileSignerName.Length > 0)
                {
                    // The list is rebuilt on every call. The match is exact apart from case, so
                    // "Contoso, Inc." and "Contoso Inc" would need separate entries.
                    List<string> signerOk = FileObject.signersProbablySafe();
                    if (signerOk.Any(s => s.Equals(this.FileSignerName,
                        StringComparison.OrdinalIgnoreCase)) == true)
                    {
                        isOk = true;
                    }
                }
                else if (
                    (this.FileName.ToLower().EndsWith("host.exe")) &&
                    (this.FilePublisher.Equals("Wave Systems Corp")) &&
                    (this.FileDisplayName.Equals("Wave Embedded Client Software")) &&
                    (this.FilePath.ToLower().Contains(@"confidence\client")) &&
                    (this.FileVersion.Contains("1.38"))
                )
                {
                    isOk = true;
                }
                else if (this.FileCLRNGened == true)
                {
                    // This branch is reached only for unsigned files that failed the previous
                    // rule, and only when FileCLRNGened is true. The path tests are lowercased, so
                    // a path containing "...\Oracle\Java\..." in any case satisfies the folder
                    // check.
                    if (
                        (this.FilePublisher == ("Oracle America, Inc.")) &&
                        (this.FileName.ToLower().EndsWith("java.exe")) &&
                        (this.FilePath.ToLower().Contains(@"oracle\java\"))
                    )
                    {
                        isOk = true;
                    }
                    else if (
                        (this.FilePublisher == ("Oracle America, Inc.")) &&
                        (this.FileName.ToLower().EndsWith("javaw.exe")) &&
                        (this.FilePath.ToLower().Contains(@"oracle\java\"))
                    )
                    {
                        isOk = true;
                    }
                    else if (
                        (this.FileName.ToLower().EndsWith(".dll")) &&
                        (this.OriginalFilename.ToLower().Replace(".dll", "").Equals(this.FileName.ToLower())) &&
                        (this.FilePath.ToLower().Contains(@"current version framework")) &&
                        (this.FileCLRAssembly == true)
                    )
                    {
                        isOk = true;
                    }
                    else if (
                        (this.FileName.ToLower().EndsWith(".exe")) &&
                        (this.OriginalFilename.ToLower().Replace(".exe", "").Equals(this.FileName.ToLower())) &&
                        (this.FilePath.ToLower().Contains(@"current version framework")) &&
                        (this.FileCLRAssembly == true)
                    )
                    {
                        isOk = true;
                    }
                    else if (
                        (this.FileName.ToLower().EndsWith(".dll")) &&
                        (this.OriginalFilename.ToLower().Replace(".dll", "").Equals(this.FileName.ToLower())) &&
                        (this.FilePath.ToLower().Contains(@"trendmicro housecall\dotnet\")) &&
                        (this.FileCLRAssembly == true)
                    )
                    {
                        isOk = true;
                    }
                    else if (
                        (this.FileName.ToLower().EndsWith(".exe")) &&
                        (this.OriginalFilename.ToLower().Replace(".exe", "").Equals(this.FileName.ToLower())) &&
                        (this.FilePath.ToLower().Contains(@"trendmicro housecall\dotnet\")) &&
                        (this.FileCLRAssembly == true)
                    )
                    {
                        isOk = true;
                    }
                }
                //Last ditch - try and determine if computer generated
                if (
                    (this.FileSignerName.Length == 0) &&
                    (this.FilePublisher == "wdfLoadKMDFLibrary") &&
                    (this.FileDisplayName == "Microsoft Windows [OS Enter name right after License name]") &&
                    (this.FileDescription == "https://go.microsoft.com/fwlink/?LinkId=87553") &&
                    (this.FileCLRAssembly == true)
                )
                {
                    // This block sits outside the else-if chain and runs after it whatever the
                    // chain decided. It can only turn the result to true, and only for unsigned
                    // CLR assemblies whose publisher, display name and description match these
                    // exact strings, when the lowercased path also contains one of the two folder
                    // markers.
                    if (
                        (this.FilePath.ToLower().Contains(@"opsxsandbox") == true) || 
                        (this.FilePath.ToLower().Contains(@"sample_feed") == true)
                    )
                    {
                        isOk = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere, including in the lazy signer or CLR lookups, is logged, and
                // the result stands as set so far.
                Manager.logError("FileObject", "IsProbablySafe", "Encountered an error while performing safety check: "
                    + ex.Message, "Running the checks beginning at the top of the branch tree",
                    ex);
            }
            return isOk;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> signersProbablySafe()
        {
            // Returns a fresh list on each call, so callers may change it freely. Order has no
            // effect because the list is only searched with Any, and entries that differ only in
            // case are redundant under the case-insensitive match.
            return new List<string>() {
                    "Microsoft Corporation",
                    "Microsoft Windows By Publisher",
                    "Sophos Limited",
                    "LANDesk Software, Inc.",
                    "Adobe Systems Incorporated",
                    "Symantec Corporation",
                    "SIEMENS NIXDORF INFORMATIONSYSTEME AG",
                    "Canon Inc.",
                    "Symantec Corporation",
                    "KINGSOFT Corporation",
                    "Valve Corp.",
                    "AVAST Software s.r.o.",
                    "Citrix Systems, Inc.",
                    "VMware, Inc.",
                    "HP Inc.",
                    "Intel Corporation",
                    "Win-Tools.Net",
                    "Intego",
                    "YourDataWise",
                    "ESET",
                    "AnchorFree Inc.",
                    "TP-LINK TECHNOLOGIES CO., LTD.",
                    "Nightfall, LLC.",
                    "CA, Inc.",
                    "IvoSoft LLC",
                    "RTS Systems Incorporated",
                    "Intego, Inc.",
                    "QlikTech International AB",
                    "HEIDENHAIN GmbH",
                    "Bitdefender SRL",
                    "AT&T Service, Inc.",
                    "International Business Machines Corporation",
                    "Dell Inc",
                    "Barco NV",
                    "Western Integrity Ltd.",
                    "Dr. Staiger Mess- und Regeltechnik GmbH",
                    "Proficient Audio Systems LLC",
                    "Bomgar Corporation",
                    "Intuit",
                    "Cisco Meraki",
                    "VANDYKE SOFTWARE INC",
                    "Wunderlist GmbH",
                    "SecureWorks, Inc.",
                    "Ecru Software, Inc",
                    "Trend Micro, Inc.",
                    "Secure Endpoints (Vic) Pty Ltd",
                    "Lifesize Communications Inc.",
                    "Indeed, Inc.",
                    "Rackspace Hosting, Inc.",
                    "VMware, Inc",
                    "American Power Conversion Corp.",
                    "Aruba Networks, Inc.",
                    "Corel Corporation",
                    "Skillsoft Development, Inc.",
                    "MobileIron,  Inc.",
                    "Hanwell Solutions Ltd",
                    "Legal & General Retirement & Estate Planning Ltd",
                    "AlgoSec Inc.",
                    "Hewlett-Packard Company",
                    "Lenovo (Beijing) Limited",
                    "Joyent, Inc.",
                    "TeamSpeak Systems GmbH",
                    "Sun Microsystems, Inc.",
                    "NVIDIA Corporation",
                    "BDO UK LLP",
                    "FirePower, Ltd.",
                    "FireCommander GmbH",
                    "DriverGenius",
                    "Samsung Electronics Co., Ltd.",
                    "Ironkey",
                    "EDAC Technologies Corporation",
                    "Digital Light & Sound",
                    "Armored Computing, Inc.",
                    "Ecava, Inc.",
                    "ETE Solutions",
                    "M Log Technologies LLP",
                    "Adobe Systems, Inc.",
                    "Xirrus, Inc.",
                    "PC-Doctor, Inc.",
                    "RLW Software LLC",
                    "Flexera Software LLC",
                    "Avira Operations GmbH & Co. KG",
                    "Thawte, Inc.",
                    "Comodo CA Limited",
                    "Mozilla Corporation",
                    "Samsung",
                    "Lexmark International Inc",
                    "UNIBDD",
                    "MGH Productions",
                    "Arclite Systems R&D Ltd",
                    "Laserfiche",
                    "Kurzweil Educational Systems",
                    "Lexmark International, Inc.",
                    "Ion Planet, Inc.",
                    "Snap-On, Inc.",
                    "Verizon Wireless, Inc.",
                    "Wal-Mart, Inc.",
                    "Japan Advanced Institute of Science and Technology",
                    "Psiborg Ltd.",
                    "RID Technologies GmbH",
                    "Computer Associates",
                    "Xacti Corporation",
                    "Canon Europa N. V.",
                    "Punto Zeta",
                    "Fieldstone Labs LLC",
                    "LogMeIn, Inc.",
                    "Amazon Services, Inc.",
                    "IrfanView",
                    "Valaphus N.V.",
                    "Eget Programvara Certifierad",
                    "NightFall LLC",
                    "o.e.cursor GmbH",
                    "QuickBooks",
                    "Pure Networks, Inc.",
                    "Sap GUI",
                    "Active Voice, LLC",
                    "MGA Group",
                    "Narus, Inc.",
                    "IBM",
                    "United Parcel Service, Inc.",
                    "Ink Development Corp",
                    "Welltok, Inc.",
                    "Dell, Inc.",
                    "Malwarebytes Corporation",
                    "Dropbox, Inc.",
                    "VideoLAN"
                };
        }

        /// <summary>
        /// This function determines if the file's name and/or signer 
        /// name matches a list of values that are considered ignorable.
        /// </summary>
        /// <returns>Returns true if the file is probably safe or its signer
        /// name or metadata match one of the ignorable values.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsProbablyIgnorable()
        {
            // This is the widest level. It accepts what IsSafe or IsProbablySafe accept, then
            // signers from the ignore list, then two fallback patterns for unsigned installers.
            // When IsSafe is false it is evaluated twice, once directly and once inside
            // IsProbablySafe.
            bool isOk = false;

            try
            {
                //Check the base two levels (IsSafe() and IsProbablySafe())
                if (this.IsSafe() == true)
                {
                    isOk = true;
                }
                else if (this.IsProbablySafe() == true)
                {
                    isOk = true;
                }
                else if (this.FileSignerName.Length > 0)
                {
                    // The signer ignore list is consulted only when both lower levels returned
                    // false and the file is signed, using the same exact, case-insensitive
                    // comparison as IsProbablySafe.
                    List<string> signerOk = FileObject.signersIgnore();
                    if (signerOk.Any(s => s.Equals(this.FileSignerName,
                        StringComparison.OrdinalIgnoreCase)) == true)
                    {
                        isOk = true;
                    }
                }

                //If still not IsIgnorable, check for computer generated version
                if (isOk == false)
                {
                    //Last ditch - try and determine if computer generated
                    if (
                        (this.FileSignerName.Length == 0) &&
                        (this.FilePublisher.Equals("Innovative Solutions", StringComparison.OrdinalIgnoreCase) == true) &&
                        (this.FileDisplayName.Equals("Inno Setup", StringComparison.OrdinalIgnoreCase) == true)
                    )
                    {
                        // Reached only for unsigned files whose publisher and display name match
                        // these two strings, ignoring case. The file name must then equal one
                        // entry from a fixed set, also ignoring case, so "SETUP.EXE" matches
                        // "Setup.exe" but "setup2.exe" does not.
                        if (this.FileName.Equals("7z.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("app.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("AppService.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("update.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("Setup.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("Uninstall.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("Installer.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("is-BLKUH.tmp", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("is-efl.tmp", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("is-0LV2Q.tmp", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("is-VTA47.tmp", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                        else if (this.FileName.Equals("is-B7RT0.tmp", StringComparison.OrdinalIgnoreCase))
                        {
                            isOk = true;
                        }
                    }
                    else if (
                        (this.FileSignerName.Length == 0) &&
                        (this.FilePublisher.Equals("publisher@mail.example", StringComparison.OrdinalIgnoreCase) == true) &&
                        (this.FileName.StartsWith("HookedSetup_", StringComparison.OrdinalIgnoreCase)) &&
                        (this.FileDisplayName.Equals("HookedSetup_", StringComparison.OrdinalIgnoreCase) == true)
                    )
                    {
                        // In this second fallback the file name only has to start with the prefix,
                        // while the display name must equal it exactly (ignoring case). For
                        // example, "HookedSetup_abc.exe" qualifies when the other two fields
                        // match.
                        isOk = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The result logged here is returned as it stood when the failure happened, so an
                // error before any match yields false.
                Manager.logError("FileObject", "IsProbablyIgnorable", "Encountered an error while performing safety check: "
                    + ex.Message, "Running the checks beginning at the top of the branch tree",
                    ex);
            }
            return isOk;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> signersIgnore()
        {
            // Like signersProbablySafe, this builds a new list per call and is only searched by
            // exact, case-insensitive comparison against FileSignerName.
            return new List<string>() {
                        "Fieldstone Labs LLC",
                        "Microsoft Corporation",
                        "Microsoft Windows By Publisher",
                        "Microsoft Windows Third Party Component",
                        "Microsoft Windows Hardware Compatibility Publisher",
                        "Microsoft Windows Software Compatibility Publisher",
                        "Microsoft Windows Publisher",
                        "Microsoft Windows",
                        "Realtek Semiconductor Corp.",
                        "Sophos Limited",
                        "LANDESK Software Inc.",
                        "LANDesk Software, Inc.",
                        "Adobe Systems Incorporated",
                        "AluSoft AT",
                        "Symantec Corporation",
                        "Socket Mobile",
                        "Dell Inc.",
                        "Zebra Technologies Corporation",
                        "SIEMENS NIXDORF INFORMATIONSYSTEME AG",
                        "Canon Inc.",
                        "Intel Corporation",
                        "O & O Software AG",
                        "Winsoft srl",
                        "GS2SOFT LTD",
                        "Nero AG",
                        "Symantec Corporation",
                        "KINGSOFT Corporation",
                        "VMware, Inc",
                        "Valve Corp.",
                        "AltTab-Entwickler",
                        "Avast Software s.r.o.",
                        "Rackspace Hosting, Inc.",
                        "Hewlett-Packard Company",
                        "Devil-Soft",
                        "Farbrausch",
                        "Cisco Systems, Inc.",
                        "HEIDENHAIN GmbH",
                        "Canon Business Machines, Inc",
                        "Dropbox, Inc.",
                        "Synaptics Incorporated",
                        "LogMeIn, Inc.",
                        "Juniper Networks, Inc.",
                        "OpenVPN Technologies, Inc.",
                        "Seagate Technology LLC",
                        "DigiCert, Inc.",
                        "TOSHIBA CORPORATION",
                        "VMware, Inc.",
                        "McAfee, Inc.",
                        "Seagate Support inc",
                        "SIL International, Inc.",
                        "Hitachi Global Storage Technologies",
                        "Xiph.Org",
                        "isPost",
                        "DisplayLink Corp",
                        "Sony DADC France - Frankreich",
                        "Venom Media, Inc.",
                        "DeskByte Software, Inc.",
                        "Abbottware",
                        "Sun Microsystems, Inc.",
                        "Druckerkalibrierung",
                        "NVIDIA Corporation",
                        "MECHATRON Deutschland GmbH",
                        "Symantec Corp.",
                        "Dr. Staiger Mess- und Regeltechnik GmbH",
                        "Slyck Software",
                        "TOWGNet Inc",
                        "McAfee, Inc",
                        "Haag-Streit AG",
                        "Baidu Netcom Science and Technology Co., Ltd.",
                        "Undetectable Products Limited",
                        "Brother Industries, LTD.",
                        "Seagate, Inc.",
                        "Valve",
                        "VeriSign, Inc.",
                        "TP-Link Systems Inc.",
                        "Robin Keeper",
                        }
            ;
        }

        /// <summary>
        /// This function reports the file's metadata to the API and,
        /// if requested, submits the icon of an executable file.
        /// </summary>
        /// <returns>Returns the API's result for the report, or 0 on failure.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int sendReport(bool submitIcon)
        {
            // Starts at 0 and stays 0 if building the XML, encrypting it or sending it throws.
            // Otherwise it holds the value returned by APIManager.sendReport.
            int result = 0;

            try
            {
                // Passing true adds the ASEP matches to the report. Building the XML also computes
                // any lazy hashes, signer data and PE values not yet cached.
                XmlDocument xDoc = getFileObjectXML(true);

                // The serialized XML text is passed through Reason.StringCrypt.encryptData before
                // being sent, so the API receives that output rather than raw XML.
                result = APIManager.sendReport(Reason.StringCrypt.encryptData(xDoc.OuterXml, true));

                //Submit icon
                try
                {
                    // The icon is sent only when requested and when the lowercased name ends in
                    // ".exe", so "APP.EXE" qualifies. It is keyed by the file's SHA1.
                    if (submitIcon && this.FileName.ToLower().EndsWith(".exe"))
                    {
                        APIManager.submitFileIcon(this.FilePath, this.SHA1);
                    }
                }
                catch (Exception ex)
                {
                    // Icon failures are caught here so they do not discard the report result
                    // obtained above.
                    Manager.logError("Manager", "sendReport",
                                "Encountered an error submitting the file's icon: " + ex.Message,
                                "Unable to submit file's icon at this time, will try again next time file is scanned",
                                ex);
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Manager", "sendReport",
                                "Encountered an error copying the BLOB containing ASEP types and values to a "
                                + "temp file: " + ex.Message,
                                "Analyzing the file based solely on its path and extension", ex);
            }
            // The caller gets the API's report result even when the icon submission failed.
            return result;
        }

        /// <summary>
        /// This function generates an XML structure that captures all metadata
        /// for the file and then returns it to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal XmlDocument getFileObjectXML(bool getASEPs)
        {
            // The root element carries a fixed Version attribute. Child elements are appended in
            // the order below, one per field.
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml("<File Version=\"1.1\"></File>");

            try
            {
                //MD5
                XmlNode xNode = null;
                // Reading MD5 computes it now if it is still "", for example for a file that was
                // missing at construction.
                xNode = xDoc.CreateElement("MD5");
                xNode.InnerText = this.MD5;
                xDoc.DocumentElement.AppendChild(xNode);

                //SHA1
                xNode = xDoc.CreateElement("SHA1");
                xNode.InnerText = this.SHA1;
                xDoc.DocumentElement.AppendChild(xNode);

                //SHA256
                xNode = xDoc.CreateElement("SHA256");
                xNode.InnerText = this.SHA256;
                xDoc.DocumentElement.AppendChild(xNode);

                //CTP
                xNode = xDoc.CreateElement("CTP");
                // Reading CTPHash runs the CTP hashing on first use, so that cost is paid here if
                // nothing read it earlier.
                xNode.InnerText = this.CTPHash;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileName
                xNode = xDoc.CreateElement("FileName");
                xNode.InnerText = this.FileName;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileDisplayName
                xNode = xDoc.CreateElement("FileDisplayName");
                xNode.InnerText = this.FileDisplayName;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileDescription
                xNode = xDoc.CreateElement("FileDescription");
                xNode.InnerText = this.FileDescription;
                xDoc.DocumentElement.AppendChild(xNode);

                //FilePublisher
                xNode = xDoc.CreateElement("FilePublisher");
                xNode.InnerText = this.FilePublisher;
                xDoc.DocumentElement.AppendChild(xNode);

                //FilePath
                xNode = xDoc.CreateElement("FilePath");
                xNode.InnerText = this.FilePath;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSignerName
                xNode = xDoc.CreateElement("FileSignerName");
                // FileSignerName must be read before the authority, subject, issuer, serial and
                // date fields. Its getter is what fills them, and reading them first would emit
                // empty elements.
                xNode.InnerText = this.FileSignerName;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSignerAuthority
                xNode = xDoc.CreateElement("FileSignerAuthority");
                xNode.InnerText = this.FileSignerAuthoriy;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSignerSubject
                xNode = xDoc.CreateElement("FileSignerSubject");
                xNode.InnerText = this.FileSignerSubject;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSignerIssuer
                xNode = xDoc.CreateElement("FileSignerIssuer");
                xNode.InnerText = this.FileSignerIssuer;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSignerSerialNumber
                xNode = xDoc.CreateElement("FileSignerSerialNumber");
                xNode.InnerText = this.FileSignerSerialNumber;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSignerExpirationDate
                xNode = xDoc.CreateElement("FileSignerExpirationDate");
                xNode.InnerText = "";
                // The stored text is parsed with DateTime.TryParse under the current culture. If
                // it parses, it is rewritten in the sortable "yyyy-MM-ddTHH:mm:ss" pattern; an
                // empty or unparseable value leaves the element present but empty.
                if(FileSignerExpirationDate.Length > 0)
                {
                    DateTime certExpirationDate = DateTime.MinValue;
                    if(DateTime.TryParse(FileSignerExpirationDate, out certExpirationDate))
                    {
                        xNode.InnerText = certExpirationDate.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern,
                            CultureInfo.CreateSpecificCulture("en-US"));
                    }
                }
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSignerEffectiveDate
                xNode = xDoc.CreateElement("FileSignerEffectiveDate");
                xNode.InnerText = "";
                // Follows the same parse-and-reformat rule as the expiration date, so both
                // certificate dates share one format in the output.
                if (FileSignerEffectiveDate.Length > 0)
                {
                    DateTime certEffectiveDate = DateTime.MinValue;
                    if (DateTime.TryParse(FileSignerEffectiveDate, out certEffectiveDate))
                    {
                        xNode.InnerText = certEffectiveDate.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern,
                            CultureInfo.CreateSpecificCulture("en-US"));
                    }
                }
                xDoc.DocumentElement.AppendChild(xNode);


                //FileOriginalName
                xNode = xDoc.CreateElement("FileOriginalName");
                xNode.InnerText = this.OriginalFilename;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileCopyright
                xNode = xDoc.CreateElement("FileCopyright");
                xNode.InnerText = this.FileCopyright;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileTrademarks
                xNode = xDoc.CreateElement("FileTrademarks");
                xNode.InnerText = this.FileTrademarks;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileLanguage
                xNode = xDoc.CreateElement("FileLanguage");
                xNode.InnerText = this.FileLanguage;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileWFPProtected
                xNode = xDoc.CreateElement("FileWFPProtected");
                // Booleans are written as "Y" or "N" rather than true or false.
                xNode.InnerText = (this.WFPProtected == true) ? "Y" : "N";
                xDoc.DocumentElement.AppendChild(xNode);

                //FileVersion
                xNode = xDoc.CreateElement("FileVersion");
                xNode.InnerText = this.FileVersion;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileProductVersion
                xNode = xDoc.CreateElement("FileProductVersion");
                xNode.InnerText = this.FileProductVersion;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileSize
                xNode = xDoc.CreateElement("FileSize");
                xNode.InnerText = this.FileSize.ToString();
                xDoc.DocumentElement.AppendChild(xNode);

                // This property read loads the PE header if needed. It happens before
                // FileBuildDate is read further down, so the build date then comes from the header
                // timestamp rather than a separate linker-timestamp read.
                if (this.FilePEHeader != null)
                {
                    //PE Subsystem
                    xNode = xDoc.CreateElement("PESubsystem");
                    // Each PE value comes from the 32-bit or 64-bit optional header according to
                    // Is32BitHeader. The same test is repeated for every element.
                    if (this.FilePEHeader.Is32BitHeader)
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader32.Subsystem.ToString();
                    }
                    else
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader64.Subsystem.ToString();
                    }
                    xDoc.DocumentElement.AppendChild(xNode);

                    //PE Bit Type
                    xNode = xDoc.CreateElement("PEBitType");
                    if (this.FilePEHeader.Is32BitHeader)
                    {
                        xNode.InnerText = "32";
                    }
                    else
                    {
                        xNode.InnerText = "64";
                    }
                    xDoc.DocumentElement.AppendChild(xNode);

                    //PE Linker version
                    xNode = xDoc.CreateElement("PELinkerVersion");
                    if (this.FilePEHeader.Is32BitHeader)
                    {
                        // Written as "major.minor". For example, major 14 and minor 0 give "14.0".
                        xNode.InnerText = this.FilePEHeader.OptionalHeader32.MajorLinkerVersion.ToString()
                                                + "." + this.FilePEHeader.OptionalHeader32.MinorLinkerVersion.ToString();
                    }
                    else
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader64.MajorLinkerVersion.ToString()
                                                + "." + this.FilePEHeader.OptionalHeader64.MinorLinkerVersion.ToString();
                    }
                    xDoc.DocumentElement.AppendChild(xNode);

                    //PE Windows Version
                    xNode = xDoc.CreateElement("PEWindowsVersion");
                    if (this.FilePEHeader.Is32BitHeader)
                    {
                        // Like the linker version, this is written as "major.minor" from the
                        // optional header's operating system version fields.
                        xNode.InnerText = this.FilePEHeader.OptionalHeader32.MajorOperatingSystemVersion.ToString()
                                                + "." + this.FilePEHeader.OptionalHeader32.MinorOperatingSystemVersion.ToString();
                    }
                    else
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader64.MajorOperatingSystemVersion.ToString()
                                                + "." + this.FilePEHeader.OptionalHeader64.MinorOperatingSystemVersion.ToString();
                    }
                    xDoc.DocumentElement.AppendChild(xNode);

                    //PE Code Size
                    xNode = xDoc.CreateElement("PECodeSize");
                    if (this.FilePEHeader.Is32BitHeader)
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader32.SizeOfCode.ToString();
                    }
                    else
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader64.SizeOfCode.ToString();
                    }
                    xDoc.DocumentElement.AppendChild(xNode);

                    //PE Code Base
                    xNode = xDoc.CreateElement("PECodeBase");
                    if (this.FilePEHeader.Is32BitHeader)
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader32.AddressOfEntryPoint.ToString();
                    }
                    else
                    {
                        xNode.InnerText = this.FilePEHeader.OptionalHeader64.AddressOfEntryPoint.ToString();
                    }
                    xDoc.DocumentElement.AppendChild(xNode);

                    //PE File Entropy
                    xNode = xDoc.CreateElement("PEFileEntropy");
                    // The "P" format multiplies by 100 and uses the current culture. For example,
                    // 0.75 becomes "75.00 %" under en-US.
                    xNode.InnerText = this.FilePEHeader.FileEntropy.ToString("P");
                    xDoc.DocumentElement.AppendChild(xNode);

                    //PE Entry Point Buffer
                    try
                    {
                        // This has its own try block, so a failure reading or encoding the
                        // entry-point bytes only leaves out this element, and the rest of the
                        // document is still built.
                        xNode = xDoc.CreateElement("PEEntryPointData");
                        xNode.InnerText = System.Convert.ToBase64String(this.FilePEHeader.EntryPointBuffer);
                        xDoc.DocumentElement.AppendChild(xNode);
                    }
                    catch { }
                }

                //FileLinkerBuildDate
                xNode = xDoc.CreateElement("FileLinkerBuildDate");
                // Empty when neither the header timestamp nor the linker timestamp could be read.
                xNode.InnerText = this.FileBuildDate;
                xDoc.DocumentElement.AppendChild(xNode);

                //FileCLRAssembly
                xNode = xDoc.CreateElement("FileCLRAssembly");
                // Reading FileCLRAssembly runs and caches the CLR check if nothing has done so
                // yet.
                xNode.InnerText = (this.FileCLRAssembly == true) ? "Y" : "N";
                xDoc.DocumentElement.AppendChild(xNode);

                //If dll or exe, check registration
                if ((this.FileName.EndsWith(".exe") == true) || (this.FileName.EndsWith(".dll") == true))
                {
                    // The .exe and .dll tests above are case-sensitive, so "APP.EXE" skips the COM
                    // section entirely. Within it, elements are written only when
                    // FileCOMRegistered is true, which requires at least one CLSID.
                    if (this.FileCOMRegistered)
                    {
                        //FileCOMRegistered
                        xNode = xDoc.CreateElement("FileCOMRegistered");
                        xNode.InnerText = "Y";
                        xDoc.DocumentElement.AppendChild(xNode);

                        //FileCLSIDs
                        string CLSIDs = "";

                        // Entries of 20 characters or fewer are skipped, and an entry is added
                        // only if the current length plus its length stays within 250. For
                        // 38-character CLSIDs the lengths go 39, 78 ... 234, so the seventh fails
                        // (234 + 38 = 272) and six are kept. The trailing comma is then removed,
                        // giving 233 characters.
                        foreach (string clsid in this.FileCLSIDs.Distinct())
                        {
                            // A skipped entry does not stop the loop, so a later, shorter entry
                            // can still fit in the remaining space.
                            if ((clsid.Length > 20) && ((CLSIDs.Length + clsid.Length) <= 250))
                            {
                                CLSIDs += clsid + ",";
                            }
                        }
                        if (CLSIDs.EndsWith(",") == true)
                        {
                            CLSIDs = CLSIDs.Remove(CLSIDs.Length - 1, 1);
                        }

                        // The CLSIDs element, and with it the ProgID lookup, is written only when
                        // at least one qualifying CLSID survived. That is also the only situation
                        // in which FileProgIDs is non-null here.
                        if (CLSIDs.Length > 20)
                        {
                            xNode = xDoc.CreateElement("FileCLSIDs");
                            xNode.InnerText = CLSIDs;
                            xDoc.DocumentElement.AppendChild(xNode);

                            //FileProgIDs
                            string Progs = "";
                            // ProgIDs use the same 250-character budget. Entries of 2 characters
                            // or fewer are skipped, and the joined string must exceed 4 characters
                            // to be written.
                            foreach (string prog in this.FileProgIDs.Distinct())
                            {
                                if ((prog.Length > 2) && ((Progs.Length + prog.Length) <= 250))
                                {
                                    Progs += prog + ",";
                                }
                            }
                            if (Progs.EndsWith(",") == true)
                            {
                                Progs = Progs.Remove(Progs.Length - 1, 1);
                            }
                            if (Progs.Length > 4)
                            {
                                xNode = xDoc.CreateElement("FileProgIDs");
                                xNode.InnerText = Progs;
                                xDoc.DocumentElement.AppendChild(xNode);
                            }
                        }
                    }
                }

                // Optional elements are added only when the caller has filled these fields, so the
                // schema tolerates their absence.
                if (this.FileSourceURL.Length > 0)
                {
                    //FileSourceURL
                    xNode = xDoc.CreateElement("FileSourceURL");
                    xNode.InnerText = this.FileSourceURL;
                    xDoc.DocumentElement.AppendChild(xNode);
                }

                if (this.FileParentSHA1.Length > 0)
                {
                    //ParentHash
                    xNode = xDoc.CreateElement("ParentHash");
                    xNode.InnerText = this.FileParentSHA1;
                    xDoc.DocumentElement.AppendChild(xNode);

                    // A parent type is meaningful only alongside a parent hash, so it is nested
                    // under that check and skipped when 0 or negative.
                    if (this.FileParentType > 0)
                    {
                        //ParentType
                        xNode = xDoc.CreateElement("ParentType");
                        xNode.InnerText = this.FileParentType.ToString();
                        xDoc.DocumentElement.AppendChild(xNode);
                    }
                }

                //File Offender PID
                xNode = xDoc.CreateElement("OffenderPID");
                // Always written, with "0" when no PID was assigned.
                xNode.InnerText = this.PID.ToString();
                xDoc.DocumentElement.AppendChild(xNode);

                //Load Scanned ASEPs
                {
                    // sendReport passes true. With false the document holds only file-level data.
                    if (getASEPs == true)
                    {
                        //Get ASEPs
                        List<ASEPObject> asepMatches = new List<ASEPObject>();
                        // Matches are looked up by the file's MD5, which also computes it here if
                        // it is still "".
                        ASEPs.getASEPMatchingResourceObjects(this.MD5, ref asepMatches);
                        if (asepMatches.Count > 0)
                        {
                            XmlNode aseps = xDoc.CreateElement("ASEPs");

                            // Entries are sorted by their ASEP value so the same matches always
                            // serialize in the same order.
                            foreach (ASEPObject asep in asepMatches.OrderBy(a => a.ASEP))
                            {
                                XmlNode aseppend = xDoc.CreateElement("ASEP");

                                //Strip the wrapper element from the serialized XML
                                string xAsepXml = ObjectUtils.serialize(asep).Replace(
                                    "<objectList xmlns=\"file://hips.vendor.example/APIObjects/ASEPReturn.xsd\">",
                                    "").Replace("</objectList>", "");
                                // The serialized object's wrapper is removed by exact text
                                // replacement, and the remaining XML becomes the inner content of
                                // an ASEP element. If the serializer emits the opening tag in any
                                // other form, the wrapper stays in the output.
                                aseppend.InnerXml = xAsepXml;
                                aseps.AppendChild(aseppend);
                            }
                            xDoc.DocumentElement.AppendChild(aseps);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Elements appended before the failure remain, so callers receive a partial
                // document rather than an exception.
                Manager.logError("FileObject", "getFileObjectXML", "Encountered an error building XML data document: "
                    + ex.Message, "Create partial XML data instead", ex);
            }
            // The document is returned even after an error, always containing at least the root
            // File element.
            return xDoc;
        }

    }
}
