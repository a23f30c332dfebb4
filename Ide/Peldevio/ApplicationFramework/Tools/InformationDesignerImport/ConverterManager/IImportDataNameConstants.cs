namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Block names of the older designer's project that the converter repository renames.
    /// </summary>
    internal static class IImportDataNameConstants
    {
        public const string AreaViewNumber = "AreaViewNumber";

        public const string AreaViewBlockName = "AreaViewBlockName";
    }
}
