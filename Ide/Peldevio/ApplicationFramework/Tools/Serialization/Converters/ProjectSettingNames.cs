namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Names of the project settings' attributes the project file converter writes.
    /// </summary>
    internal static class ProjectSettingNames
    {
        internal static class RecorderProjectSetting
        {
            /// <summary>
            /// The recorder's state attribute.
            /// </summary>
            public const string Status = nameof(Status);
        }
    }
}
