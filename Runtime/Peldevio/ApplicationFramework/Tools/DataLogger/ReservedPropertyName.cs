namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    /// <summary>
    /// Names of the tag properties whose change changes a log item's column.
    /// </summary>
    internal static class ReservedPropertyName
    {
        public const string UiName = "Name";
        public const string DataType = "DataType";
    }
}
