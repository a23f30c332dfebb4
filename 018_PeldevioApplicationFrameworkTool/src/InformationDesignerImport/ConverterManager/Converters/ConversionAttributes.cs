namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Value names the converters read from an element of the older designer's project; no code in
    /// the repository shows them, so each stands for its own member name.
    /// </summary>
    internal static class ConversionAttributes
    {
        public const string Name = "Name";
        public const string DataConnection = "DataConnection";
        public const string Position = "Position";
        public const string Delay = "Delay";
        public const string NumberOfKeys = "NumberOfKeys";
    }
}
