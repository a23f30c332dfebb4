namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Element names of the project file the extractor reads. Where other code reads the same
    /// element its name is used; the rest stand as their own names.
    /// </summary>
    internal static class CustomProjectElementTags
    {
        public const string ObjectElementName = global::Peldevio.ApplicationFramework.Common.Constants.SerializerConstants.ObjectElementName;
        /// <summary>As the printer settings converter reads the project items.</summary>
        public const string ProjectItemsElementName = "ProjectItems";
        /// <summary>As the feature requirement converters read the feature dependencies.</summary>
        public const string FeatureDependencyElementName = "FeatureDependencies";
        /// <summary>As the extractor itself reads it under the root object.</summary>
        public const string TemplateScreen = "TemplateScreen";
        public const string ReferencedAssembliesElementName = nameof(ReferencedAssembliesElementName);
        public const string DesignerItem = nameof(DesignerItem);
        public const string PreTransferElementName = nameof(PreTransferElementName);
        public const string PostTransferElementName = nameof(PostTransferElementName);
        public const string TransferCommand = nameof(TransferCommand);
        public const string Parameters = nameof(Parameters);
        public const string FtpServerSettings = nameof(FtpServerSettings);
        public const string VncServerSettings = nameof(VncServerSettings);
    }
}
