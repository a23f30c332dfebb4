/*
 * Small file and process helpers: one appends text to a file, one creates a named subdirectory and
 * falls back to a second location when access is refused, and one opens a path through
 * Process.Start and reports failure as false.
 */
using System;
using System.Diagnostics;
using System.IO;

internal class FileUtility
{
    public static void AppendText(string textToLog, string filePath)
    {
        File.AppendAllText(filePath, textToLog);
    }

    public static string EnsureDirectory(string directoryName, string localDirectory, string currentWorkingDirectory)
    {
        try
        {
            var newDirectoryPath = Path.Combine(localDirectory, directoryName);
            Directory.CreateDirectory(newDirectoryPath);
            return newDirectoryPath;
        }
        catch (UnauthorizedAccessException)
        {
            // Only UnauthorizedAccessException moves creation to currentWorkingDirectory; any
            // other exception from the first attempt propagates.
            var newDirectoryPath = Path.Combine(currentWorkingDirectory, directoryName);
            Directory.CreateDirectory(newDirectoryPath);
            return newDirectoryPath;
        }
    }

    public static bool TryOpenPath(string filePath)
    {
        try
        {
            Process.Start(filePath);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
