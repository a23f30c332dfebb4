namespace Peldevio.ApplicationFramework.Tools.ToolsCF
{
    /// <summary>
    /// Texts of the data item checks.
    /// </summary>
    public static class UATexts
    {
        public const string TypeOfDataItemNotSupportedByCF = "The data type of the data item is not supported by the controller.";
    }
}
