using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace LORDATRA.NetExtension.Helpers;

/// <summary>
/// Provides logging functionality (for specific purposes only)
/// </summary>
public static class LogHelper
{
    /// <summary>
    /// Stays null until Initialize is called, so messages written before then are dropped.
    /// </summary>
    private static Action<string>? _writeLogAction;

    /// <summary>
    /// Initializes the helper
    /// </summary>
    public static void Initialize(Action<string> writeLogAction) => _writeLogAction = writeLogAction;

    private static void Write(string text, string filePath, int lineNumber, string memberName)
    {
        // Keeps only the last directory and the file name, e.g. "/src/App/Helpers/Foo.cs" becomes
        // "Helpers\Foo.cs". The backslash is used on every platform.
        string fileName = Path.GetFileName(Path.GetDirectoryName(filePath))
                        + "\\"
                        + Path.GetFileName(filePath);

        // The thread id lets interleaved lines from different threads be told apart, e.g.
        // "[Helpers\Foo.cs, 42 (Run), TID=7] text".
        string prefix = $"[{fileName}, {lineNumber} ({memberName}), TID={Environment.CurrentManagedThreadId}] ";

        _writeLogAction?.Invoke(prefix + text);
    }

    /// <summary>
    /// Writes error log
    /// </summary>
    /// <param name="text">Log text</param>
    /// <param name="filePath">Path to source code</param>
    /// <param name="lineNumber">Line number</param>
    /// <param name="memberName">Member name</param>
    [Obsolete("Think  twice before using this class. This static method is for specific cases only")]
    public static void WriteError(string text,
        [CallerFilePath] string filePath = "",
        [CallerLineNumber] int lineNumber = 0,
        [CallerMemberName] string memberName = "") => Write(text, filePath, lineNumber, memberName);

    /// <inheritdoc cref="WriteError(string,string,int,string)"/>
    /// <param name="exception">Exception object</param>
    [Obsolete("Think  twice before using this class. This static method is for specific cases only")]
    public static void WriteError(
        string text,
        Exception exception,
        [CallerFilePath] string filePath = "",
        [CallerLineNumber] int lineNumber = 0,
        [CallerMemberName] string memberName = "") => Write($"{text}: {exception}", filePath, lineNumber, memberName);
}
