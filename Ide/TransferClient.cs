/*
 * Sends one XML message to a host over TCP port 9999 and waits for a single reply. The reply is
 * read with a per-attempt timeout, and the host is pinged to decide whether a slow reply is still
 * worth waiting for. On the wire, each message starts with an int32 type. A file type is followed
 * by a header and, for the in-memory type, the file bytes. Any other type is followed by an int64
 * length and that many bytes of XML. Results and failures are reported through the supplied
 * progress sink, and the text of the last file reply is kept in a field.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Transfer;
using Transfer.Communication;
using Transfer.Resources;
using Transfer.Utilities;

internal sealed class TransferClient
{
    /// <summary>
    /// Timeout that IsHostReachable gives each ping.
    /// </summary>
    private readonly int pingTimeoutMs = TimeoutHelper.AwaitResponseTimeout5SecondsInMs;
    private const int BufferSize = 65536;
    /// <summary>
    /// Starting budget for ReadCommandAsync. One is spent on a failed receive, on an exception, or
    /// on each 100 ms wait while a cancelled receive is still running.
    /// </summary>
    private const int MaxAttempts = 4;
    private const int HeaderValue = 0;
    private readonly string host;
    private readonly IProgress<TransferResult> progress;
    /// <summary>
    /// Set from the text at the head of a file reply and copied into that reply's SuccessMessage.
    /// </summary>
    private string lastResponseText;

    internal string Host => this.host;

    internal TransferClient(string host, IProgress<TransferResult> progress)
    {
        this.host = host;
        this.progress = progress;
    }

    internal async Task<TerminalResponse> SendMessageAsync(TerminalResponse message, int readLimit)
    {
        XmlDocument document = message.GetDocument();
        using (TcpClient client = new TcpClient())
        {
            // Every send waits one second before connecting, so a call never completes sooner than
            // that.
            await Task.Delay(1000);
            await client.ConnectAsync(host, 9999);
            using (Stream stream = client.GetStream())
            using (BinaryReader reader = new BinaryReader(stream))
            {
                using (AsyncStreamWriter writer = new AsyncStreamWriter(stream))
                {
                    // Writes an int32 of 0, then an int64 byte count, then the XML bytes.
                    await SaveXmlAsync(writer, document);
                }
                await stream.FlushAsync();
                ReportExtensions.ReportProgress(progress, string.Format(TransferLibTexts.LocalizedText05, message.Command, host), TransferStatus.Verbose);
                // The reply is read on the same connection, and readLimit serves as the timeout
                // for each read attempt.
                return await ReadCommandAsync(reader, readLimit);
            }
        }
    }

    internal async Task<TerminalResponse> ReadCommandAsync(BinaryReader reader, int timeoutMs)
    {
        TerminalResponse response = null;
        int attempts = MaxAttempts;
        Task<ReceiveResult> receiveTask = null;
        CancellationTokenSource cancelSource = null;

        do
        {
            try
            {
                if (receiveTask != null && Extensions.IsStillRunning(receiveTask) && cancelSource.IsCancellationRequested)
                {
                    attempts--;
                    await Task.Delay(100);
                    continue;
                }

                cancelSource = new CancellationTokenSource();
                Task delay = Task.Delay(timeoutMs, cancelSource.Token);
                receiveTask = receiveTask ?? Task.Run(() => ReceiveMessageAsync(reader, cancelSource.Token), cancelSource.Token);
                Task completed = await Task.WhenAny(new Task[] { receiveTask, delay });
                if (completed == receiveTask)
                {
                    ReceiveResult result = await receiveTask;
                    if (result.Success)
                    {
                        response = result.Message;
                        break;
                    }
                    attempts--;
                }
                else if (Task.Run(() => IsHostReachable(host)).Result)
                {
                    continue;
                }

                cancelSource.Cancel();
            }
            catch (OperationCanceledException)
            {
                attempts--;
            }
            catch (Exception ex)
            {
                attempts--;
                ReportExtensions.ReportProgress(progress, ex);
            }
        } while (attempts > 0);

        if (response == null)
        {
            if (attempts <= 0)
            {
                ReportExtensions.ReportProgress(progress, string.Format(TransferLibTexts.LocalizedText47, host), TransferStatus.Failure);
                // Raised after the failure is reported, so callers see both the report and the
                // exception.
                throw new TimeoutException();
            }
        }
        else if (!string.IsNullOrEmpty(response.Error))
        {
            ReportExtensions.ReportProgress(progress, string.Format(TransferLibTexts.LocalizedText89, response.Error), TransferStatus.Verbose);
        }
        return response;
    }

    /// <summary>
    /// Only a SocketException turns into false. Any other exception from ConnectAsync reaches the
    /// caller.
    /// </summary>
    internal static async Task<bool> CanConnectAsync(string host)
    {
        bool connected = true;
        using (TcpClient client = new TcpClient())
        {
            try
            {
                await client.ConnectAsync(host, 9999);
            }
            catch (SocketException)
            {
                connected = false;
            }
        }
        return connected;
    }

    /// <summary>
    /// The token is checked only after an IOException. An IOException after cancellation is not
    /// reported, and Success stays false. Exceptions of other types leave this method and are
    /// caught by ReadCommandAsync.
    /// </summary>
    private async Task<ReceiveResult> ReceiveMessageAsync(BinaryReader reader, CancellationToken token)
    {
        ReceiveResult result = new ReceiveResult
        {
            Message = null,
            Success = false
        };
        try
        {
            MessageType messageType = (MessageType)reader.ReadInt32();
            if (messageType == MessageType.TransferFile ||
                messageType == MessageType.TransferMemoryStreamFile)
            {
                result.Message = await ReadFileMessageAsync(reader, messageType);
            }
            else
            {
                result.Message = await ReadXmlAsync(reader);
            }
            result.Success = true;
            return result;
        }
        catch (InvalidOperationException ex)
        {
            ReportExtensions.ReportProgress(progress, (Exception)ex);
            result.Success = false;
        }
        catch (IOException ex)
        {
            // Suppresses read errors that follow a cancellation, which ReadCommandAsync has
            // already handled.
            bool report = !token.IsCancellationRequested;
            if (report)
            {
                ReportExtensions.ReportProgress(progress, (Exception)ex);
                result.Success = false;
            }
        }
        return result;
    }

    /// <summary>
    /// The file header is a string (kept as the reply text), an int64 length, a string, an int32
    /// and a string, and the last three are read and discarded. Content bytes are read here only
    /// for TransferMemoryStreamFile. For TransferFile the length is not consumed.
    /// </summary>
    private async Task<TerminalResponse> ReadFileMessageAsync(BinaryReader reader, MessageType messageType)
    {
        TerminalResponse response = new TerminalResponse
        {
            Command = CommandType.Response,
            ResponseMessageType = messageType
        };
        try
        {
            MemoryStream fileStream = null;
            MessageType type;

            lastResponseText = reader.ReadString();
            long length = reader.ReadInt64();
            reader.ReadString();
            reader.ReadInt32();
            reader.ReadString();
            type = messageType;
            if (type != MessageType.TransferFile)
            {
                if (type == MessageType.TransferMemoryStreamFile)
                {
                    fileStream = await ReadStreamAsync(reader, length);
                    response.FileInMemory = fileStream;
                }
            }

            response.SuccessMessage = lastResponseText;
        }
        catch (Exception)
        {
            // A failed read fails the receive, so no response is returned with the stream out of step.
            throw;
        }
        return response;
    }

    /// <summary>
    /// Reads an int64 length and copies that many bytes into a buffer. Read errors are reported,
    /// and whatever was buffered is still parsed. An empty buffer, or XML that fails to parse,
    /// still yields a response built from an empty document, so this never returns null.
    /// </summary>
    private async Task<TerminalResponse> ReadXmlAsync(BinaryReader reader)
    {
        TerminalResponse response = null;
        MemoryStream buffer = new MemoryStream();
        try
        {
            try
            {
                long length = reader.ReadInt64();
                await CopyStreamAsync(reader.BaseStream, buffer, length);
            }
            catch (Exception ex)
            {
                ReportExtensions.ReportProgress(progress, ex);
            }
            finally
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external entities and DTDs in the reply are not fetched while
                // loading.
                document.XmlResolver = null;
                buffer.Position = 0L;
                try
                {
                    if (buffer.Length > 0L)
                    {
                        document.Load(buffer);
                    }
                }
                catch (XmlException ex)
                {
                    ReportExtensions.ReportProgress(progress, (Exception)ex);
                }
                finally
                {
                    buffer.Flush();
                }
                response = new TerminalResponse(ref document);
            }
        }
        finally
        {
            if (buffer != null)
            {
                buffer.Dispose();
            }
        }
        return response;
    }

    private static async Task<MemoryStream> ReadStreamAsync(BinaryReader reader, long length)
    {
        // MemoryStream cannot hold more than int.MaxValue bytes, so lengths outside
        // 0..int.MaxValue are rejected before copying. For example, -1 or 3000000000 throws
        // InvalidDataException.
        if (length < 0L || length > int.MaxValue)
        {
            throw new InvalidDataException();
        }

        MemoryStream stream = new MemoryStream();
        await CopyStreamAsync(reader.BaseStream, stream, length);
        // Rewound so the caller reads the file from its first byte.
        stream.Position = 0L;
        return stream;
    }

    private static async Task SaveXmlAsync(AsyncStreamWriter writer, XmlDocument document)
    {
        MemoryStream buffer = new MemoryStream();
        try
        {
            // The XML is buffered first because its byte count must be written before its content.
            document.Save(buffer);
            long length = buffer.Length;
            await writer.WriteIntAsync(0);
            await writer.WriteLongAsync(length);
            buffer.Position = 0L;
            await CopyStreamAsync(buffer, writer.UnderlyingStream, length);
            await writer.UnderlyingStream.FlushAsync();
        }
        finally
        {
            if (buffer != null)
            {
                ((IDisposable)buffer).Dispose();
            }
        }
    }

    /// <summary>
    /// Copies in chunks of at most BufferSize. For example, remaining 70000 reads 65536 and then
    /// 4464. A read of zero ends the copy early without an error, so the target can receive fewer
    /// bytes than requested.
    /// </summary>
    internal static async Task CopyStreamAsync(Stream source, Stream target, long remaining)
    {
        byte[] buffer = new byte[BufferSize];
        while (remaining > 0L)
        {
            int count = ((long)BufferSize < remaining) ? BufferSize : (int)remaining;
            int read = await source.ReadAsync(buffer, 0, count);
            if (read == 0)
            {
                break;
            }

            await target.WriteAsync(buffer, 0, read);
            remaining -= read;
        }
    }

    /// <summary>
    /// Returns false both for a ping that fails and for one that throws, but only the thrown case
    /// is reported.
    /// </summary>
    private bool IsHostReachable(string hostName)
    {
        try
        {
            using (Ping ping = new Ping())
            {
                PingReply reply = ping.Send(hostName, pingTimeoutMs);
                return reply.Status == IPStatus.Success;
            }
        }
        catch
        {
            ReportExtensions.ReportProgress(progress, string.Format(TransferLibTexts.LocalizedText09, hostName), TransferStatus.Failure);
            return false;
        }
    }

    /// <summary>
    /// Pairs a message with an explicit flag, so ReadCommandAsync can spend an attempt on a failed
    /// receive and break on a successful one.
    /// </summary>
    private class ReceiveResult
    {
        private TerminalResponse message;
        private bool success;

        public TerminalResponse Message
        {
            get => message;
            set => message = value;
        }

        public bool Success
        {
            get => success;
            set => success = value;
        }
    }
}
