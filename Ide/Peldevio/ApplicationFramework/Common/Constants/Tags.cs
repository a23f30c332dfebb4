namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// The tag properties an import maps file columns to, by the names DataItemImportInfo's properties carry.
    /// </summary>
    public static class Tags
    {
        public const string Name = "Name";

        public const string DataType = "DataType";
    }
}
