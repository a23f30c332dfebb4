namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Value names of a group of the older designer's project; no code in the repository shows
    /// them, so each stands for its own member name.
    /// </summary>
    internal static class Elements
    {
        public const string GrPosX = "GrPosX";
        public const string GrPosY = "GrPosY";
    }
}
