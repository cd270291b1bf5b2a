/*
 * Small string helpers: null-tolerant checks, replacement of several characters or substrings,
 * prefix matching at an offset, spacing of camel-case words and splitting on CRLF.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace LORDATRA.NetExtension
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns the input unchanged when it is null or no longer than length; e.g. "abcdef" with
        /// 3 gives "abc".
        /// </summary>
        [return: NotNullIfNotNull("value")]
        public static string? Truncate(this string? value, int length)
        {
            return (value == null || value.Length <= length) ? value : value.Substring(0, length);
        }

        [JetBrains.Annotations.ContractAnnotation("aStr:null=>true")]
        public static bool IsNullOrEmpty([Attributes.ValidatedNotNull][NotNullWhen(returnValue: false)] this string? aStr)
        {
            return string.IsNullOrEmpty(aStr);
        }

        public static string? EmptyToNull(this string inputString)
        {
            return IsNullOrEmpty(inputString) ? null : inputString;
        }

        public static string ReplaceAll(this string str, char[] chars, char replaceWith)
        {
            if (chars != null)
            {
                foreach (char c in chars)
                    str = str.Replace(c, replaceWith);
            }

            return str;
        }

        /// <summary>
        /// Replacements run in array order on the running result, so a later entry can match text
        /// that an earlier one produced; a null array leaves the string as it is.
        /// </summary>
        public static string ReplaceAll(this string str, string[] strings, string replaceWith)
        {
            if (strings != null)
            {
                foreach (string c in strings)
                    str = str.Replace(c, replaceWith);
            }

            return str;
        }

        /// <summary>
        /// When str is null, the lifted comparison of a null int with 0 is false, so a null string
        /// contains nothing.
        /// </summary>
        public static bool Contains(this string? str, string value, StringComparison comparisonType)
        {
            return str?.IndexOf(value, comparisonType) >= 0;
        }

        public static bool StartsWith(this string str, string value, int startIndex, StringComparison comparisonType)
        {
            // Keeps Substring from running past the end; e.g. "abcdef", "cd", 2 compares "cd" with
            // "cd" and returns true.
            if (str.Length < startIndex + value.Length)
                return false;

            string substr = str.Substring(startIndex, value.Length);
            return substr.Equals(value, comparisonType);
        }

        public static string InsertWhiteSpacesBetweenWords(this string name)
        {
            var sb = new StringBuilder();
            foreach (var c in name)
            {
                // A space goes only before an uppercase letter that follows a non-uppercase one:
                // "FirstName" gives "First Name", while "IOError" stays unchanged.
                if (char.IsUpper(c) && sb.Length > 0)
                    if (sb.Length > 0 && !char.IsUpper(sb[sb.Length - 1]))
                        sb.Append(' ');
                sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only "\r\n" separates lines, and empty entries are dropped, so blank lines vanish and a
        /// lone "\n" stays inside a line.
        /// </summary>
        public static string[] SplitByLines(this string value) =>
            value.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
    }
}
