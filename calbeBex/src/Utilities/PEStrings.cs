#pragma warning disable 1591

namespace calbeBex.Utilities {

using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class PEStrings
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PEStrings()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static List<string> getStrings(string filePath, int minLength, bool processSubstrings, bool ascii, bool excludeCommon)
    {
        List<string> strings = new List<string>();
        // A missing file yields an empty list rather than an exception.
        if (!File.Exists(filePath))
            return strings;
        using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                // The whole file is read into memory at once; the cast to int limits this to files
                // under 2 GB.
                byte[] preCode = reader.ReadBytes((int)fileStream.Length);

                // See if the current byte is printable ASCII
                for (int i = 0; i < preCode.Length; i++)
                {
                    if (preCode[i] >= 0x20 && preCode[i] <= 0x7E)
                    {
                        // In wide mode the first character's NUL at i+1 is assumed, not checked,
                        // so scanning resumes at i+2.
                        int j = ascii ? i + 1 : i + 2;

                        // If so, check each byte after that for printable ASCII
                        for (; j < preCode.Length; j++)
                        {
                            // If the current byte is NOT printable ASCII, stop processing the current string
                            if (preCode[j] < 0x20 || preCode[j] > 0x7E)
                                break;

                            // If scanning for Unicode, ensure that the next byte is a NUL byte
                            if (!ascii)
                            {
                                // If not, stop processing the current string
                                if (j + 1 < preCode.Length && preCode[j + 1] != 0x00)
                                    break;

                                // If so, skip the NUL byte
                                j++;
                            }
                        }

                        // Calculate the length of the current string
                        int stringLength = ascii ? j - i : (j - i) / 2;

                        // If the string >= minimum required length, save it as a potential candidate
                        if (stringLength >= minLength)
                        {
                            string str = "";

                            // Build the string
                            for (int k = i; k < j; k++)
                            {
                                str += (char)preCode[k];

                                // If scanning for Unicode, increment by one each time to skip the NUL byte
                                if (!ascii)
                                    k++;
                            }

                            // Add the string to our list
                            if (!strings.Contains(str))
                            {
                                if (!excludeCommon || (excludeCommon && !isCommonString(str)))
                                {
                                    strings.Add(str);
                                    if (processSubstrings)
                                    {
                                        ArrayList subStrings = extractSubStrings(str, minLength);
                                        foreach (string s in subStrings)
                                        {
                                            if (!strings.Contains(s))
                                            {
                                                // The filter here tests each combination s on its own.
                                                if (!excludeCommon || (excludeCommon && !isCommonString(s)))
                                                    strings.Add(s);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Proceed to the end of the current string
                        i = j;
                    }
                }
                reader.Close();
            }
            fileStream.Close();
        }
        return strings;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static ArrayList extractSubStrings(string s, int length)
    {
        ArrayList substrings = new ArrayList();
        ArrayList temp = new ArrayList();
        string currentString = "";
        string workingString = "";

        // Split the string into alternating runs of letters and separators
        for (int i = 0; i < s.Length; i++)
        {
            if ((s[i] >= 'A' && s[i] <= 'Z') || (s[i] >= 'a' && s[i] <= 'z'))
            {
                if (workingString.Length > 0)
                {
                    // Separators are only kept between two runs of letters
                    if (temp.Count > 0)
                        temp.Add(workingString);
                    workingString = "";
                }
                currentString += s[i];
            }
            else
            {
                if (currentString.Length > 0)
                {
                    temp.Add(currentString);
                    currentString = "";
                }
                workingString += s[i];
            }
        }

        if (currentString.Length > 0)
            temp.Add(currentString);

        // Returns no combinations for runs with more than 300 pieces, since the joins below grow
        // with the square of the count.
        if (temp.Count > 300)
            return substrings;

        // Join every sequence of runs that starts and ends with letters
        for (int currentLength = 1; currentLength <= temp.Count; currentLength += 2)
        {
            for (int start = 0; start <= temp.Count - currentLength; start += 2)
            {
                string workingSub = "";
                for (int pos = start; pos < start + currentLength; pos++)
                    workingSub += temp[pos];

                if (!substrings.Contains(workingSub) && workingSub.Length >= length)
                    substrings.Add(workingSub);
            }
        }

        return substrings;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool isCommonString(string s)
    {
        int length = s.Length;
        // Only the first three checks use the lower-cased copy; the common-pattern checks below
        // are case-sensitive.
        string test = s.ToLower();

        // Strings holding these patterns are never treated as common
        if (test.Contains("<pattern-01>"))
            return false;
        if (test.Contains("<pattern-02>"))
            return false;
        if (test.Contains("<pattern-03>") && test.Contains("<pattern-04>") && length > 8)
            return false;

        // Strings holding these patterns are common
        if (s.Contains("<pattern-05>"))
            return true;
        if (s.Contains("<pattern-06>"))
            return true;
        if (s.Contains("<pattern-07>"))
            return true;
        if (s.Contains("<pattern-08>"))
            return true;
        if (s.Contains("<pattern-09>"))
            return true;
        if (s.Contains("<pattern-10>"))
            return true;
        if (s.Contains("<pattern-11>"))
            return true;
        if (s.Contains("<pattern-12>"))
            return true;
        if (s.Contains("<pattern-13>"))
            return true;
        if (s.Contains("<pattern-14>") && s.Contains("<pattern-15>"))
            return true;

        // Strings with many characters that are neither letters nor digits are common
        int matchCount = s.Count(c => !char.IsLetterOrDigit(c));
        if (length < 10 && matchCount >= 2)
            return true;
        if (length < 12 && matchCount >= 3)
            return true;
        if (length < 16 && matchCount >= 4)
            return true;
        if (length < 20 && matchCount >= 5)
            return true;
        if (length < 24 && matchCount >= 6)
            return true;
        if (length < 28 && matchCount >= 7)
            return true;
        if (length < 32 && matchCount >= 8)
            return true;
        if (length < 36 && matchCount >= 9)
            return true;
        if (length < 40 && matchCount >= 10)
            return true;
        if (length < 50 && matchCount >= 11)
            return true;
        if (length < 60 && matchCount >= 12)
            return true;
        if (length < 70 && matchCount >= 13)
            return true;
        if (length < 80 && matchCount >= 14)
            return true;
        return matchCount >= 15;
    }
}

}
