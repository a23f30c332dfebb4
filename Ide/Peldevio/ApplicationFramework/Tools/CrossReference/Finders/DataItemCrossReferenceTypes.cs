namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// The property names under which the data items of a controller are cross referenced. No other
    /// code reads them, so each is the member's own name.
    /// </summary>
    internal static class DataItemCrossReferenceTypes
    {
        public const string DataItem = "DataItem";
    }
}
