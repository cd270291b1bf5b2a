/*
 * Encodes a Guid as compact 22-character Base64 text.
 */
using System;

namespace LORDATRA.NetExtension
{
    public static class GuidExtensions
    {
        public static string ToBase64String(this Guid guid, bool replaceSpecialSymbols = true)
        {
            // The 16 bytes give 24 Base64 characters ending in two '=' pads, which Substring
            // drops.
            string str = Convert.ToBase64String(guid.ToByteArray()).Substring(0, 22);
            if (replaceSpecialSymbols)
            {
                str = str.Replace('+', '-').Replace('/', '_');
            }

            return str;
        }
    }
}
