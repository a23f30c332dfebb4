/*
 * Reads and edits the XML of a project file held in an XmlFileInfo for the project-merge feature.
 * Most queries scan every object element in the document and filter by the CLR type named in its
 * PersistedType attribute, using one of three tests: IsOfType, IsDesignerOfType or IsSubTypeOf.
 * The queries then return file names, elements or attributes. Root-level data such as GUIDs, ticks
 * and template settings is read through GetRootObjectElement, which looks for the files/Object
 * path. The class keeps no state beyond constant names. The GetOrAdd/GetOrCreate methods change
 * the caller's document in place. Explicit interface members forward to private helpers, so one
 * instance serves several MEF contracts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.Terminal;
using Peldevio.ApplicationFramework.Tools.ScriptModule;
using log4net;
using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Exported under five contracts, so an import of any of these interfaces can be satisfied by
    /// this class.
    /// </summary>
    [Export(typeof(IProjectFileExtractor))]
    [Export(typeof(IProjectFileTransferCommandsExtractor))]
    [Export(typeof(IProjectFileReferencedAssembliesExtractor))]
    [Export(typeof(IProjectFileProjectItemsExtractor))]
    [Export(typeof(IProjectFileRecipeExtractor))]
    public class ProjectFileExtractor : IProjectFileExtractor, IProjectFileTransferCommandsExtractor, IProjectFileReferencedAssembliesExtractor, IProjectFileServerSettingsExtracor,
        IProjectFileProjectItemsExtractor, IProjectFileRecipeExtractor
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectFileExtractor));
        /// <summary>
        /// Lazy defers reading CustomProjectAttributes.DependsOn until DependsOnPropertyName is
        /// first read, and then caches it.
        /// </summary>
        private static readonly Lazy<string> DependsOnAttributeName = new Lazy<string>(() => CustomProjectAttributes.DependsOn);
        private static readonly Lazy<string> TemplateScreenElementName = new Lazy<string>(() => CustomProjectElementTags.TemplateScreen);
        /// <summary>
        /// Attribute names that hold a project item's file and display name. GetFileNameOrDefault
        /// reads cFileName directly, while the other queries go through the properties below.
        /// </summary>
        private readonly string cFileName = "FileName";
        private readonly string cName = "Name";

        private string FileNameAttribute
        {
            get { return cFileName; }
        }

        private string NameAttribute
        {
            get { return cName; }
        }

        /// <summary>
        /// Name of the attribute created by GetOrAddDependentUponAttribute, exposed so other code
        /// can read the same attribute.
        /// </summary>
        public static string DependsOnPropertyName
        {
            get { return DependsOnAttributeName.Value; }
        }

        /// <summary>
        /// Name of the child element created by GetOrAddTemplateScreenElement.
        /// </summary>
        public static string TemplateScreenPropertyName
        {
            get { return TemplateScreenElementName.Value; }
        }

        #region Private methods

        /// <summary>
        /// True only when the element's persisted type is assignable to designerType and its
        /// InstanceType attribute starts with the full name of type. For example, for
        /// typeof(Screen) with ScreenDesignerProjectItem, it matches a screen designer entry whose
        /// InstanceType begins with that Screen type's full name. If the designer check passes but
        /// InstanceType is missing, this throws NullReferenceException.
        /// </summary>
        private bool IsDesignerOfType(XElement s, Type type, Type designerType)
        {
            return IsOfType(s, designerType, true)
                ? s.Attribute("InstanceType").Value.StartsWith(type.ToString())
                : false;
        }

        /// <summary>
        /// Has two modes. With checkAssignable, it resolves the attribute text with Type.GetType;
        /// an unresolvable name gives null, and IsAssignableFrom(null) is false. Without
        /// checkAssignable, it does a string prefix test against the full type name, so the type
        /// does not have to be loadable and any text after the name is accepted. In both modes the
        /// PersistedType attribute must exist, or the call throws NullReferenceException.
        /// </summary>
        private bool IsOfType(XElement s, Type type, bool checkAssignable)
        {
            const string namespaceDesignation = "http://schemas.welvevex.com/wpf/project";
            var xNamespace = XNamespace.Get(namespaceDesignation);
            var nameAttribute = s.Attribute(xNamespace + "PersistedType");
            return checkAssignable
                ? type.IsAssignableFrom(Type.GetType(nameAttribute.Value))
                : nameAttribute.Value.StartsWith(type.ToString());
        }

        /// <summary>
        /// Tolerant form of the type test. A missing PersistedType attribute, an unresolvable type
        /// name (throwOnError is false) or a null baseType all give false instead of an exception.
        /// </summary>
        private bool IsSubTypeOf(XElement s, Type baseType)
        {
            var xNamespace = XNamespace.Get(CustomXmlNamespaces.WpfNamespace);
            var persistedTypeAttr = s.Attribute(xNamespace + "PersistedType");
            if (persistedTypeAttr == null)
            {
                return false;
            }

            var t = Type.GetType(persistedTypeAttr.Value, throwOnError: false);
            return baseType == null ? false : (t == null ? false : baseType.IsAssignableFrom(t));
        }

        /// <summary>
        /// Returns a deferred query, so nothing is evaluated until the caller enumerates it. Any
        /// matching element without a FileName attribute throws at that point.
        /// </summary>
        private IEnumerable<string> ExtractProjectItemFilenamesOfType<T0, T1>(XmlFileInfo projectFileXml)
        {
            return projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).Where(s => IsDesignerOfType(s, typeof(T0), typeof(T1))).Select(s => s.Attribute(FileNameAttribute).Value);
        }

        /// <summary>
        /// SingleOrDefault returns null when no designer matches and throws
        /// InvalidOperationException when more than one does.
        /// </summary>
        public XElement ExtractDesignerElementOfType<TItemType, TDesignerItemType>(XmlFileInfo projectFileXml)
        {
            return projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).Where(s => IsDesignerOfType(s, typeof(TItemType), typeof(TDesignerItemType))).SingleOrDefault();
        }

        public XElement ExtractGroupItemOfName(XmlFileInfo projectFileXml, string name)
        {
            // Only group items whose Name attribute equals name exactly are kept; elements with no
            // Name attribute are skipped. As above, two matches throw instead of returning one.
            return projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).Where(s => IsSubTypeOf(s, typeof(GroupProjectItem))).Where(s =>
            {
                var xAttribute = s.Attribute(OemAttributeKeys.Name);
                if (xAttribute != null)
                {
                    return xAttribute.Value == name;
                }

                return false;
            }).SingleOrDefault();
        }

        private XElement GetTransferPreTransferRootElementOrDefault(XmlFileInfo projectFileXml)
        {
            // SingleOrDefault searches the whole document, so it expects at most one pre-transfer
            // element. A second one anywhere makes this throw. The three root lookups below follow
            // the same rule.
            var element = projectFileXml.XmlFile.Descendants(CustomProjectElementTags.PreTransferElementName).SingleOrDefault();

            return element;
        }

        private static XElement ProjectFileXmlGetTransferPostTransferRootElementOrDefault(XmlFileInfo projectFileXml)
        {
            var element = projectFileXml.XmlFile.Descendants(CustomProjectElementTags.PostTransferElementName).SingleOrDefault();

            return element;
        }

        private XElement GetTransferFtpServerSettingsRootElementOrDefault(XmlFileInfo projectFileXml)
        {
            var element = projectFileXml.XmlFile.Descendants(CustomProjectElementTags.FtpServerSettings).SingleOrDefault();

            return element;
        }

        private XElement GetTransferVncServerSettingsRootElementOrDefault(XmlFileInfo projectFileXml)
        {
            var element = projectFileXml.XmlFile.Descendants(CustomProjectElementTags.VncServerSettings).SingleOrDefault();

            return element;
        }

        private XElement GetRootProjectItemsElementOrDefault(XmlFileInfo projectFileXml)
        {
            // Unlike the other root lookups this uses FirstOrDefault. Descendants yields in
            // document order, so an outer ProjectItems comes before any ProjectItems nested inside
            // group items, and the top-level one is returned.
            var element = projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ProjectItemsElementName).FirstOrDefault();

            return element;
        }

        private IEnumerable<XElement> GetTransferFtpServerSettingsElements(XmlFileInfo s)
        {
            return GetConvertedElements(GetTransferFtpServerSettingsRootElementOrDefault(s));
        }

        private IEnumerable<XElement> GetTransferVncServerSettingsElements(XmlFileInfo s)
        {
            return GetConvertedElements(GetTransferVncServerSettingsRootElementOrDefault(s));
        }

        private IEnumerable<XElement> GetTransferPreTransferElements(XmlFileInfo s)
        {
            return GetConvertedElements(GetTransferPreTransferRootElementOrDefault(s));
        }

        private IEnumerable<XElement> GetTransferPostTransferElements(XmlFileInfo s)
        {
            return GetConvertedElements(ProjectFileXmlGetTransferPostTransferRootElementOrDefault(s));
        }

        /// <summary>
        /// Returns only the direct TransferCommand children. A null root gives an empty sequence,
        /// so callers can enumerate the result without checking whether the section exists.
        /// </summary>
        private static IEnumerable<XElement> GetConvertedElements(XElement element)
        {
            return element != null ? element.Elements(CustomProjectElementTags.TransferCommand) : Enumerable.Empty<XElement>();
        }

        private XAttribute GetProjectItemAttributeFileNameOrDefault(XElement s)
        {
            return s.Attribute(CustomProjectAttributes.FileName);
        }

        private XAttribute GetAttributeName(XElement s)
        {
            return s.Attribute(CustomProjectAttributes.Name);
        }

        /// <summary>
        /// Two commands are equal when their Type attributes match and the Key attribute of the
        /// first object under Parameters matches. For example, two commands of the same type with
        /// keys "a" and "b" compare false. A missing element or attribute anywhere along that chain
        /// raises NullReferenceException, which is caught and treated as not equal.
        /// </summary>
        private bool AreTransferCommandEqual(XElement s, XElement comparisonElement)
        {
            try
            {
                var parameterAttribute = s.Element(CustomProjectElementTags.Parameters).Element(CustomProjectElementTags.ObjectElementName).Attribute(OemAttributeKeys.Key);
                var otherElementParameterAttribute = comparisonElement.Element(CustomProjectElementTags.Parameters).Element(CustomProjectElementTags.ObjectElementName).Attribute(OemAttributeKeys.Key);
                var hasEqualTypes = s.Attribute(ProjectAttributeKeys.Type).Value == comparisonElement.Attribute(ProjectAttributeKeys.Type).Value;
                var hasEqualParameters = parameterAttribute.Value == otherElementParameterAttribute.Value;
                return hasEqualTypes && hasEqualParameters;
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        private bool AreFileNameEqual(XElement s, XElement comparisonElement)
        {
            return CompareElementAttributes(s, comparisonElement, CustomProjectAttributes.FileName);
        }

        private bool AreNameEqual(XElement s, XElement comparisonElement)
        {
            return CompareElementAttributes(s, comparisonElement, CustomProjectAttributes.Name);
        }

        /// <summary>
        /// A missing or empty attribute on either side gives false, so two items that both lack a
        /// file name or name are never considered equal. Otherwise it uses an ordinal,
        /// case-sensitive string comparison.
        /// </summary>
        private bool CompareElementAttributes(XElement s, XElement comparisonElement, string comparingAttribute)
        {
            var firstAttribute = s.Attribute(comparingAttribute);
            var secondAttribute = comparisonElement.Attribute(comparingAttribute);
            if (firstAttribute == null || secondAttribute == null)
            {
                return false;
            }

            if (firstAttribute.Value.IsNullOrEmpty() || secondAttribute.Value.IsNullOrEmpty())
            {
                return false;
            }

            return firstAttribute.Value == secondAttribute.Value;
        }

        private static bool IsGroupProjectItem(XElement s)
        {
            var xNamespace = XNamespace.Get(CustomXmlNamespaces.WpfNamespace);
            var attribute = s.Attribute(xNamespace + "PersistedType");
            if (attribute == null)
            {
                return false;
            }

            // Type.GetType without throwOnError returns null for an unknown name, and
            // IsAssignableFrom(null) is false. An unresolvable persisted type therefore counts as
            // not a group.
            var type = Type.GetType(attribute.Value);
            return typeof(GroupProjectItem).IsAssignableFrom(type);
        }

        private IEnumerable<string> GetReferencedFilenames(XmlFileInfo s)
        {
            // Designer items under the referenced-assemblies root that have no FileName attribute
            // are dropped rather than returned as null.
            return ExtractReferencedAssembliesElements(s).Select(GetFileNameOrDefault).Where(res => res != null);
        }

        private IEnumerable<XElement> ExtractReferencedAssembliesElements(XmlFileInfo s)
        {
            // The null-conditional turns a missing root into an empty sequence. Descendants
            // collects DesignerItem elements at any depth under the root, not just its children.
            return GetReferencedAssembliesRootElementOrDefault(s)?.Descendants(CustomProjectElementTags.DesignerItem) ??
                Enumerable.Empty<XElement>();
        }

        private XElement GetReferencedAssembliesRootElementOrDefault(XmlFileInfo s)
        {
            var elementName = CustomProjectElementTags.ReferencedAssembliesElementName;
            // Throws if the document holds more than one referenced-assemblies element.
            var element = s.XmlFile.Descendants(elementName).SingleOrDefault();

            return element;
        }

        IEnumerable<string> IProjectFileReferencedAssembliesExtractor.ExtractReferencedAssemblies(XmlFileInfo s)
        {
            return GetReferencedFilenames(s);
        }

        IEnumerable<XElement> IProjectFileReferencedAssembliesExtractor.ExtractReferencedAssembliesElements(XmlFileInfo s)
        {
            return ExtractReferencedAssembliesElements(s);
        }

        XElement IProjectFileReferencedAssembliesExtractor.GetReferencedAssembliesRootElementOrDefault(XmlFileInfo s)
        {
            return GetReferencedAssembliesRootElementOrDefault(s);
        }


        #endregion

       #region IProjectFileExtractor implementations

        public IEnumerable<string> ExtractScriptModules(XmlFileInfo projectFileXml)
        {
            // Finds script module designer entries and yields their file names, lazily, as
            // described for ExtractProjectItemFilenamesOfType.
            return ExtractProjectItemFilenamesOfType<ScriptModule, DesignerProjectItem>(projectFileXml);
        }

        public IEnumerable<ScreenCoreInfo> ExtractScreens(XmlFileInfo projectFileXml)
        {
            // Each screen designer entry becomes a ScreenCoreInfo built from its FileName, which
            // must be present, and its Name, which is passed as null when absent.
            return
                projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).Where(s => IsDesignerOfType(s, typeof(Screen), typeof(ScreenDesignerProjectItem))).Select(
                    s =>
                    {
                        var rootPathAttribute = s.Attribute(NameAttribute);
                        return new ScreenCoreInfo(s.Attribute(FileNameAttribute).Value, ((rootPathAttribute != null) ? rootPathAttribute.Value : null));
                    });
        }

        public IEnumerable<string> ExtractDataLoggerFiles(XmlFileInfo projectFileXml)
        {
            return ExtractProjectItemFilenamesOfType<DataLogger, DesignerProjectItem>(projectFileXml);
        }

        public IEnumerable<string> ExtractRecipeFiles(XmlFileInfo projectFileXml)
        {
            return ExtractProjectItemFilenamesOfType<Recipe, DesignerProjectItem>(projectFileXml);
        }

        public IEnumerable<string> ExtractDeviceFilenames(XmlFileInfo projectFileXml)
        {
            // Uses the prefix test, so the device item type does not need to be loadable. Every
            // object element in the document still needs a PersistedType attribute for the scan to
            // complete.
            return projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).Where(s =>
                    IsOfType(s, typeof(OutputDeviceProjectItem), false)).Select(
                    s => s.Attribute(FileNameAttribute).Value);
        }

        public IEnumerable<XElement> GetFeatureDependencies(XmlFileInfo projectFileXml)
        {
            // Uses the tolerant subtype test, so elements without a resolvable PersistedType are
            // skipped instead of stopping the scan.
            return projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).Where(
                s => IsSubTypeOf(s, typeof(FeatureDependency)));
        }

        public XElement GetOrCreateFeatureDependencyElement(XmlFileInfo projectFileXml)
        {
            // Adds an empty feature-dependency element under the root object when none exists,
            // which changes the document. The files/Object root must be present.
            var root = GetRootObjectElement(projectFileXml);
            return GetOrCreateElement(root, CustomProjectElementTags.FeatureDependencyElementName);
        }

        public Guid GetTemplateProjectGuid(XmlFileInfo projectFileXml)
        {
            // Reading with addIfMissing true means a file without the GUID attribute gets one
            // holding Guid.Empty's text. That text parses back, so the result is Guid.Empty
            // instead of an exception.
            return Guid.Parse(GetTemplateProjectGuidAttribute(projectFileXml, true).Value);
        }

        public Guid GetProjectGuid(XmlFileInfo projectFileXml)
        {
            // Never adds the attribute. A missing attribute throws NullReferenceException, and
            // malformed text throws FormatException from Guid.Parse.
            return Guid.Parse(GetProjectGuidAttributeOrDefault(projectFileXml).Value);
        }

        public XAttribute GetProjectGuidAttributeOrDefault(XmlFileInfo projectFileXml)
        {
            return GetRootObjectElement(projectFileXml).Attribute(CustomProjectAttributes.ProjectGuid);
        }

        public Int64 GetTemplateProjectFileDateTicks(XmlFileInfo projectFileXml)
        {
            // The attribute must exist and hold a decimal integer in Int64 range, or
            // Convert.ToInt64 throws.
            return Convert.ToInt64(GetRootObjectElement(projectFileXml).Attribute(CustomProjectAttributes.FileDateTicks).Value);
        }

        private IEnumerable<string> GetRecipesFilenames(XmlFileInfo s)
        {
            // Same query as ExtractRecipeFiles; it backs the explicit IProjectFileRecipeExtractor
            // member.
            return ExtractProjectItemFilenamesOfType<Recipe, DesignerProjectItem>(s);
        }

        public XAttribute GetTemplateProjectGuidAttribute(XmlFileInfo projectFileXml, bool addIfMissing)
        {
            var root = GetRootObjectElement(projectFileXml);
            // Reads the same ProjectGuid attribute as GetProjectGuidAttributeOrDefault, but can
            // also create it with a default value.
            return GetOrAddAttribute(root, CustomProjectAttributes.ProjectGuid, addIfMissing, Guid.Empty.ToString());
        }

        public XAttribute GetTemplateProjectFileDateTicksAttribute(XmlFileInfo projectFileXml, bool addIfMissing)
        {
            var root = GetRootObjectElement(projectFileXml);
            // DateTime.MinValue.Ticks is 0, so a file created this way reads back 0 from
            // GetTemplateProjectFileDateTicks.
            return GetOrAddAttribute(root, CustomProjectAttributes.FileDateTicks, addIfMissing, DateTime.MinValue.Ticks.ToString());
        }

        /// <summary>
        /// With addIfMissing false, returns null when the attribute is absent. An existing
        /// attribute is returned unchanged even if its value differs from the supplied default.
        /// </summary>
        private XAttribute GetOrAddAttribute(XElement root, string key, bool addIfMissing, string value)
        {
            var attribute = root.Attribute(key);
            if (attribute == null && addIfMissing)
            {
                attribute = new XAttribute(key, value);
                root.Add(attribute);
            }
            return attribute;
        }

        /// <summary>
        /// Checks only direct children of root, so a same-named element deeper in the tree does not
        /// count and a new one is added.
        /// </summary>
        private XElement GetOrCreateElement(XElement root, string elementName)
        {
            var element = root.Element(elementName);
            if (element == null)
            {
                element = new XElement(elementName);
                root.Add(element);
            }
            return element;
        }

        public string GetFileNameOrDefault(XElement element)
        {
            // Returns null rather than throwing when the element has no file name, which lets
            // GetReferencedFilenames filter those entries out.
            var attribute = element.Attribute(cFileName);
            return attribute != null ? attribute.Value : null;
        }

        public XElement GetRootObjectElement(XmlFileInfo projectFileXml)
        {
            // On an XDocument, Element returns the root element only if it is named "files". Any
            // other root makes this return null. Several callers below dereference the result
            // without a null check.
            var projectXmlPropertiesElement = projectFileXml.XmlFile.Element("files");
            if (projectXmlPropertiesElement == null)
            {
                return null;
            }

            return projectXmlPropertiesElement.Element("Object");
        }

        public string ExtractProjectVersion(XmlFileInfo projectFileXml)
        {
            // Throws if the root object or its wizard version attribute is missing.
            return GetRootObjectElement(projectFileXml).Attribute(CustomProjectAttributes.WizardVersion).Value;
        }

        /// <summary>
        /// Null-safe all the way: null when the root object or the attribute is absent.
        /// </summary>
        public XAttribute GetMainScreenTitleOrDefault(XmlFileInfo projectFileXml)
        {
            var element = GetRootObjectElement(projectFileXml);
            return element?.Attribute(CustomProjectAttributes.MainScreenTitle);
        }

        public XAttribute GetFileNameAttributeOrDefault(XmlFileInfo projectFileXml)
        {
            var element = GetRootObjectElement(projectFileXml);
            if (element == null)
            {
                return null;
            }

            return GetProjectItemAttributeFileNameOrDefault(element);
        }

        public XAttribute GetNameAttribueOrDefault(XmlFileInfo projectFileXml)
        {
            var element = GetRootObjectElement(projectFileXml);
            return element?.Attribute(CustomProjectAttributes.Name);
        }

        public XAttribute GetStartupScreenOrDefault(XmlFileInfo projectfileXml)
        {
            var element = GetRootObjectElement(projectfileXml);
            if (element != null)
            {
                return element.Attribute(CustomProjectAttributes.StartupScreen);
            }

            return null;
        }

        /// <summary>
        /// Reads an arbitrary attribute of the root object by name, returning null when the root or
        /// the attribute is absent.
        /// </summary>
        public XAttribute GetProjectAttributeByNameOrDefault(string name, XmlFileInfo projectFileXml)
        {
            var element = GetRootObjectElement(projectFileXml);
            if (element != null)
            {
                return element.Attribute(name);
            }

            return null;
        }

        /// <summary>
        /// Returns the first direct child with that name under the root object, or null.
        /// </summary>
        public XElement GetProjectElementByNameOrDefault(string name, XmlFileInfo projectFileXml)
        {
            var element = GetRootObjectElement(projectFileXml);
            return element?.Element(name);
        }

        private XElement GetTemplateScreenElement(XmlFileInfo s)
        {
            // Assumes the root object exists; only a missing TemplateScreen element is handled,
            // and then null is returned. Otherwise returns its Association child, which may itself
            // be null.
            var element = GetRootObjectElement(s).Element("TemplateScreen");
            if (element == null)
            {
                return null;
            }

            return element.Element("Association");
        }

        public ITemplateScreen ExtractForcedParentScreenOrDefault(XmlFileInfo projectFileXml)
        {
            var element = GetTemplateScreenElement(projectFileXml);
            if (element == null)
            {
                return null;
            }

            // The Association element must carry RenderType and InstanceName. RenderType is parsed
            // case-sensitively by Enum.Parse, and an unknown name throws ArgumentException.
            var attribute = element.Attribute(OemAttributeKeys.RenderType).Value;
            return new TemplateScreen(element.Attribute(OemAttributeKeys.InstanceName).Value, (RenderModes)Enum.Parse(typeof(RenderModes), attribute));
        }

        private XElement GetTemplateProjectSettingsElement(XmlFileInfo s)
        {
            // Like GetTemplateScreenElement, this needs the root object, and returns null when
            // TemplateProject or its TemplateAssociation child is missing.
            var element = GetRootObjectElement(s).Element("TemplateProject");
            if (element == null)
            {
                return null;
            }

            return element.Element("TemplateAssociation");
        }

        /// <summary>
        /// A missing attribute leaves the target untouched, so the matching setting keeps its
        /// constructor default. Parse exceptions thrown by parseMethod reach the caller.
        /// </summary>
        private void ParseAttribute(string s, XElement element, Action<string> parseMethod)
        {
            var xAttribute = element.Attribute(s);
            if (xAttribute == null)
            {
                return;
            }

            parseMethod(xAttribute.Value);
        }

        /// <summary>
        /// Extracts data from the template project settings file in the project.xml file
        /// Which is represented by the TemplateAssociation element
        /// </summary>
        public ITemplateProjectSettings ExtractTemplateProjectSettings(XmlFileInfo projectFileXml)
        {
            // Always returns a settings object, never null. Without the association element, every
            // value is TemplateProjectSettings' default. Boolean.Parse ignores case, so "true" and
            // "True" both work. A value such as "yes" throws FormatException, and a poll interval
            // above 65535 throws OverflowException from UInt16.Parse.
            XElement templateSettingsElement = null;
            ITemplateProjectSettings templateSettings = null;

            templateSettingsElement = GetTemplateProjectSettingsElement(projectFileXml);
            templateSettings = new TemplateProjectSettings();
            if (templateSettingsElement != null)
            {
                ParseAttribute("PermitExtensionProjectDataLoggers", templateSettingsElement, parsedValue => templateSettings.PermitExtensionProjectDataLoggers = Boolean.Parse(parsedValue));
                ParseAttribute("PermitExtensionProjectAlarmServer", templateSettingsElement, parsedValue => templateSettings.PermitExtensionProjectAlarmServer = Boolean.Parse(parsedValue));
                ParseAttribute("ExtensionProjectMinimumPollGroupInterval", templateSettingsElement, parsedValue => templateSettings.ExtensionProjectMinimumPollGroupInterval = UInt16.Parse(parsedValue));
                ParseAttribute("ExtensionProjectSetsStartupScreen", templateSettingsElement, parsedValue => templateSettings.ExtensionProjectSetsStartupScreen = Boolean.Parse(parsedValue));
                ParseAttribute("PermitExtensionProjectScreenScripts", templateSettingsElement, parsedValue => templateSettings.PermitExtensionProjectScreenScripts = Boolean.Parse(parsedValue));
                ParseAttribute("AlwaysDownloadProjectSources", templateSettingsElement, parsedValue => templateSettings.AlwaysDownloadProjectSources = Boolean.Parse(parsedValue));
                ParseAttribute("DownloadProjectSourcesPassword", templateSettingsElement, parsedValue => templateSettings.DownloadProjectSourcesPassword = parsedValue);
                ParseAttribute("ExtensionProjectControlsSystemTab", templateSettingsElement, parsedValue => templateSettings.ExtensionProjectControlsSystemTab = Boolean.Parse(parsedValue));
                ParseAttribute("AlwaysBackupProjectToMemoryCard", templateSettingsElement, parsedValue => templateSettings.AlwaysBackupProjectToMemoryCard = Boolean.Parse(parsedValue));
                ParseAttribute("NumberOfBackupsToKeep", templateSettingsElement, parsedValue => templateSettings.NumberOfBackupsToKeep = Int32.Parse(parsedValue));
                return templateSettings;
            }

            return templateSettings;
        }

        public IEnumerable<XElement> ExtractAllDesigners(XmlFileInfo projectFileXml)
        {
            // Returns every object element whose persisted type derives from DesignerProjectItem,
            // of any item type, as a deferred query.
            return
                projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).Where(
                    s => IsSubTypeOf(s, typeof(DesignerProjectItem)));
        }

        public string GetTerminalResolution(XDocument xmlFile)
        {
            // Takes an XDocument directly instead of an XmlFileInfo. With no terminal object the
            // result is null. A terminal object without a Resolution attribute throws
            // NullReferenceException.
            var element = xmlFile.Descendants(CustomProjectElementTags.ObjectElementName).FirstOrDefault(
                s => IsSubTypeOf(s, typeof(Terminal)));
            return element?.Attribute("Resolution").Value;
        }

        public string GetTerminalRotation(XDocument xmlFile)
        {
            // Same lookup as GetTerminalResolution, reading Rotation instead; the same null and
            // exception rules apply.
            var element = xmlFile.Descendants(CustomProjectElementTags.ObjectElementName).FirstOrDefault(
                s =>
                    IsSubTypeOf(s, typeof(Terminal)));
            return element?.Attribute("Rotation").Value;
        }

        public XElement ExtractObjectElementOfType<T>(XmlFileInfo projectFileXml)
        {
            // Returns the first matching object in document order, so an outer element wins over
            // nested ones. Returns null if none match.
            return
                projectFileXml.XmlFile.Descendants(CustomProjectElementTags.ObjectElementName).FirstOrDefault(s => IsSubTypeOf(s, typeof(T)));
        }

        IEnumerable<XElement> IProjectFileTransferCommandsExtractor.ExtractPreTransferElements(XmlFileInfo s)
        {
            return GetTransferPreTransferElements(s);
        }

        XElement IProjectFileTransferCommandsExtractor.GetPreTransferRootElementOrDefault(XmlFileInfo s)
        {
            return GetTransferPreTransferRootElementOrDefault(s);
        }

        bool IProjectFileTransferCommandsExtractor.AreTransferCommandEqual(XElement s, XElement comparisonElement)
        {
            return AreTransferCommandEqual(s, comparisonElement);
        }

        IEnumerable<XElement> IProjectFileTransferCommandsExtractor.ExtractPostTransferElements(XmlFileInfo s)
        {
            return GetTransferPostTransferElements(s);
        }

        XElement IProjectFileTransferCommandsExtractor.GetPostTransferRootElementOrDefault(XmlFileInfo s)
        {
            return ProjectFileXmlGetTransferPostTransferRootElementOrDefault(s);
        }

        IEnumerable<XElement> IProjectFileServerSettingsExtracor.ExtractFtpServerSettingsElements(XmlFileInfo s)
        {
            return GetTransferFtpServerSettingsElements(s);
        }

        XElement IProjectFileServerSettingsExtracor.GetFtpServerSettingsRootElementOrDefault(XmlFileInfo s)
        {
            return GetTransferFtpServerSettingsRootElementOrDefault(s);
        }

        IEnumerable<XElement> IProjectFileServerSettingsExtracor.ExtractVncServerSettingsElements(XmlFileInfo s)
        {
            return GetTransferVncServerSettingsElements(s);
        }

        XElement IProjectFileServerSettingsExtracor.GetVncServerSettingsRootElementOrDefault(XmlFileInfo s)
        {
            return GetTransferVncServerSettingsRootElementOrDefault(s);
        }

        XElement IProjectFileProjectItemsExtractor.GetRootProjectItemsElementOrDefault(XmlFileInfo s)
        {
            return GetRootProjectItemsElementOrDefault(s);
        }

        IEnumerable<XElement> IProjectFileProjectItemsExtractor.GetAllDescendingObjectElementsExceptTemplateScreens(XmlFileInfo s)
        {
            // ToArray materialises the objects once, so the filter and Except work on the same
            // instances. XElement does not override Equals, so Except removes by reference. The
            // ProjectItems root must exist, or this throws NullReferenceException.
            var projectObjects = GetRootProjectItemsElementOrDefault(s).Descendants(CustomProjectElementTags.ObjectElementName).ToArray();
            // Template screen entries are found with the prefix test on the persisted type name.
            var templateProjectEelementsAssociatedWithTemplateScreens = projectObjects.Where(e => IsOfType(e, typeof(TemplateScreen), false));
            return projectObjects.Except(templateProjectEelementsAssociatedWithTemplateScreens);
        }

        IEnumerable<XElement> IProjectFileProjectItemsExtractor.ExtractChildObjects(XElement s)
        {
            // A null input gives an empty sequence, so callers can walk the tree recursively
            // without their own null checks.
            if (s == null)
            {
                return Enumerable.Empty<XElement>();
            }

            var childObjects = s.Element(CustomProjectElementTags.ProjectItemsElementName);
            // There are three cases. For a group item that has its own ProjectItems child, its
            // direct object children are returned. For a ProjectItems element passed in directly,
            // its object children are returned. Anything else, including a group with no
            // ProjectItems child, yields nothing.
            if (IsGroupProjectItem(s) && childObjects != null)
            {
                return childObjects.Elements(CustomProjectElementTags.ObjectElementName);
            }

            return (s.Name.LocalName == CustomProjectElementTags.ProjectItemsElementName) ?
                s.Elements(CustomProjectElementTags.ObjectElementName) : Enumerable.Empty<XElement>();
        }

        bool IProjectFileProjectItemsExtractor.AreFileNameEqual(XElement s, XElement comparisonElement)
        {
            return AreFileNameEqual(s, comparisonElement);
        }

        XAttribute IProjectFileProjectItemsExtractor.GetFileNameAttributeOrDefault(XElement s)
        {
            return GetProjectItemAttributeFileNameOrDefault(s);
        }

        bool IProjectFileProjectItemsExtractor.AreNameEqual(XElement s, XElement comparisonElement)
        {
            return AreNameEqual(s, comparisonElement);
        }

        XAttribute IProjectFileProjectItemsExtractor.GetNameAttributeOrDefault(XElement s)
        {
            return GetAttributeName(s);
        }

        bool IProjectFileProjectItemsExtractor.IsGroupProjectItem(XElement s)
        {
            return IsGroupProjectItem(s);
        }

        bool IProjectFileProjectItemsExtractor.IsProjectItemsElement(XElement s)
        {
            // Compares only the local name, so the element's namespace is ignored.
            return s.Name.LocalName == CustomProjectElementTags.ProjectItemsElementName;
        }

        public bool IsScreenDesignerProjectItem(XElement element)
        {
            // Public form of the screen designer test used by ExtractScreens; the same
            // InstanceType precondition applies.
            return IsDesignerOfType(element, typeof(Screen), typeof(ScreenDesignerProjectItem));
        }

        public XAttribute GetOrAddDependentUponAttribute(XElement epic)
        {
            // An existing attribute is returned untouched. Otherwise an empty-valued attribute is
            // added to the element, changing the caller's document.
            var attribute = epic.Attribute(DependsOnPropertyName);
            if (attribute != null)
            {
                return attribute;
            }

            attribute = new XAttribute(DependsOnPropertyName, String.Empty);
            epic.Add(attribute);

            return attribute;
        }

        public XElement GetOrAddTemplateScreenElement(XElement epic)
        {
            // Checks direct children only. The local named attribute holds an element, which is
            // created empty and appended when missing.
            var attribute = epic.Element(TemplateScreenPropertyName);
            if (attribute != null)
            {
                return attribute;
            }

            attribute = new XElement(TemplateScreenPropertyName);
            epic.Add(attribute);

            return attribute;
        }

        IEnumerable<string> IProjectFileRecipeExtractor.ExtractRecipes(XmlFileInfo s)
        {
            // Returns the recipe file names, like ExtractRecipeFiles.
            return GetRecipesFilenames(s);
        }
        #endregion
    }
}
