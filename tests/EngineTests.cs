using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using calbeBex;
using calbeBex.Utilities;
using Xunit;

namespace Tests
{
    public class EngineTests
    {
        [Fact]
        public void CodecRoundTripsAndRejectsForeignText()
        {
            string xml = "<response><object jSHA1=\"ab\">é</object></response>";
            string sealedText = Reason.StringCrypt.encryptData(xml, true);
            Assert.DoesNotContain("<", sealedText);
            Assert.Equal(xml, Reason.StringCrypt.decryptData(sealedText, true));
            Assert.True(Reason.StringCrypt.encryptData("<Autoruns/>", true).Length <= 60);
            Assert.Equal("", Reason.StringCrypt.decryptData("not base64 at all", true));
        }

        [Fact]
        public void InitializeAcceptsOnlyTheMachineKeyEveryTime()
        {
            string key = StringUtils.createMD5Hash(Manager.UUID);
            Assert.Equal(Reason.StringCrypt.createMD5Hash(Manager.UUID), key);
            Assert.True(Manager.initialize(key));
            Assert.True(Manager.initialize(key));
            Assert.False(Manager.initialize(key.ToUpper() + "x"));
        }

        [Fact]
        public void FileHelpersWorkOnRealFiles()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "sample file.txt");
            Assert.True(FileSystemUtils.writeFile(file, "abc", false));
            Assert.Equal("abc" + Environment.NewLine, FileSystemUtils.readFile(file));
            File.WriteAllText(file, "abc");
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", FileSystemUtils.fileSHA1(file));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", file.fileMD5());
            Assert.Equal(file, FileSystemUtils.resolveFilePath("\"" + file + "\" /switch"));
            Assert.Equal(file, FileSystemUtils.resolveFilePath(file + " -arg"));
            Assert.Equal("", FileSystemUtils.fileSHA1(file + ".missing"));
            Assert.True(FileSystemUtils.fileDelete(file, false));
            Assert.False(File.Exists(file));
            Directory.Delete(folder);
        }

        [Fact]
        public void ProcessQueriesDescribeThisProcess()
        {
            int pid = Process.GetCurrentProcess().Id;
            string exe = ProcessesUtils.getFilePathFromPID(pid);
            Assert.True(File.Exists(exe));
            var modules = ProcessesUtils.getProcessModules(pid);
            Assert.Contains(exe, modules);
            Assert.Contains(modules, m => m.EndsWith("calbeBex.dll"));
            Assert.Equal(modules.Count, modules.Distinct().Count());
            Assert.True(ProcessesUtils.getProcessParentPID(pid) > 0);
            Assert.Contains("xunit", ProcessesUtils.getProcessCommandLineWMI(pid));
            Assert.Equal("", ProcessesUtils.getFilePathFromPID(-5));
        }
    }
}
