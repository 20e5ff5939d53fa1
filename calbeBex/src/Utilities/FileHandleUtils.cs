using System.Collections.Generic;
using System.IO;

namespace calbeBex.Utilities
{
    /// <summary>
    /// The handles a process holds open, read from /proc/PID/fd: files, sockets and pipes.
    /// </summary>
    internal static class FileHandleUtils
    {
        internal struct HandleStruct
        {
            internal byte ObjectTypeNumber;
            internal string ObjectTypeName;
            internal string ObjectName;
        }

        /// <summary>
        /// Handles of the process, each with its type and the name it refers to; handles with no
        /// object behind them (anonymous inodes) only when includeAnonymous is set.
        /// </summary>
        internal static List<HandleStruct> getProcessHandles(int pid, bool includeAnonymous)
        {
            List<HandleStruct> handles = new List<HandleStruct>();
            try
            {
                foreach (string fd in Directory.GetFiles("/proc/" + pid + "/fd"))
                {
                    string target = ProcessesUtils.readLink(fd);
                    if (target == null || (target.StartsWith("anon_inode:") && !includeAnonymous))
                    {
                        continue;
                    }
                    HandleStruct handle = new HandleStruct { ObjectName = target, ObjectTypeNumber = 1, ObjectTypeName = "File" };
                    if (target.StartsWith("socket:"))
                    {
                        handle.ObjectTypeNumber = 2;
                        handle.ObjectTypeName = "Socket";
                    }
                    else if (target.StartsWith("pipe:"))
                    {
                        handle.ObjectTypeNumber = 3;
                        handle.ObjectTypeName = "Pipe";
                    }
                    else if (target.StartsWith("anon_inode:"))
                    {
                        handle.ObjectTypeNumber = 4;
                        handle.ObjectTypeName = "Anonymous";
                    }
                    handles.Add(handle);
                }
            }
            catch { }
            return handles;
        }
    }
}
