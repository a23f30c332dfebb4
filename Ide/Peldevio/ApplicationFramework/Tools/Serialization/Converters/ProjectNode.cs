namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Element and attribute names of the project's device files the clear-text user name and
    /// password converter reads, as other code reads the same ones: the controller's device element
    /// (the local controller converter's "Device"), the data source container's and e-mail device's
    /// UserName/Password properties, and the data source type an OPC root is told by.
    /// </summary>
    internal static class ProjectNode
    {
        public const string Device = "Device";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string EmailUserNameTag = "UserName";
        public const string EmailPasswordTag = "Password";
        public const string Name = "DataSourceType";
    }
}
