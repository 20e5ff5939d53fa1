using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace calbeBex
{
    /// <summary>
    /// The cloud verdict for one SHA-1, with its copy on disk. A verdict is cached for a day; an
    /// object that was never cached counts as expired.
    /// </summary>
    internal sealed class ScanObject
    {
        internal enum ScanStatuses { Queued, Scanning, Completed }

        /// <summary>
        /// 0 is "no determination"; detections are positive, the harmless verdicts at or below 0.
        /// </summary>
        internal enum ScanDeterminations
        {
            eGood = -5, Clean = -4, ProbablySafe = -3, ProbablyHarmless = -2, Ignore = -1, Unknown = 0,
            Suspicious = 1, PossiblyHarmful = 2, ProbablyHarmful = 3, ePup = 4, Malicious = 5, eBad = 6, Malware = 7
        }

        private static readonly TimeSpan CacheValidity = TimeSpan.FromDays(1);

        internal string SHA1 { get; private set; }
        internal bool IsCached { get; private set; }
        internal bool IsExpired { get { return !IsCached || CachedDate < DateTime.Now - CacheValidity; } }
        internal bool IsSafe { get; set; }
        internal DateTime LastScannedInternal { get; set; }
        internal DateTime CachedDate { get; set; }
        internal DateTime ScanDate { get; set; }
        internal List<ScanDetection> ScanDetections { get; private set; } = new List<ScanDetection>();
        internal ScanDeterminations ScanDetermination { get; private set; }
        internal ScanStatuses ScanStatus { get; set; }

        internal ScanObject(string sha1)
        {
            SHA1 = sha1.ToLower();
            loadCache();
        }

        private static string cachePath(string sha1)
        {
            return Path.Combine(Manager.CurrentDirectory, "ScanCache", sha1.ToLower() + ".xml");
        }

        internal static void deleteCache(string sha1)
        {
            File.Delete(cachePath(sha1));
        }

        internal void loadCache()
        {
            string path = cachePath(SHA1);
            if (!File.Exists(path))
            {
                return;
            }
            XmlDocument cached = new XmlDocument();
            cached.Load(path);
            loadFromXML(cached);
            IsCached = true;
            CachedDate = File.GetLastWriteTime(path);
        }

        /// <summary>
        /// Reads this hash's node (response/object[@jSHA1]) of a scan-results reply; the other
        /// nodes of a batch reply are left alone.
        /// </summary>
        internal void loadFromXML(XmlDocument response)
        {
            XmlNode node = response.SelectSingleNode("response/object[@jSHA1='" + SHA1 + "']");
            if (node == null)
            {
                return;
            }
            XmlNode determination = node.SelectSingleNode("jDetermination");
            ScanDeterminations value = ScanDeterminations.Unknown;
            if (determination != null)
            {
                Enum.TryParse(determination.InnerText, out value);
            }
            ScanDetermination = value;
            ScanDetections = new List<ScanDetection>();
            foreach (XmlNode detection in node.SelectNodes("detections/detection"))
            {
                ScanDetection.Determinations detectionDetermination;
                Enum.TryParse(detection.Attributes["jDetermination"]?.Value, out detectionDetermination);
                ScanDetections.Add(new ScanDetection
                {
                    Engine = detection.Attributes["jEngine"]?.Value ?? "",
                    EngineName = detection.Attributes["jEngineName"]?.Value ?? "",
                    DetectionName = detection.Attributes["jDetectionName"]?.Value ?? "",
                    Determination = detectionDetermination
                });
            }
        }

        internal void saveCache(XmlDocument response)
        {
            XmlNode node = response.SelectSingleNode("response/object[@jSHA1='" + SHA1 + "']");
            if (node == null)
            {
                return;
            }
            XmlDocument cached = new XmlDocument();
            cached.AppendChild(cached.CreateElement("response")).AppendChild(cached.ImportNode(node, true));
            Directory.CreateDirectory(Path.GetDirectoryName(cachePath(SHA1)));
            cached.Save(cachePath(SHA1));
        }
    }

    /// <summary>
    /// One engine's finding for a file.
    /// </summary>
    internal sealed class ScanDetection
    {
        internal enum Determinations { determination_Unknown, determination_Good, determination_Pup, determination_Bad }

        internal string Engine { get; set; }
        internal string EngineName { get; set; }
        internal string DetectionName { get; set; }
        internal Determinations Determination { get; set; }
    }

    /// <summary>
    /// A detected file queued for the user or for quarantine.
    /// </summary>
    internal sealed class MalwareDetection
    {
        internal FileObject oFileObject { get; private set; }
        internal bool IsDisplayed { get; set; }
        internal string QuarantineGUID { get; set; }

        internal MalwareDetection(FileObject o)
        {
            oFileObject = o;
        }
    }

    /// <summary>
    /// A list whose entries drop out once their expiry time has passed.
    /// </summary>
    internal sealed class ExpiringList<T>
    {
        private readonly Dictionary<T, DateTime> items = new Dictionary<T, DateTime>();

        internal void Add(T item, DateTime expiresAt)
        {
            lock (items)
            {
                items[item] = expiresAt;
            }
        }

        internal bool Contains(T item)
        {
            lock (items)
            {
                DateTime expiresAt;
                return items.TryGetValue(item, out expiresAt) && expiresAt > DateTime.Now;
            }
        }
    }
}
