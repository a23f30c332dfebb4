/*
 * Picks a parser from the memfs version in the config lines: below 2.15 legacy, below 2.16 WinCE,
 * otherwise the download server parser.
 */
using System;

internal sealed class ParserFactory : ITerminalInfoParserFactory
{
    #region Public Methods

    public ITerminalInfoParser Create(string[] lines)
    {
        return Create(VersionFromLines(lines));
    }

    #endregion

    #region Private Methods

    private static ITerminalInfoParser Create(Version version)
    {
        if (version < new Version(2, 15))
        {
            return new LegacyTerminalInfoParser();
        }

        if (version < new Version(2, 16))
        {
            return new WinCeInfoParser();
        }

        return new DownloadServerParser();
    }

    private static Version VersionFromLines(string[] lines)
    {
        Version version;
        // A missing or unparsable memfs value becomes 0.0 and so selects the legacy parser;
        // "2.15.3" is at least 2.15 but below 2.16, giving WinCeInfoParser.
        if (!Version.TryParse(ConfigParser.GetFieldValue(lines, "memfs"), out version))
        {
            version = new Version(0, 0);
        }

        return version;
    }
    #endregion

    ITerminalInfoParser ITerminalInfoParserFactory.CreateFromDevice(string[] lines)
    {
        return Create(lines);
    }
}
