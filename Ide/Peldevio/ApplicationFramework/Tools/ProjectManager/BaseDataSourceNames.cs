namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project file's names for the data source's application entries, where the controller
    /// driver files are listed. No other code shows them, so they stand as the members are named,
    /// without their role prefix.
    /// </summary>
    internal static class BaseDataSourceNames
    {
        public const string eleApp = "App";
        public const string attrAppValue = "AppValue";
        public const string realFileName = "realFileName";
    }
}
