/// <summary>
/// Chooses the parser that fits the version of a terminal's configuration reply.
/// </summary>
internal interface ITerminalInfoParserFactory
{
    ITerminalInfoParser CreateFromDevice(string[] lines);
}
