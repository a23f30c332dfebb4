/*
 * Extends the WinCE parse with the download server address; the factory selects it for memfs
 * versions 2.16 and above.
 */
using Transfer.Communication;

internal class DownloadServerParser : WinCeInfoParser
{
    #region Public Methods

    public override TerminalInfo ParseTerminalInfo(string[] lines)
    {
        var terminalInfo = base.ParseTerminalInfo(lines);

        var downloadServerAddress = ConfigParser.GetFieldValue(lines, "DownloadServerAddress");
        // When the field is absent or empty, the property keeps whatever the base parse left.
        if (string.IsNullOrEmpty(downloadServerAddress))
        {
            return terminalInfo;
        }

        terminalInfo.DownloadServerAddress = downloadServerAddress;

        return terminalInfo;
    }

    #endregion
}
