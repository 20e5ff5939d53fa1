using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using calbeBex.Utilities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The helper's tokens are the stand-in's digits (see README): a switch is its token alone, a
    /// value is "name token, one character, value", in an argument that holds the separator 288.
    /// </summary>
    public class HelperProgramTests
    {
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "288", "helper");

        private static string run(params string[] args)
        {
            Directory.CreateDirectory(Folder);
            return Programs.Run("herdProtectHelper", args).Trim();
        }

        [Fact]
        public void DeleteFileRemovesTheFile()
        {
            string path = Path.Combine(Folder, "delete.txt");
            File.WriteAllText(path, "x");
            Assert.Equal("True", run("78", "790:" + path));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void SubmitFileUploadsItsBytesUnderItsHash()
        {
            string path = Path.Combine(Folder, "submit.bin");
            byte[] content = Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray();
            File.WriteAllBytes(path, content);
            Assert.Equal("True", run("28", "556:" + path));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(CloudTests.DataDir, "submit", FileSystemUtils.fileSHA1(path))));
        }

        [Fact]
        public void SendOutWhitelistPostsTheTempFileAndPrintsTheReply()
        {
            string name = "288whitelist.txt", text = "whitelisted " + Guid.NewGuid();
            File.WriteAllText(Path.Combine(Path.GetTempPath(), name), text);
            DateTime start = DateTime.Now.AddSeconds(-1);
            Assert.Equal("OK", run("0", "404:https://localhost:8443/ProtectorV4/Protector.php/whitelist/288", "414:" + name));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), name)));
            Assert.Equal(text, CloudTests.newestStored("received", start));
        }

        [Fact]
        public void KillProcessEndsTheProcessAndRefusesPidZero()
        {
            Process target = startWithPidHolding("288");
            Assert.Equal("", run("52", "680:0"));
            Assert.Equal("", run("kill", "680:" + target.Id));
            Assert.False(target.HasExited);
            Assert.Equal("True", run("52", "680:" + target.Id));
            Assert.True(target.WaitForExit(5000));
        }

        /// <summary>
        /// A process whose PID holds the given digits: the next PID is set where Linux lets root
        /// do so, else processes are started until one fits.
        /// </summary>
        private static Process startWithPidHolding(string digits)
        {
            try { File.WriteAllText("/proc/sys/kernel/ns_last_pid", "28799"); } catch { }
            for (int i = 0; i < 3000; i++)
            {
                Process p = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
                if (p.Id.ToString().Contains(digits))
                {
                    return p;
                }
                p.Kill();
            }
            throw new InvalidOperationException("no PID holding " + digits);
        }
    }
}
