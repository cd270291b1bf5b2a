/*
 * Replaces every character the platform reports as invalid in file names with an underscore,
 * keeping the length and all other characters.
 */
using System.IO;
using System.Linq;

namespace LORDATRA.NetExtension.Helpers;

public static class PathHelper
{
    private static readonly System.Collections.Generic.HashSet<char> _invalidFilenameChars = [.. Path.GetInvalidFileNameChars()];

    public static string ConvertToValidFileName(string filename) => new(filename.Select(c => _invalidFilenameChars.Contains(c) ? '_' : c).ToArray());
}
