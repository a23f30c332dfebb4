using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Transfer;
using Transfer.Communication;

/// <summary>
/// The panel's command client: finds terminals by a UDP request on the terminal port and sends each
/// command as a command document over the terminal's TCP channel (TransferClient).
/// </summary>
internal sealed class DeviceClient : ITerminalCommandService
{
    private const int TerminalPort = 9999;
    private const string RequestConnectedTerminals = "request=getip";
    private readonly IProgress<TransferResult> progress;
    private readonly int timeout;
    private readonly string dependentFontFile;
    private readonly TransferClient connection;

    internal DeviceClient(string ip, IProgress<TransferResult> progress, int timeout, string dependentFontFile)
    {
        Ip = ip;
        this.progress = progress;
        this.timeout = timeout;
        this.dependentFontFile = dependentFontFile;
        connection = new TransferClient(ip, progress);
    }

    public string Ip { get; }

    /// <summary>
    /// Broadcasts the terminal request and relays each terminal that answers before the timeout or
    /// the cancellation. A reply holds the terminal's settings as name=value lines.
    /// </summary>
    internal async Task RequestConnectedTerminalsAsync(Action<ITerminalInfo> relayTerminalInfo, CancellationToken cancellationToken, bool isTargetWindowsCE)
    {
        IPAddress address;
        var target = IPAddress.TryParse(Ip, out address) ? address : IPAddress.Broadcast;
        ITerminalInfoParserFactory parserFactory = new ParserFactory();
        using (var udpClient = new UdpClient { EnableBroadcast = true })
        {
            var request = Encoding.ASCII.GetBytes(RequestConnectedTerminals);
            await udpClient.SendAsync(request, request.Length, new IPEndPoint(target, TerminalPort)).ConfigureAwait(false);
            var deadline = Task.Delay(timeout, cancellationToken);
            while (true)
            {
                var receive = udpClient.ReceiveAsync();
                if (await Task.WhenAny(receive, deadline).ConfigureAwait(false) != receive)
                    break;
                var lines = Encoding.ASCII.GetString(receive.Result.Buffer).Split(new[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);
                relayTerminalInfo(parserFactory.CreateFromDevice(lines).ParseTerminalInfo(lines));
            }
        }
    }

    internal Task<TransferResult> SendDownloadServerAddress(string serverAddress) =>
        SendCommandAsync(CommandType.DownloadServerAddress, new Dictionary<string, string> { { "address", serverAddress } });

    public Task<TransferResult> StartCommunicationServerOnTargetAsync() => SendCommandAsync(CommandType.StartCommunicationServer);

    public Task<TransferResult> StopCommunicationServerOnTargetAsync() => SendCommandAsync(CommandType.StopCommunicationServer);

    public Task<TransferResult> StartProjectOnTargetAsync(string projectExePath, bool isProjectNameSupported) =>
        SendCommandAsync(CommandType.StartProject, new Dictionary<string, string> { { "path", projectExePath ?? string.Empty }, { "unicode", isProjectNameSupported.ToString() } });

    public Task<TransferResult> SetTargetInTransferStateAsync() => SendCommandAsync(CommandType.TransferState);

    public Task<TransferResult> SetTargetTimeAndFontForTransferAsync() =>
        SendCommandAsync(CommandType.SetTimeAndFont, new Dictionary<string, string> { { "time", DateTime.UtcNow.ToString("o") }, { "font", dependentFontFile ?? string.Empty } });

    public Task<TransferResult> SendIsUnicodeProjectNameSupported() => SendCommandAsync(CommandType.UnicodeProjectNameSupported);

    public Task<TransferResult> SendCopyProjectToMemoryCard(string projectPath, bool isProjectNameSupported) =>
        SendCommandAsync(CommandType.CopyProjectToMemoryCard, new Dictionary<string, string> { { "path", projectPath ?? string.Empty }, { "unicode", isProjectNameSupported.ToString() } });

    public Task<TransferResult> SendIpSettingsAsync(ITerminalInfo terminal) =>
        SendCommandAsync(CommandType.IpSettings, new Dictionary<string, string>
        {
            { "MAC", terminal.MacAddress }, { "DHCP", terminal.Dhcp ? "Yes" : "No" }, { "IP_address", terminal.IpAddress },
            { "netmask", terminal.SubnetMask }, { "gateway", terminal.DefaultGateway }, { "DNS1", terminal.Dns1 }, { "DNS2", terminal.Dns2 }
        });

    /// <summary>An accepted reboot answers Verbose: the terminal goes away until it is active again.</summary>
    public async Task<TransferResult> SendRebootTerminal(bool reboot)
    {
        var result = await SendCommandAsync(CommandType.Reboot, new Dictionary<string, string> { { "reboot", reboot.ToString() } }).ConfigureAwait(false);
        if (result.Status == TransferStatus.Success)
            result.Status = TransferStatus.Verbose;
        return result;
    }

    /// <summary>An active terminal answers Verbose, as the reboot reply does.</summary>
    public async Task<TransferResult> CheckForActiveDevice(int millisecondsTimeout, int attempts)
    {
        for (var attempt = 0; attempt < attempts; attempt++)
        {
            var connect = TransferClient.CanConnectAsync(Ip);
            if (await Task.WhenAny(connect, Task.Delay(millisecondsTimeout)).ConfigureAwait(false) == connect && connect.Result)
                return new TransferResult { Status = TransferStatus.Verbose };
        }
        return new TransferResult { Status = TransferStatus.Failure };
    }

    /// <summary>
    /// Sends one command document and reads the terminal's answer: an answer with an error, or none,
    /// fails.
    /// </summary>
    private async Task<TransferResult> SendCommandAsync(CommandType command, IDictionary<string, string> values = null)
    {
        var message = new TerminalResponse { Command = command };
        foreach (var value in values ?? new Dictionary<string, string>())
            message.SetCommandValue(CommandEnum.FileData, ValueKind.Attribute, value.Key, value.Value ?? string.Empty);
        TerminalResponse response;
        try
        {
            response = await connection.SendMessageAsync(message, timeout).ConfigureAwait(false);
        }
        catch (SocketException ex)
        {
            progress.ReportProgress(ex);
            response = null;
        }
        if (response == null)
            return new TransferResult { Status = TransferStatus.Failure, Message = command.ToString() };
        if (!string.IsNullOrEmpty(response.Error))
            return new TransferResult { Status = TransferStatus.Failure, Message = response.Error };
        return new TransferResult { Status = TransferStatus.Success, Message = response.SuccessMessage };
    }

    public void Dispose()
    {
    }
}
