using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

using static Core.Api.Service.ServiceContainerCF;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The converter that converts the baseName of the language context used in the SetLanguage Action to the current one.
    /// </summary>
    [XmlConverterVersion("2.46.10035")]
    public class XamlSetLanguageActionNameConverter : XamlConverter
    {
        #region Constant

        /// <summary>
        /// Set Language Action type.
        /// </summary>
        private const string SetLanguageActionType = "Object";

        /// <summary>
        /// Set Language Action Name.
        /// </summary>
        private const string SetLanguageActionNameKey = "Name";

        #endregion

        #region Service

        /// <summary>
        /// Object serializer factory ide service.
        /// </summary>
        private readonly ILazy<IObjectSerializerFactoryIde> objSerializerFactory;

        #endregion

        #region Fields

        /// <summary> The names to convert, by key.</summary>
        readonly IDictionary<string, string> namesToConvert = new Dictionary<string, string>();

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public XamlSetLanguageActionNameConverter() : this(GetServiceLazy<IObjectSerializerFactoryIde>())
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="objectSerializerFactory">Object serializer factory ide service.</param>
        public XamlSetLanguageActionNameConverter(ILazy<IObjectSerializerFactoryIde> objectSerializerFactory)
        {
            objSerializerFactory = objectSerializerFactory;
        }

        /// <summary>
        /// Converts a terminal (i.e. object instance referenced by an x:Reference).
        /// </summary>
        /// <param name="folderPath">The folder path to the content and designer files.</param>
        /// <returns>True if changes were made; otherwise false.</returns>
        protected override bool ConvertTerminal(string folderPath)
        {
            // The lookup table is rebuilt from the project file for every terminal before any
            // designer or XAML document is processed, and the result is ignored because the
            // terminal itself is never modified.
            ConvertLanguageBaseNames(folderPath);
            return false;
        }

        /// <summary>
        /// Converts the XamlDesigner document found at the folder path.
        /// </summary>
        /// <param name="folderPath">The folder where the file is located, and where the output file should be saved.</param>
        /// <param name="document">A Xml document containing XAML.</param>
        /// <returns>True if the document was successfully updated; otherwise false.</returns>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Designer files nest the action, its source and the language name as three levels of
            // Value elements, so each level is filtered before descending to the next.
            return ReplaceActionSourceEdn(document);
        }

        /// <summary>
        /// Converts a XamlDocument.
        /// </summary>
        /// <param name="document">The document to convert.</param>
        /// <returns>True if changes were made to the document; otherwise false.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            // XAML files hold the action as a typed element, and the language name sits directly
            // on the matching source descendant.
            return ReplaceActionSourceXaml(document);
        }

        /// <summary>
        /// Determines whether [is SetLanguageAction flag] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        ///   <c>true</c> if [is SetLanguageAction flag] [the specified element]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsSetLanguageActionFlag(XElement element)
        {
            // A missing Name attribute makes the null-conditional yield null, and comparing that
            // to true returns false instead of throwing.
            var nameAttr = element.Attribute(SetLanguageActionNameKey);
            // Name is for action name.
            return nameAttr?.Value.Equals(XmlConverterManager.SetLanguageActionTypeFullName) == true;
        }

        /// <summary>
        /// Determines whether [is Set Language Action] [the specified XAML element].
        /// </summary>
        /// <param name="element">The XAML element.</param>
        /// <returns>
        ///   <c>true</c> if [is Set Language Action] [the specified XAML element]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsSetLanguageAction(XElement element)
        {
            var sourceAttr = element.Attribute("SourceName");
            // SourceName is for target control.
            return sourceAttr?.Value.Equals("Peldevio.ApplicationFramework.Tools.MultiLanguage.MultiLanguageServer") == true;
        }

        /// <summary>
        /// Updates the language names used by the Set Language Actions in the document.
        /// </summary>
        /// <param name="document">The document to convert.</param>
        /// <returns>True if one or more language names were found; otherwise false.</returns>
        private bool ReplaceActionSourceEdn(XDocument document)
        {
            // The query is materialised with ToArray before any attribute is edited, so the edits
            // cannot disturb the running enumeration. Elements without a Name attribute are
            // skipped.
            var changed = document.Descendants("Value")
                .Where(IsSetLanguageActionFlag)
                .Descendants("Value")
                .Where(IsSetLanguageAction)
                .Descendants("Value")
                .Select(element => element.Attribute("Name"))
                .Where(attr => attr != null)
                .ToArray();

            foreach (var element in changed)
            {
                UpdateElBaseName(element);
            }
            // A true result means matching attributes were found, even when none had a key in the
            // table and nothing was rewritten.
            return changed.Any();
        }

        /// <summary>
        /// Updates the language names used by the Set Language Actions in the document.
        /// </summary>
        /// <param name="document">The document to convert.</param>
        /// <returns>True if one or more language names were found; otherwise false.</returns>
        private bool ReplaceActionSourceXaml(XDocument document)
        {
            var actionType = GetFullXamlTypeName(XmlConverterManager.Xmlns2010, XmlConverterManager.CLRNamespacePeldevioApplicationFrameworkToolsAction, XmlConverterManager.ObjectName);

            // Any descendant of a matching action counts, not only direct children, so a nested
            // MultiLanguageServer source is also picked up.
            var changed = document.Descendants(actionType)
                .Where(IsSetLanguageActionFlag)
                .Descendants()
                .Where(IsSetLanguageAction)
                .Select(element => element.Attribute(XmlConverterManager.NameAttributeName))
                .Where(attr => attr != null)
                .ToArray();

            foreach (var element in changed)
            {
                UpdateElBaseName(element);
            }
            return changed.Any();
        }

        /// <summary>
        /// Reads the language names to convert from the file at the folder path.
        /// </summary>
        /// <param name="folderPath">The folder that will be read.</param>
        private void ConvertLanguageBaseNames(string folderPath)
        {
            var brandServiceIde = (IBrandServiceIde)GetService<IBrandServiceIde>();

            var hmlPath = $"{folderPath}.{brandServiceIde.FileExtension}";

            var document = objSerializerFactory.Value.GetXDocumentLoader().Load(hmlPath);
            // The table is reset before the project file is read, so entries from a previous
            // terminal never leak into this one, and the default entry always wins over a project
            // entry with the same key.
            ConvertLanguageNames();
            if (document.Root != null)
            {
                var sourceOwner = typeof(MultiLanguageServer).FullName;

                // replace names
                var nameSpaceAction =
                    from element in document.Root.Elements(XmlnsDefinition.CURRENT_VERSION_TAG_NAME)
                        .Select(e => new { element = e, type = e.Attribute(XmlConverterManager.TypeAttributeName) })
                        .Where(obj => obj.type != null)
                        .Where(obj => sourceOwner != null && obj.type.Value.StartsWith(sourceOwner))
                        .Select(obj => obj.element)
                    from subelement in element.Elements().Where(e => e.Name == XmlConverterManager.PropertyNamespaceSetV)
                    from nameSpaceActionSetv
                        in subelement.Elements().Where(e => e.Name == XmlConverterManager.PropertyClrVersionName)
                    select nameSpaceActionSetv;

                foreach (var element in nameSpaceAction)
                {
                    var key = element.Attribute(@"Name")?.Value;
                    var name = element.Attribute("Value")?.Value;

                    // Entries lacking either the key or the value are skipped so that an empty
                    // name is never written into an action.
                    if (key.IsNotNullOrEmpty() && name.IsNotNullOrEmpty())
                    {
                        // The first occurrence of a key wins, and later duplicates in the file are
                        // ignored.
                        if (!namesToConvert.Keys.Contains(key))
                        {
                            namesToConvert.Add(key, name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the names to convert to the default one.
        /// </summary>
        private void ConvertLanguageNames()
        {
            namesToConvert.Clear();
            // For example, an action naming BaseName is rewritten to BaseName1, a carriage return,
            // then BaseName.
            namesToConvert.Add("BaseName", "BaseName1");
        }
        /// <summary>
        /// Updates the resource key in the Set Language Action.
        /// </summary>
        /// <param name="deleteElement">The element that will be updated.</param>
        private void UpdateElBaseName(XAttribute deleteElement)
        {
            // With no matching key, FirstOrDefault returns a default pair whose null value leaves
            // the attribute untouched.
            var result = namesToConvert.FirstOrDefault(obj => obj.Key.Equals(deleteElement.Value));
            if (result.Value.IsNotNullOrEmpty())
            {
                // The new name is prefixed and the old one kept after a carriage return, so
                // running this step twice on the same attribute would no longer match and leaves
                // it unchanged.
                deleteElement.Value = result.Value + "\r" + deleteElement.Value;
            }
        }
    }
}
