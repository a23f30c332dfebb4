namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The type the analog block signals script gives its screen helper's parameter (named
    /// <see cref="PropertyNameProvider.BlockNumber"/>). No code in the repository shows it, so it
    /// stands for its own member name.
    /// </summary>
    internal static class ScreenControllerNameProvider
    {
        public const string OldControllerName = "OldControllerName";
    }
}
