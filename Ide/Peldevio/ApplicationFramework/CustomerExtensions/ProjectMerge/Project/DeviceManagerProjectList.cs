namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// The device manager list under the project file's root object, which the project file
    /// modifier copies the device manager item into. No code shows its element name, so it stands
    /// as the member's own name.
    /// </summary>
    internal static class DeviceManagerProjectList
    {
        public const string ElementName = nameof(ElementName);
    }
}
