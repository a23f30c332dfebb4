namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// The resources the auto update service's upload names. Its resource file is not in the
    /// repository: the progress text is looked up by name like the IDE's texts, and the form field
    /// name, which no other code shows, stands as the member is named.
    /// </summary>
    internal static class ProjectFactoryResources
    {
        public static string UploadingFileMessage => TextsIde.ResourceManager.GetString(nameof(UploadingFileMessage));

        public const string FileParameterName = "FileParameterName";
    }
}
