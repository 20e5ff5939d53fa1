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
        public void KillProcessEndsTheProcessAndItsChildrenAndRefusesPidZero()
        {
            int[] tree = startWithPidHolding("288");
            Assert.Equal("", run("52", "680:0"));
            Assert.Equal("", run("kill", "680:" + tree[0]));
            Assert.True(Directory.Exists("/proc/" + tree[0]));
            Assert.Equal("True", run("52", "680:" + tree[0]));
            Assert.All(tree, pid => Assert.False(Directory.Exists("/proc/" + pid)));
        }

        /// <summary>
        /// A process that a shell starts and reaps, with two children of its own, whose PID holds the
        /// given digits: the next PID is set where Linux lets root do so, else PIDs are used up one at
        /// a time until the shell's child takes one that fits. Returns the process, then its children.
        /// </summary>
        private static int[] startWithPidHolding(string digits)
        {
            try { File.WriteAllText("/proc/sys/kernel/ns_last_pid", "28799"); } catch { }
            for (int i = 0; i < 3000; i++)
            {
                if (!(int.Parse(File.ReadAllText("/proc/sys/kernel/ns_last_pid")) + 2).ToString().Contains(digits))
                {
                    Process.Start(new ProcessStartInfo("true") { UseShellExecute = false }).WaitForExit();
                    continue;
                }
                Process shell = Process.Start(new ProcessStartInfo("bash", "-c 'bash -c \"sleep 60 & sleep 60\" & wait'") { UseShellExecute = false });
                int target = childrenOf(shell.Id, 1)[0];
                int[] tree = new[] { target }.Concat(childrenOf(target, 2)).ToArray();
                if (target.ToString().Contains(digits))
                {
                    return tree;
                }
                foreach (int pid in tree)
                {
                    Process.GetProcessById(pid).Kill();
                }
            }
            throw new InvalidOperationException("no PID holding " + digits);
        }

        private static int[] childrenOf(int pid, int count)
        {
            int[] children = new int[0];
            for (int i = 0; i < 500 && children.Length < count; i++, System.Threading.Thread.Sleep(10))
            {
                children = File.ReadAllText($"/proc/{pid}/task/{pid}/children").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            }
            return children;
        }
    }
}
