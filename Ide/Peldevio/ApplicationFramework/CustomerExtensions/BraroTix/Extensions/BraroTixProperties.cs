namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Extensions
{
    /// <summary>
    /// Names of the AnalogNumericFX properties the BraroTix keyboard group binds to data sources
    /// (the properties the keyboard helper data reads).
    /// </summary>
    public static class BraroTixProperties
    {
        public const string ParameterNumber = "BraroTixParameterNumber";

        public const string ParameterDescription = "BraroTixParameterDescription";

        public const string UnitOfMeasureKey = "BraroTixUnitOfMeasure";

        public const string Max = "MaxValue";

        public const string Min = "MinValue";
    }
}
