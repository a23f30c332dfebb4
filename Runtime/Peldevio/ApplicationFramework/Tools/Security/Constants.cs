namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Names the OIDC login form reads: the keys of its texts in its resources and the style of the dialog.
    /// </summary>
    internal static class Constants
    {
        public const string OIDButtonResource = "buttonAutoLogin.Text";
        public const string OrResource = "labelOr.Text";
        public const string CancelResource = "buttonCancel.Text";
        public const string DefaultDialogFormColorsStyleGuidName = "Default";
    }
}
