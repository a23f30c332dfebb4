/*
 * Writes transfer log items to timestamped text files and opens them through FileUtility.
 * SaveToFile writes each item as its timestamp, bracketed type and message, one per line. It
 * appends them to a file named after the time, address, target type and transfer type. The log
 * folder is resolved on the first save and again whenever it no longer exists, so
 * ShouldLogInRootFolder only takes effect at those moments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TransferGUI.Interfaces;
using TransferGUI.Models;
using TransferGUI.Utilities.Enums;

namespace TransferGUI.Services;

public class LoggerService : ILoggerService
{
    public const string TransferLogsFolderName = "TransferLogs";

    private const string LogFileExtension = "log";
    private readonly string m_RootDirectoryPath;
    private readonly string m_TempDirectoryPath;

    /// <summary>
    /// Null until the first save. Directory.Exists returns false for null, which makes the first
    /// save resolve the folder.
    /// </summary>
    private string m_TrasferLogsFolderPath;

    public bool ShouldLogInRootFolder { get; set; }

    public LoggerService()
        : this(AppDomain.CurrentDomain.BaseDirectory, Path.GetTempPath())
    { }

    public LoggerService(string rootDirectoryPath, string tempDirectoryPath)
    {
        m_RootDirectoryPath = rootDirectoryPath;
        m_TempDirectoryPath = tempDirectoryPath;
    }

    public bool OpenLogFile(string filePath)
    {
        return FileUtility.TryOpenPath(filePath);
    }

    public string SaveToFile(IEnumerable<LogItem> logItems, string ipAddress, string targetType, TransferType transferType)
    {
        if (logItems is null)
        {
            return string.Empty;
        }

        var contentToWrite = string.Join(Environment.NewLine, logItems.Select(x => $"{x.TimeStamp} [{x.LogItemType}] {x.Message}"));
        // Only an empty sequence reaches this, since every formatted item contains at least the
        // bracketed type.
        if (string.IsNullOrEmpty(contentToWrite))
        {
            return string.Empty;
        }

        if (!Directory.Exists(m_TrasferLogsFolderPath))
        {
            var folderToSaveLogs = ShouldLogInRootFolder ? m_RootDirectoryPath : m_TempDirectoryPath;
            m_TrasferLogsFolderPath = FileUtility.EnsureDirectory(TransferLogsFolderName, folderToSaveLogs, m_TempDirectoryPath);
        }

        var filePath = Path.Combine(m_TrasferLogsFolderPath, GetLogFileName(ipAddress, targetType, transferType));

        // Two saves within the same second with the same address, target type and transfer type
        // get the same name, so the second save appends to the first file.
        FileUtility.AppendText(contentToWrite, filePath);
        return filePath;
    }

    private static string GetLogFileName(string ipAddress, string targetType, TransferType transferType)
    {
        // Spaces are removed from the target type, so "Panel A" becomes "PanelA". An empty address
        // or target type is left out together with its " - " separator.
        var fileName = $"{DateTime.Now:yyyy-MM-dd HH.mm.ss}{(string.IsNullOrEmpty(ipAddress) ? string.Empty : $" - {ipAddress}")}{(string.IsNullOrEmpty(targetType) ? string.Empty : $" - {targetType.Replace(" ", string.Empty)}")} - {transferType}.{LogFileExtension}";

        char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
        for (int i = 0; i < invalidFileNameChars.Length; i++)
        {
            // Characters not allowed in file names, such as ':' in an IPv6 address, become '_'.
            fileName = fileName.Replace(invalidFileNameChars[i], '_');
        }

        return fileName;
    }
}
