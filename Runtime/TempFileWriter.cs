/*
 * Writes a batch file that sets the supplied environment variables in a local scope, runs the
 * executable with its arguments, then pauses, and returns the file's path. Every call first
 * empties a CommandFiles folder under the temp directory, then writes a new randomly named .cmd
 * file there.
 */
using System;
using System.IO;
using Peldevio.ApplicationFramework.Tools.CliProcess;

internal static class TempFileWriter
{
    public static string WriteDiagnosticsFile(string executable, string arguments, ConsoleWindowCliProcessOptions options)
    {
        var fileName = GetFileName();

        using (Stream stream = File.OpenWrite(fileName))
        {
            using (var writer = new StreamWriter(stream))
            {
                GenerateFileContents(executable, arguments, options, writer);

                // Returning inside the using blocks still disposes the writer and stream, so the
                // text is flushed before the caller gets the path.
                return fileName;
            }
        }
    }

    private static string GetFileName()
    {
        var rootFolder = Path.Combine(Path.GetTempPath(), "CommandFiles");
        DeleteOldFiles(rootFolder);

        return Path.Combine(rootFolder, Path.GetRandomFileName() + ".cmd");
    }

    private static void DeleteOldFiles(string rootFolder)
    {
        // CreateDirectory returns the folder whether or not it already exists, so the first call
        // also creates it.
        var folder = Directory.CreateDirectory(rootFolder);

        foreach (var file in folder.GetFiles())
        {
            try
            {
                // A file that cannot be deleted is left in place, and the loop moves on.
                file.Delete();
            }
            catch (Exception)
            {
                // Squelch exceptions
            }
        }
    }

    private static void GenerateFileContents(string executable, string arguments, ConsoleWindowCliProcessOptions opts, TextWriter writer)
    {
        // @setlocal keeps the set commands below from changing the environment that ran the
        // script.
        var line = "@setlocal";

        writer.WriteLine(line);

        foreach (string key in opts.EnvironmentVariables.Keys)
        {
            // The whole key=value pair is quoted; for example, key A with value b c gives: set
            // "A=b c".
            line = "set \"" + key + "=" + opts.EnvironmentVariables[key] + "\"";
            writer.WriteLine(line);
        }

        // Only the executable is quoted; the arguments are written unchanged.
        line = executable.ToQuoted() + " " + arguments;
        writer.WriteLine(line);
        writer.WriteLine("@pause");
    }
}
