/*
 * Hashes bytes or text with MD5 and returns the hash as a shortened Base64 string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using JetBrains.Annotations;

using LORDATRA.NetExtension.Extensions;

namespace LORDATRA.NetExtension.Helpers;

[PublicAPI]
public static class MD5Helper
{
    public static string GetHashAsBase64String(byte[] buffer)
    {
        using MD5 provider = MD5.Create();

        // A 16-byte hash is 24 Base64 chars ending in "=="; trimming leaves 22. ReplaceAll is
        // given '+', '/', '=' and '_'.
        return Convert
            .ToBase64String(provider.ComputeHash(buffer))
            .TrimEnd('=')
            .ReplaceAll(['+', '/', '='], '_');
    }

    /// <summary>
    /// Text is hashed as UTF-16 bytes, so "abc" hashes 6 bytes.
    /// </summary>
    public static string GetHashAsBase64String(string buffer) => GetHashAsBase64String(Encoding.Unicode.GetBytes(buffer));
}
