using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using calbeBex;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class ScanModelTests
    {
        private static string tempFile(byte[] content)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void ScanObjectReadsItsOwnNodeAndCachesIt()
        {
            string bad = Guid.NewGuid().ToString("N") + "00000000", clean = Guid.NewGuid().ToString("N") + "11111111";
            XmlDocument reply = new XmlDocument();
            reply.LoadXml("<response jStatusCode=\"200\">" +
                "<object jSHA1=\"" + bad + "\" jSendRequest=\"0\"><scanResult>1</scanResult><jDetermination>Malicious</jDetermination>" +
                "<detections><detection jEngine=\"local\" jEngineName=\"Local list\" jDetectionName=\"Test-File\" jDetermination=\"determination_Bad\"/></detections></object>" +
                "<object jSHA1=\"" + clean + "\" jSendRequest=\"0\"><scanResult>2</scanResult></object></response>");

            ScanObject detected = new ScanObject(bad.ToUpper());
            Assert.False(detected.IsCached);
            Assert.True(detected.IsExpired);
            detected.loadFromXML(reply);
            Assert.True((int)detected.ScanDetermination > 0);
            ScanDetection detection = detected.ScanDetections.Single();
            Assert.Equal("Local list", detection.EngineName);
            Assert.Equal("Test-File", detection.DetectionName);
            Assert.Equal(ScanDetection.Determinations.determination_Bad, detection.Determination);

            ScanObject harmless = new ScanObject(clean);
            harmless.loadFromXML(reply);
            Assert.Equal(0, (int)harmless.ScanDetermination);
            Assert.Empty(harmless.ScanDetections);

            detected.saveCache(reply);
            ScanObject reloaded = new ScanObject(bad);
            Assert.True(reloaded.IsCached);
            Assert.False(reloaded.IsExpired);
            Assert.Equal(ScanObject.ScanDeterminations.Malicious, reloaded.ScanDetermination);
            Assert.Equal("Test-File", reloaded.ScanDetections.Single().DetectionName);

            ScanObject.deleteCache(bad);
            Assert.False(new ScanObject(bad).IsCached);
        }

        [Fact]
        public void QuarantineMovesAFileAwayAndRestoresItByteForByte()
        {
            byte[] content = new byte[5000];
            new Random(7).NextBytes(content);
            string path = tempFile(content);
            string guid = Guid.NewGuid().ToString();

            Quarantine.quarantineFile(guid, "", path, "sample");
            Assert.False(File.Exists(path));
            string found;
            Assert.True(Quarantine.isQuarantined(path, out found));
            Assert.Equal(guid, found);
            Assert.Contains(guid, Quarantine.getQuarnatinedGUIDs());

            Quarantine.restoreQuarantine(guid);
            Assert.Equal(content, File.ReadAllBytes(path));
            Assert.DoesNotContain(guid, Quarantine.getQuarnatinedGUIDs());

            string log;
            bool rebootRequired;
            string removed = Quarantine.quarantineFileObject(new FileObject(path), false, out log, out rebootRequired);
            Assert.False(File.Exists(path));
            Quarantine.restoreQuarantine(removed);
            Assert.Equal(content, File.ReadAllBytes(path));
            File.Delete(path);

            string keyPath = @"Software\" + guid, keyGuid = Guid.NewGuid().ToString();
            Registry.CurrentUser.CreateSubKey(keyPath + @"\Sub\Empty").Close();
            Registry.CurrentUser.CreateSubKey(keyPath + @"\Sub").SetValue("Data", "kept");
            Quarantine.quarantineRegistryKey(keyGuid, "", "", "key", new ResourceObjectRegistryKey(Registry.CurrentUser, keyPath));
            Assert.Null(Registry.CurrentUser.OpenSubKey(keyPath));
            Quarantine.restoreQuarantine(keyGuid);
            Assert.Equal("kept", Registry.CurrentUser.OpenSubKey(keyPath + @"\Sub").GetValue("Data"));
            Assert.NotNull(Registry.CurrentUser.OpenSubKey(keyPath + @"\Sub\Empty"));
            Registry.CurrentUser.DeleteSubKeyTree(keyPath);

            string catalogue = Quarantine.QuarantineFilePath();
            File.WriteAllText(catalogue, "<Quarantine><Items><Item GUID=\"" + guid + "\">");
            Quarantine.getQuarnatinedGUIDs();
            Assert.Contains(Directory.GetFiles(Path.GetDirectoryName(catalogue), "quarantine.xml.*.bak"), f => File.ReadAllText(f).Contains(guid));
        }

        [Fact]
        public void FileObjectDescribesARealFile()
        {
            string path = tempFile(System.Text.Encoding.ASCII.GetBytes("abc"));
            FileObject file = new FileObject(path);
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", file.SHA1);
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", file.MD5);
            Assert.Equal(Path.GetFileName(path), file.FileName);
            Assert.Equal("3", file.FileSize);
            Assert.Null(file.FilePEHeader);
            File.Delete(path);
            Assert.NotNull(new FileObject(path).getFileObjectXML(false).SelectSingleNode("/File/OffenderPID"));

            FileObject engine = new FileObject(typeof(Manager).Assembly.Location);
            Assert.NotNull(engine.FilePEHeader);
            Assert.True(engine.FilePEHeader.Is32BitHeader);
            Assert.Equal(3, (int)engine.FilePEHeader.OptionalHeader32.Subsystem);
        }

        [Fact]
        public void CategoriesAskedForByNameListTheirFiles()
        {
            string target = tempFile(new byte[] { 4, 5, 6 });
            string clsid = @"CLSID\{" + Guid.NewGuid().ToString().ToUpper() + "}";
            Registry.ClassesRoot.CreateSubKey(clsid + @"\Implemented Categories\{40FC6ED5-2438-11cf-A3DB-080036F12502}").Close();
            Registry.ClassesRoot.CreateSubKey(clsid + @"\InprocServer32").SetValue("", target);
            Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").SetValue("Wallpaper", target);
            // A shortcut in a startup folder: the folder and the shortcut suffix are hidden strings,
            // which the stand-in hands back as their ids.
            string shortcut = Path.Combine(Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "117162")).FullName, "link117376");
            byte[] path = System.Text.Encoding.Default.GetBytes(target + "\0\0"), lnk = new byte[0x4C + 28 + path.Length];
            lnk[0x14] = 2;
            BitConverter.GetBytes(28).CopyTo(lnk, 0x4C + 16);
            BitConverter.GetBytes(28 + path.Length - 1).CopyTo(lnk, 0x4C + 24);
            path.CopyTo(lnk, 0x4C + 28);
            File.WriteAllBytes(shortcut, lnk);
            try
            {
                List<ASEPObject> aseps = null;
                Assert.Contains(target.ToLower(), ASEPs.getASEPFilePaths(ASEPs.ASEP_AutomationObjects, ref aseps));
                Assert.Contains(target.ToLower(), ASEPs.getASEPFilePaths(ASEPs.ASEP_Wallpapers, ref aseps));
                Assert.Contains(target.ToLower(), ASEPs.getASEPMatchingResourceObjects(calbeBex.Utilities.FileSystemUtils.fileMD5(target), ASEPs.ASEP_StartupFilesUser, ref aseps));
            }
            finally
            {
                File.Delete(shortcut);
                Registry.ClassesRoot.DeleteSubKeyTree(clsid);
                Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true).DeleteValue("Wallpaper");
                File.Delete(target);
            }
        }

        [Fact]
        public void RunKeyReaderListsExistingTargetsAndKeepsMissingOnesApart()
        {
            string target = tempFile(new byte[] { 1, 2, 3 });
            string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
            string present = "present" + Guid.NewGuid().ToString("N"), missing = "missing" + Guid.NewGuid().ToString("N");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(runKey))
            {
                key.SetValue(present, "\"" + target + "\" /autostart");
                key.SetValue(missing, "/no/such/file.exe");
            }
            try
            {
                List<ASEPObject> aseps = new List<ASEPObject>();
                List<ResourceObjectRegistryValue> invalid = new List<ResourceObjectRegistryValue>();
                List<string> files = ASEPs.getStartupFilesRegistryHCURun("", ref aseps, ref invalid);
                Assert.Contains(target.ToLower(), files);
                ASEPObject asep = aseps.Single(a => a.DisplayName == present);
                Assert.Equal("HCU_RUN_KEY", asep.ASEP);
                Assert.Contains(invalid, v => v.RegValue == missing);

                Assert.DoesNotContain(target.ToLower(), ASEPs.getStartupFilesRegistryHCURun("0000", ref aseps, ref invalid));
            }
            finally
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runKey, true))
                {
                    key.DeleteValue(present);
                    key.DeleteValue(missing);
                }
                File.Delete(target);
            }
        }
    }
}
