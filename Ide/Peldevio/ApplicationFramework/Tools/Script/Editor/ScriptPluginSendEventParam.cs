namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    /// <summary>
    /// The arguments a generated script event handler receives: the sender, then an
    /// IScriptPluginSendEventParam.
    /// </summary>
    public static class ScriptPluginSendEventParam
    {
        /// <summary>The sender parameter, type and name, that every generated handler starts with.</summary>
        public const string SenderParamName = "object sender";
    }
}
