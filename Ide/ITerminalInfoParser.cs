using Transfer.Communication;

/// <summary>
/// Reads a terminal's information from the lines of its configuration reply.
/// </summary>
internal interface ITerminalInfoParser
{
    TerminalInfo ParseTerminalInfo(string[] lines);
}
