/// <summary>
/// Reads the reply of a terminal older than 2.15: the base fields only (no platform or download
/// server entries).
/// </summary>
internal sealed class LegacyTerminalInfoParser : BaseInfoParser
{
}
