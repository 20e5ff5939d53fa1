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
    }
}
