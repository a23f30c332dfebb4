namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    /// <summary>
    /// Namespaces, prefixes and texts the <see cref="XamlWriter"/> writes. The WPF/XAML schema
    /// values are those of <see cref="XamlNamespaceManager"/>; names no other code reads stand as
    /// their own name.
    /// </summary>
    internal static class Constants
    {
        public const string XamlNamespaceForClrWpf = XamlNamespaceManager.PresentationSchemaNamespace;
        public const string XamlNamespacePrefix = XamlNamespaceManager.XamlSchemaPrefix;
        public const string XamlNamespace = XamlNamespaceManager.XamlSchemaNamespace;
        public const string PresetationNamespaceForWpfPresetationNamespace = XamlNamespaceManager.PresentationSchemaNamespace;
        // The presentation namespace is the default (unprefixed) namespace of the written root.
        public const string PrefixForWpfPresetationNamespace = "";
        public const string PropertyElementName = "PropertyElementName";
        public const string PropertyValueEvaluationError = "PropertyValueEvaluationError";
        public const string PropertyValueEvaluationErrorNullReference = "PropertyValueEvaluationErrorNullReference";
        public const string UtilityXamlFileVirtualNamespace = "UtilityXamlFileVirtualNamespace";
        public const string UtilityXamlFileNamespace = "UtilityXamlFileNamespace";
        public const string PeldevioConverterGlueSuffix = "PeldevioConverterGlueSuffix";
        public const string PeldevioPrefix = "PeldevioPrefix";
        public const string DVCPrefix = "DVCPrefix";
    }

    /// <summary>
    /// XAML syntax pieces the <see cref="XamlWriter"/> builds markup extensions and elements from.
    /// </summary>
    internal static class XamlWriterConstants
    {
        public const string OpeningBracket = "{";
        public const string ClosingBracket = "}";
        public const string EqualSymbol = "=";
        public const string TypeExtensionName = XamlNamespaceManager.XamlSchemaPrefix + ":Type";
        public const string MemberAttributeName = "Member";
        public const string XamlNamespaceAttributeName = "{" + XamlNamespaceManager.XamlSchemaPrefix + ":Null}";
        public const string TemplateContentPropertyName = "Template";
        public const string ArrayPrefix = XamlNamespaceManager.XamlSchemaPrefix;
        public const string ArrayElementName = XamlNamespaceManager.XamlArrayAttributeName;
        public const string ArrayNamespace = XamlNamespaceManager.XamlSchemaNamespace;
        public const string TypeAttributeName = "Type";
        public const string ArrayTypeFormat = "{0}:{1}";
        public const string KeyAttributeName = XamlNamespaceManager.XamlKeyAttributeName;
        public const string KeyNamespace = XamlNamespaceManager.XamlSchemaNamespace;
        public const string DataItemNameSpaceInXaml = "DataItemNameSpaceInXaml";
        public const string PathProperty = "Path";
        public const string ConverterProperty = "Converter";
        public const string ConverterParameterProperty = "ConverterParameter";
        public const string ValidatesOnExceptions = "ValidatesOnExceptions";
        public const string FalseAsAStringValue = "False";
        public const string FallbackValueElementName = "Binding.FallbackValue";
        public const string FallbackValueNamespace = XamlNamespaceManager.PresentationSchemaNamespace;
    }

    /// <summary>
    /// XML names the <see cref="XamlWriter"/> writes.
    /// </summary>
    internal static class XmlConstants
    {
        // The attribute the xml:space attached property is written as.
        public const string EmptyNamespacePrefix = "xml:space";
    }

    /// <summary>
    /// Property names of the plugin markup extensions the <see cref="XamlWriter"/> writes.
    /// </summary>
    internal static class PeldevioPluginConstants
    {
        public const string TextID = "TextID";
    }
}
