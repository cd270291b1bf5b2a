using System.IO;

namespace LORDATRA.NetExtension.Helpers;

/// <summary>
/// Some useful method to work with file system
/// </summary>
public static class FileHelper
{
    /// <summary>
    /// Ensure that the directory where file is placing actually exists
    /// </summary>
    /// <remarks>
    /// If directory is not exists, it will be created automatically
    /// </remarks>
    /// <param name="filePath">Absolute or relative path to file</param>
    /// <seealso cref="Path.GetDirectoryName"/>
    /// <seealso cref="Directory.CreateDirectory"/>
    public static void EnsureFileDirectoryExists(string filePath)
    {
        // GetDirectoryName returns null for a root path, and then nothing is created.
        string directory = Path.GetDirectoryName(filePath);
        // CreateDirectory also creates any missing parent directories.
        if (directory != null && !Directory.Exists(directory))
            Directory.CreateDirectory(directory);
    }
}
