namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Attribute names of the project file's group, transfer command parameter and template screen
    /// elements. Name is the serializer's; the rest stand as their own names.
    /// </summary>
    internal static class OemAttributeKeys
    {
        public const string Name = global::Peldevio.ApplicationFramework.Common.Constants.SerializerConstants.NameAttributeName;
        public const string Key = nameof(Key);
        public const string RenderType = nameof(RenderType);
        public const string InstanceName = nameof(InstanceName);
    }
}
