namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// The system settings pages the show-system-settings action can open, as the keys it stores and
    /// hands to the panel's operating system; no code shows their text, so each stands as it is named.
    /// </summary>
    internal static class ExpressionCodePropertyValues
    {
        public const string SystemSettingsDisplayExpressionCode = nameof(SystemSettingsDisplayExpressionCode);
        public const string SystemSettingsNetworkExpressionCode = nameof(SystemSettingsNetworkExpressionCode);
        public const string SystemSettingsDateTimeExpressionCode = nameof(SystemSettingsDateTimeExpressionCode);
    }
}
