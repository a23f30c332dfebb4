namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Names the analog block signals script gives its screen helper's parameter. No code in the
    /// repository shows them, so each stands for its own member name.
    /// </summary>
    internal static class ScreenControllerNameProvider
    {
        public const string OldControllerName = "OldControllerName";
    }
}
