namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Value names the converters read from an element of the older designer's project. Where
    /// <see cref="ConverterTagConstants"/> reads the same value its name is used (the data connection
    /// is the "IO" value, whose name is "IO_Name"); no code shows the others, so each stands for its
    /// own member name.
    /// </summary>
    internal static class ConversionAttributes
    {
        public const string Name = ConverterTagConstants.GeneralName;
        public const string DataConnection = ConverterTagConstants.GeneralIO;
        public const string Position = "Position";
        public const string Delay = "Delay";
        public const string NumberOfKeys = "NumberOfKeys";
    }
}
