namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Texts of the run-time driver settings.
    /// </summary>
    public static class CommonStrings
    {
        public const string ShowDriverDialogError = "The driver settings of controller {0} could not be shown.";
    }
}
