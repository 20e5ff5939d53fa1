using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System;
namespace calbeBex.Utilities
{
    /// <summary>
    /// Builds a list of downloaded files from local log files, keeping only entries whose file
    /// still exists.
    /// </summary>
    internal sealed class MSEUtils
    {
        /// <summary>
        /// Never throws. Any failure returns whatever entries were gathered so far, which may be an
        /// empty list.
        /// </summary>
        public static List<WebBrowserUtils.DownloadedFile> getDownloadFiles()
        {
            var ddl = new List<WebBrowserUtils.DownloadedFile>();
            try
            {
                var al = new List<string>();
                var path = StringDecryptor.Decrypt(151498);
                if (Directory.Exists(path))
                {
                    var fds = Directory.GetFiles(path, StringDecryptor.Decrypt(151610), SearchOption.TopDirectoryOnly);
                    if (fds != null && fds.Length > 0)
                    {
                        var j = 0;
                        foreach (var fd in fds)
                        {
                            // Only the first six log files in enumeration order are read: the
                            // seventh pass sees j == 6 and stops.
                            if (j++ > 5)
                                break;
                            // Files at or above this size are skipped whole, so a very large log
                            // is never streamed line by line.
                            if (FileSystemUtils.getFileSize(fd) < 21046040L)
                            {
                                // Defaults to now, so entries seen before any date line pass the
                                // later date check. A parsed date line then applies to every entry
                                // after it until the next one.
                                var sdd = DateTime.Now;
                                var ss = "";
                                // FileShare.ReadWrite lets the log open while another process
                                // still has it open for writing.
                                using (var fs = File.Open(fd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (var sr = new StreamReader(fs))
                                {
                                    while ((ss = sr.ReadLine()) != null)
                                    {
                                        // The U+200E mark is stripped before exact parsing. On a
                                        // failed parse TryParseExact sets sdd to
                                        // DateTime.MinValue, so no entry passes the date check
                                        // until another date line parses.
                                        if (ss.StartsWith(StringDecryptor.Decrypt(151636)))
                                            DateTime.TryParseExact(ss.Replace(StringDecryptor.Decrypt(151662), "").Replace(((char)0x200E).ToString(), "").Replace(StringDecryptor.Decrypt(151688), "").Trim(), StringDecryptor.Decrypt(151694), CultureInfo.InvariantCulture, DateTimeStyles.None, out sdd);
                                        // A per-line catch, so a malformed line (for example one
                                        // where Split gives no second piece) drops only that line.
                                        try
                                        {
                                            if (ss.StartsWith(StringDecryptor.Decrypt(151736)) && ss.Contains(StringDecryptor.Decrypt(151768)))
                                            {
                                                var a1 = ss.Split(StringDecryptor.Decrypt(151774).ToCharArray())[0].Replace(StringDecryptor.Decrypt(151780), "").Replace(((char)0x200E).ToString(), "").Trim();
                                                var a2 = ss.Split(StringDecryptor.Decrypt(151812).ToCharArray())[1].Replace(((char)0x200E).ToString(), "").Trim();


                                                // Both parts must be longer than three characters.
                                                // URLs are deduplicated case-insensitively through
                                                // their lowercased form in al.
                                                if (a1.Length > 3 && a2.Length > 3 && al.Contains(a2.ToLower()) == false)
                                                {
                                                    var skip = false;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151818)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151842)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151870)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151898)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151916)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151934)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151952)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151970)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(151988)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(152006)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(152024)))
                                                        skip = true;
                                                    if (a1.ToLower().Contains(StringDecryptor.Decrypt(152042)))
                                                        skip = true;
                                                    // An entry is kept only if no exclusion matched and
                                                    // the path still exists on disk.
                                                    if (skip == false && File.Exists(a1))
                                                    {
                                                        var fc = FileSystemUtils.getFileInstallDate(a1);
                                                        // Keeps the file only when the log date is later
                                                        // than the file's install date. The recorded EndTime
                                                        // is the install date, not the log date.
                                                        if (sdd > fc)
                                                        {
                                                            var rtt = new WebBrowserUtils.DownloadedFile();
                                                            rtt.URL = a2;
                                                            rtt.FilePath = a1;
                                                            rtt.EndTime = fc;
                                                            ddl.Add(rtt);
                                                            al.Add(a2.ToLower());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                    sr.Close();
                                    fs.Close();
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return ddl;
        }
    }
}
