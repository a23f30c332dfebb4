namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
    /// <summary>
    /// Name prefixes of the system tags; no code shows their values, so each stands for its own name.
    /// </summary>
    internal static class AppData
    {
        internal const string OpcItemPrefixGlobal = "OpcItemPrefixGlobal";
        internal const string PrefixNameSystemTagInfo = "PrefixNameSystemTagInfo";
    }
}
