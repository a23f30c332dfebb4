namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using global::System.Linq;
    using global::System.Xml.Linq;

    /// <summary>
    /// Checks the current platform version of the project, and updates the element available in csproj file.
    /// </summary>
    [XmlConverterVersion("2.20.0")]
    public class XmlProjectCurrentPlatformVersionConverter : XmlConverter
    {
        #region Private Fields

        /// <summary>
        /// Name of the current platform attribute
        /// </summary>
        private const string CurrentPlatformRegiter = "CurrentTargetPlatform";
        /// <summary>
        /// Name of the current platform version attribute
        /// </summary>
        private const string CurrentPlatformVersionRegister = "CurrentTargetPlatformVersion";
        /// <summary>
        /// Value for WindowsCE platform
        /// </summary>
        private const string WindowsCE = nameof(WindowsCE);
        /// <summary>
        /// Value for CE6 version
        /// </summary>
        private const string CE6 = nameof(CE6);
        /// <summary>
        /// Value for not applicable platform version
        /// </summary>
        private const string NotApplicable = nameof(NotApplicable);
        #endregion // Private Fields

        #region Protected Methods

        /// <inheritdoc cref="Converter.ConvertProject(string, XDocument)" />
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            var projectElement = document.Element(MetadataNames.Project);
            if (projectElement == null)
            {
                return false;
            }

            var propertyGroup = projectElement.Element(PropertyGroups.PropertyGroup);
            if (propertyGroup == null)
            {
                return false;
            }

            var platformElement = propertyGroup.Attribute(CurrentPlatformRegiter);
            var platformVersionElement = propertyGroup.Attribute(CurrentPlatformVersionRegister);

            // A project without a platform attribute is left unchanged, and so is one that already
            // has a version, so a version already set is never overwritten.
            if (platformElement == null || platformVersionElement != null)
            {
                // This returns true even though nothing changed, so the caller treats the file as
                // converted.
                return true;
            }

            // For example, WindowsCE gets CE6 and any other platform gets NotApplicable. The
            // comparison is exact and case-sensitive.
            XAttribute newPlatformVersionElement = platformElement.Value == WindowsCE
                ? new XAttribute(CurrentPlatformVersionRegister, CE6)
                : new XAttribute(CurrentPlatformVersionRegister, NotApplicable);

            // The version is added as an attribute of the first property group, alongside the
            // platform attribute it depends on.
            propertyGroup.Add(newPlatformVersionElement);

            return true;
        }

        #endregion // Protected Methods
    }
}
