using System;
using System.Text;

namespace calbeBex.Utilities
{
    internal static class StringUtils
    {
        /// <summary>
        /// MD5 of the text as lowercase hex; the same value as Reason.StringCrypt.createMD5Hash.
        /// </summary>
        internal static string createMD5Hash(this string text)
        {
            return Reason.StringCrypt.createMD5Hash(text);
        }

        /// <summary>
        /// The text cut to maxLength characters, the cut marked by the suffix.
        /// </summary>
        internal static string TrimString(string text, int maxLength, string suffix)
        {
            return text.Length <= maxLength ? text : text.Substring(0, maxLength - suffix.Length) + suffix;
        }
    
        /// <summary>
        /// The text broken into lines of at most width characters, at spaces where it can be.
        /// </summary>
        internal static string wrapText(string text, int width)
        {
            StringBuilder wrapped = new StringBuilder();
            foreach (string paragraph in text.Split(new[] { Environment.NewLine }, StringSplitOptions.None))
            {
                int lineLength = 0;
                foreach (string word in paragraph.Split(' '))
                {
                    if (lineLength > 0 && lineLength + 1 + word.Length > width)
                    {
                        wrapped.AppendLine();
                        lineLength = 0;
                    }
                    else if (lineLength > 0)
                    {
                        wrapped.Append(' ');
                        lineLength++;
                    }
                    wrapped.Append(word);
                    lineLength += word.Length;
                }
                wrapped.AppendLine();
            }
            return wrapped.ToString().TrimEnd();
        }

        /// <summary>
        /// A byte count in the largest unit that keeps it at 1 or more, e.g. "1.5 MB".
        /// </summary>
        internal static string FormatBytes(long bytes)
        {
            string[] units = { "bytes", "KB", "MB", "GB", "TB" };
            double value = bytes;
            int unit = 0;
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return unit == 0 ? bytes + " bytes" : value.ToString("0.#") + " " + units[unit];
        }

        /// <summary>
        /// FormatBytes of a count given as text; text that is not a number comes back as it is.
        /// </summary>
        internal static string FormatBytes(string bytes)
        {
            long value;
            return long.TryParse(bytes, out value) ? FormatBytes(value) : bytes;
        }

        /// <summary>
        /// A time span down to minutes, e.g. "1 d 2 h 25 min".
        /// </summary>
        internal static string FormatTimeSpan_ToMins(TimeSpan span)
        {
            return (span.Days > 0 ? span.Days + " d " : "") + (span.Days > 0 || span.Hours > 0 ? span.Hours + " h " : "") + span.Minutes + " min";
        }
    }
}
