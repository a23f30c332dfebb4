namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// XML namespaces of the project file.
    /// </summary>
    internal static class CustomXmlNamespaces
    {
        /// <summary>The namespace of the persisted-type attribute, as the extractor's type check reads it.</summary>
        public const string WpfNamespace = "http://schemas.welvevex.com/wpf/project";
    }
}
