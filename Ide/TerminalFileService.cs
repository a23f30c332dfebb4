/*
 * Talks to a terminal through a TransferClient built from a URL. Command documents (terminal info,
 * delete files, file backup, transfer ready) go out through SendMessageAsync, and null or error
 * replies become TerminalCommunicationException. Uploads take a separate path: TransferFilesAsync
 * opens its own TCP connection, sends each file as a header plus bytes, and waits for a reply per
 * file before reporting progress. When every file is sent, TransferReady goes over the main
 * connection. GetFileAsync fetches terminal info first when no project path is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Transfer;
using Transfer.Communication;
using Transfer.Resources;

internal sealed class TerminalFileService : ITerminalFileService
{
    /// <summary>
    /// Carries every command message; its Host also names the server for the TCP upload and for
    /// progress texts.
    /// </summary>
    private readonly TransferClient _connection;
    /// <summary>
    /// Receives verbose, success and failure messages plus percentages, and is also handed to the
    /// TransferClient.
    /// </summary>
    private readonly IProgress<TransferResult> _progress;

    public TerminalFileService(string url, IProgress<TransferResult> progress)
    {
        _progress = progress;
        _connection = new TransferClient(url, progress);
    }

    /// <summary>
    /// Yhteyden nimi.
    /// </summary>
    public string Name => _connection != null ? _connection.Host : string.Empty;

    /// <summary>
    /// Varmistaa, että palvelimeen on saatu yhteys.
    /// </summary>
    public async Task<bool> VerifyConnectionAsync()
    {
        // Only tests whether the host is reachable; the existing connection instance supplies
        // nothing but its Host.
        return await TransferClient.CanConnectAsync(_connection.Host).ConfigureAwait(false);
    }

    public async Task DeleteFilesAsync(IEnumerable<string> filesToDelete, IEnumerable<string> cabPathsToUninstall, ITerminalInfoSubset targetTerminalInfoSubset,
        string terminalSettings, IEnumerable<string> fontLinks, int millisecondsTimeout)
    {
        // Only file names are sent, lowercased and grouped under the target path; the command is
        // built fully before anything is sent.
        var command = GetDeleteFilesCommand(targetTerminalInfoSubset, filesToDelete, cabPathsToUninstall, terminalSettings, fontLinks);
        var response = await _connection.SendMessageAsync(command, millisecondsTimeout).ConfigureAwait(false);
        // A null reply and a reply carrying an Error both end in the same exception type; the
        // second appends the terminal's error text.
        if (response == null)
            throw new TerminalCommunicationException(TransferLibTexts.LocalizedText29);
        if (!string.IsNullOrEmpty(response.Error))
            throw new TerminalCommunicationException(TransferLibTexts.LocalizedText29 + StringTable.GetString(21266) +
                                                     TransferLibTexts.LocalizedText42 + $" {response.Error}");
    }

    public async Task<ITerminalResponse> GetFileAsync(string sourcePath, int millisecondsTimeout, string projectPath = null)
    {
        // With no project path, one extra round trip fetches terminal info, and the timeout
        // applies to each request separately.
        if (string.IsNullOrEmpty(projectPath))
        {
            var terminalInfo = await GetTerminalInfoAsync(millisecondsTimeout);
            projectPath = terminalInfo.TargetProjectPath;
        }
        var command = await GetBackupCommandAsync(sourcePath, millisecondsTimeout, projectPath);
        return await _connection.SendMessageAsync(command, millisecondsTimeout).ConfigureAwait(false);
    }

    public async Task<bool> WriteFileToStream(string targetFolderPath, Func<Stream> openTargetStream, int millisecondsTimeout)
    {
        var response = await GetFileAsync(targetFolderPath, millisecondsTimeout, null);
        // Returns false instead of throwing when the reply is missing, of another type, or has no
        // in-memory stream.
        if (response?.ResponseMessageType != MessageType.TransferMemoryStreamFile)
            return false;
        var sourceStream = response.FileInMemory;
        if (sourceStream == null)
            return false;
        // Runs on the thread pool, reads the whole source into one array sized from its Length,
        // then writes it out; disposing the reader also disposes the response's stream, and the
        // target stream is disposed too.
        await Task.Run(() =>
        {
            using (var stream = openTargetStream())
            using (var sr = new BinaryWriter(stream))
            using (var br = new BinaryReader(sourceStream))
            {
                var count = (int)sourceStream.Length;
                var fileContent = br.ReadBytes(count);
                sr.Write(fileContent, 0, fileContent.Length);
            }
        });
        return true;
    }

    public async Task<ITerminalInfoSubset> GetTerminalInfoAsync(int millisecondsTimeout)
    {
        try
        {
            var command = new TerminalResponse { Command = CommandType.TerminalInfo };
            // Asks for the username item plus the Osver and BM_Version items.
            command.SetCommandValue(CommandEnum.FileData, default(ValueKind), "username", CommandEnum.DirectoryInfo.ToString());
            AddTerminalInfoElement(command, nameof(CommandEnum.Osver));
            AddTerminalInfoElement(command, nameof(CommandEnum.BM_Version));
            var response = await _connection.SendMessageAsync(command, millisecondsTimeout).ConfigureAwait(false);
            if (response == null)
                throw new TerminalCommunicationException(TransferLibTexts.LocalizedText22);
            return response.TerminalInfo;
        }
        catch (Exception ex)
        {
            // Every failure, including the null-reply exception above, is rethrown with the same
            // text and the original kept as inner exception.
            throw new TerminalCommunicationException(TransferLibTexts.LocalizedText22, ex);
        }
    }

    public async Task TransferFilesAsync(IEnumerable<string> filesToSend, ITerminalInfoSubset targetTerminalInfoSubset, int millisecondsTimeout,
        CancellationToken cancellationToken, int progressStart, int progressEnd)
    {
        _progress.ReportProgress(string.Format(TransferLibTexts.LocalizedText67, _connection.Host), TransferStatus.Verbose);
        // Missing files are dropped silently; materialising the list makes the length lookup and
        // the send loop use the same set.
        filesToSend = filesToSend.Where(File.Exists).ToList();
        // Lengths are read once up front; a repeated path makes ToDictionary throw before any
        // connection is opened.
        var filePathsAndLengths = GetFileLengths(filesToSend);
        var filesize = filePathsAndLengths.Sum(e => e.Value);
        long transferred = 0;
#pragma warning disable IDE0067 // Dispose objects before losing scope
        // Linger on with zero timeout makes closing reset the socket at once instead of waiting
        // for unsent data.
        using (var tcpClient = new TcpClient { LingerState = new LingerOption(true, 0) })
#pragma warning restore IDE0067 // Dispose objects before losing scope
        {
            // Uploads use a fixed port on the same host, separate from the command connection.
            await tcpClient.ConnectAsync(_connection.Host, 9999).ConfigureAwait(false);
            using (var stream = tcpClient.GetStream())
            using (var br = new BinaryReader(stream))
            using (var writer = new AsyncStreamWriter(stream))
            {
                foreach (var file in filesToSend)
                {
                    await SendFileToWriterAsync(file, targetTerminalInfoSubset.TargetPath, writer, br, stream, millisecondsTimeout).ConfigureAwait(false);
                    transferred += filePathsAndLengths[file];
                    // Integer arithmetic: with progressStart 20, progressEnd 80 and files of 300
                    // and 700 bytes, the first file gives 30% and reports 20 + 60 * 30 / 100 = 38,
                    // the second reports 80. An all-empty set counts as 100%.
                    var percentage = filesize > 0 ? transferred * 100 / filesize : 100;
                    _progress.ReportProgressPercentage((int)(progressStart + (progressEnd - progressStart) * percentage / 100));
                    // Cancellation is checked only between files, so a file in flight finishes,
                    // and a cancelled run never sends TransferReady.
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
        }
        // Sent over the command connection after the upload socket has been closed.
        await ReportReadyToTerminalAsync(millisecondsTimeout).ConfigureAwait(false);
        _progress.ReportProgress(TransferLibTexts.LocalizedText36, TransferStatus.Success);
    }

    private static TerminalResponse GetDeleteFilesCommand(
        ITerminalInfoSubset targetTerminalInfoSubset,
        IEnumerable<string> filesToDelete,
        IEnumerable<string> cabPathsToUninstall,
        string terminalSettings, IEnumerable<string> fontLinks)
    {
        var command = new TerminalResponse { Command = CommandType.DeleteFiles };
        command.SetCommandValue(CommandEnum.FileData, default(ValueKind), StringTable.GetString(21396), CommandEnum.DirectoryInfo.ToString());
        var commands = command.FindAndEnsureElement(CommandEnum.DirectoryInfo.ToString(), StringTable.GetString(21396),
            CommandEnum.DirectoryInfo.ToString(), "name", StringTable.GetString(21396), targetTerminalInfoSubset.TargetPath, false);
        foreach (var filenameWithExtension in filesToDelete.Select(Path.GetFileName).Where(f => f != null))
            command.EnsureAttributeElement(commands, StringTable.GetString(21416), StringTable.GetString(21396), filenameWithExtension.ToLowerInvariant(), false);
        // Every cab path is nested under one uninstall root element holding the fixed path
        // literal.
        var uninstallRoot = command.EnsureAttributeElement(command.ResponseElement, CommandEnum.UninstallCab.ToString(), StringTable.GetString(21411), "/usr/lib/tera/", true);
        foreach (var relativePath in cabPathsToUninstall)
            command.EnsureAttributeElement(uninstallRoot, CommandEnum.UninstallCab.ToString(), StringTable.GetString(21411), relativePath, true);
        // Terminal settings and font links are added only for non-PC targets.
        if (!targetTerminalInfoSubset.IsPc)
        {
            command.EnsureAttributeElement(command.ResponseElement, CommandEnum.TerminalSettings.ToString(), StringTable.GetString(21429), terminalSettings, true);
            AddFontLinkData(command, fontLinks?.ToList());
        }
        return command;
    }

    private static void AddFontLinkData(TerminalResponse command, ICollection<string> fontLinks)
    {
        // A null or empty list adds no font element at all.
        if (fontLinks?.Any() != true)
            return;

        var fontLinkData = command.EnsureAttributeElement(command.ResponseElement, CommandEnum.FontLinkData.ToString(), StringTable.GetString(21322), CommandEnum.FontLinkData.ToString(), true);
        foreach (var fonts in fontLinks)
        {
            if (string.IsNullOrEmpty(fonts))
                continue;
            // Entries look like name=file;file. "Arial=a.ttf;b.ttf" yields a font element for
            // Arial whose attribute is "<fontFile>a.ttf</fontFile><fontFile>b.ttf</fontFile>".
            // Entries without '=' are skipped, and text after a second '=' is ignored.
            var fontcollection = fonts.Split('=');
            if (fontcollection.Length < 2)
                continue;
            var fontLinkFont = command.EnsureAttributeElement(fontLinkData, StringTable.GetString(21317), StringTable.GetString(21312), fontcollection[0], true);
            var fontFiles = fontcollection[1].Split(';');
            var stringBuilder = new StringBuilder();
            foreach (var fontFile in fontFiles)
                stringBuilder.Append("<fontFile>" + fontFile + "</fontFile>");
            fontLinkFont.SetAttribute(StringTable.GetString(21348), stringBuilder.ToString());
        }
    }

    private async Task<TerminalResponse> GetBackupCommandAsync(string sourcePath, int millisecondsTimeout, string projectPath)
    {
        // Both the project path and the source path go into directory info items of a single
        // FileBackup command.
        var command = new TerminalResponse { Command = CommandType.FileBackup };
        command.SetCommandValue(CommandEnum.DirectoryInfo, default(ValueKind), StringTable.GetString(21248), projectPath);
        command.SetCommandValue(CommandEnum.DirectoryInfo, default(ValueKind), StringTable.GetString(21273), sourcePath);
        return command;
    }

    private async Task SendFileToWriterAsync(string localFilePath, string terminalTargetPath, AsyncStreamWriter writer, BinaryReader br, Stream terminalStream, int millisecondsTimeout)
    {
        var fileName = Path.GetFileName(localFilePath);
        _progress.ReportProgress(string.Format(TransferLibTexts.LocalizedText82, fileName, _connection.Host), TransferStatus.Verbose);
        // The local file is closed before the terminal's reply is awaited.
        using (var fileStream = File.OpenRead(localFilePath))
        {
            try
            {
                await DoSendFileAsync(fileStream, writer, localFilePath, terminalTargetPath).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _progress.ReportProgress(TransferLibTexts.LocalizedText04 + StringTable.GetString(21189) +
                    string.Format(TransferLibTexts.LocalizedText82, fileName, _connection.Host) + StringTable.GetString(21186) + TransferLibTexts.LocalizedText42 + StringTable.GetString(21189) + ex.Message, TransferStatus.Failure);
                // The failure is reported first, then rethrown unchanged, so TransferFilesAsync
                // stops at this file.
                throw;
            }
        }
        await terminalStream.FlushAsync().ConfigureAwait(false);
        // Each file gets exactly one reply on the same socket, so files go strictly one at a time.
        // A null reply means a timeout; a reply with Error is reported and thrown.
        var response = await _connection.ReadCommandAsync(br, millisecondsTimeout).ConfigureAwait(false);
        if (response != null && !string.IsNullOrEmpty(response.Error))
        {
            _progress.ReportProgress(string.Format(TransferLibTexts.LocalizedText61, response.Error), TransferStatus.Failure);
            throw new Exception(string.Format(TransferLibTexts.LocalizedText61, response.Error));
        }
        else if (response == null)
            throw new TimeoutException();
    }

    private static async Task DoSendFileAsync(Stream fileStream, AsyncStreamWriter writer, string localFilePath, string terminalTargetPath)
    {
        var length = fileStream.Length;
        // The receiver reads this exact header order: int 2, file name, byte length, UTC write
        // time as a 16-character yyMMddHHmmssffff string, int 0, target directory, then exactly
        // length content bytes.
        await writer.WriteIntAsync(2).ConfigureAwait(false);
        await writer.WriteStringAsync(Path.GetFileName(localFilePath)).ConfigureAwait(false);
        await writer.WriteLongAsync(length).ConfigureAwait(false);
        var modified = File.GetLastWriteTime(localFilePath).ToUniversalTime();
        await writer.WriteStringAsync(modified.ToString(@"yyMMddHHmmssffff")).ConfigureAwait(false);
        await writer.WriteIntAsync(0).ConfigureAwait(false);
        await writer.WriteStringAsync(GetTargetDirectory(terminalTargetPath, localFilePath)).ConfigureAwait(false);

        await TransferClient.CopyStreamAsync(fileStream, writer.UnderlyingStream, length).ConfigureAwait(false);
        // Flushes after the content so the full file is on the wire before the reply is read.
        await writer.UnderlyingStream.FlushAsync().ConfigureAwait(false);
    }

    private static string GetTargetDirectory(string terminalTargetPath, string localFilePath)
    {
        // Drops everything up to and including the first separator; if there is none, IndexOf
        // gives -1 and the whole path stays. On Windows "C:\proj\sub\f.txt" becomes
        // "proj\sub\f.txt".
        localFilePath = localFilePath.Substring(localFilePath.IndexOf(Path.DirectorySeparatorChar) + 1);
        var directory = Path.GetDirectoryName(Last(localFilePath));
        // A path with no remaining directory lands directly in the terminal target path; otherwise
        // the directory is appended to it.
        return string.IsNullOrEmpty(directory) ? terminalTargetPath : Path.Combine(terminalTargetPath, directory);
    }

    private static string Last(string path)
    {
        // The separator is composed of two string-table entries, each chosen by what the path
        // contains; the result is the text after its last occurrence, or the whole path if it
        // never occurs.
        var sep = path.Contains(StringTable.GetString(21375)) ? StringTable.GetString(21375) : StringTable.GetString(21368);
        sep += path.Contains(StringTable.GetString(21360)) ? StringTable.GetString(21360) : StringTable.GetString(21262);
        var xs = path.Split(new[] { sep }, StringSplitOptions.None);
        return xs.Length > 0 ? xs.Last() : Path.GetFileName(path);
    }

    private static void AddTerminalInfoElement(ResponseDocumentBase command, string name)
    {
        // Adds one named item under the terminal info element; the caller passes names such as
        // Osver and BM_Version.
        command.FindAndEnsureElement(CommandEnum.DirectoryInfo.ToString(), StringTable.GetString(21260), CommandEnum.DirectoryInfo.ToString(),
            StringTable.GetString(21255), StringTable.GetString(21260), name, false);
    }

    private async Task ReportReadyToTerminalAsync(int millisecondsTimeout)
    {
        var command = new TerminalResponse { Command = CommandType.TransferReady };
        // The reply is awaited but not checked, so a failed ready message raises no error here.
        await _connection.SendMessageAsync(command, millisecondsTimeout).ConfigureAwait(false);
    }

    private static Dictionary<string, long> GetFileLengths(IEnumerable<string> files)
    {
        // Keys are the paths exactly as given; these lengths drive only the progress percentages,
        // not what is sent.
        return files.ToDictionary(p => p, p => new FileInfo(p).Length);
    }
}
