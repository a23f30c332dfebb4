namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Texts of the controller's data item list.
    /// </summary>
    public static class ToolsTextsCF
    {
        public const string DataSourceContanerErrorAddNull = "A data item that is null can not be added to the controller.";

        public const string DataSourceContanerErrorRemoveNull = "A data item that is null can not be removed from the controller.";
    }
}
