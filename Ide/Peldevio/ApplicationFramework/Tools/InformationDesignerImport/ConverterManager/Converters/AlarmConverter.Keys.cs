namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    public partial class AlarmConverter
    {
        // The older designer's alarm keys for the bit negation and the analog comparison; no code
        // shows them, so each stands as its own member name.
        private const string XalBitNeg = "XalBitNeg";
        private const string XalAnaNeg = "XalAnaNeg";
    }
}
