namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Keys of a tag row in the import/export files. "Address" and "Controller" are the keys the
    /// import tag selector and the texts use; the others stand as their own names.
    /// </summary>
    internal static class Columns
    {
        public const string Address = "Address";

        public const string Controller = "Controller";

        public const string DataType = "DataType";

        public const string ExportName = "ExportName";

        public const string PollGroup = "PollGroup";
    }
}
