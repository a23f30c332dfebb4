/*
 * Reads and rewrites screen XAML documents for the project merge, and prepares screen data before
 * the merge commands run. ScreenExtractor loads screen files through the injected document
 * provider to sort screens by whether their screen element is marked as a template. It also reads
 * or replaces the parent template screen kept under the screen's Parameters element, switches the
 * screen background fill, rewrites project GUID attributes and finds the elements that own script
 * event lists. Element names are built from namespaces generated per document for a CLR type, so
 * lookups follow whichever namespace that document declares. ScreenMerger copies template and
 * extension project screen data into the screen settings and then runs the screen command family.
 */
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xaml;
using System.Xml;
using System.IO;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    [Export(typeof(IScreenExtractor))]
    public class ScreenExtractor : XmlExtractorBase, IScreenExtractor
    {
        /// <summary>
        /// Loads screen files by path; only the template check uses it, while the other methods
        /// work on documents already held in an XmlFileInfo.
        /// </summary>
        private readonly IXDocumentProvider xmlLoader;

        [ImportingConstructor]
        public ScreenExtractor(IXmlExtensionIdentifierProvider xmlExtensionIdentifierProvider, IXDocumentProvider xDocumentLoader)
            : base(xmlExtensionIdentifierProvider)
        {
            this.xmlLoader = xDocumentLoader;            
        }

        /// <summary>
        /// Expects a root Object element with a ScreenDesign.Screen child, both looked up without a
        /// namespace; a missing Object element makes the second Element call throw a
        /// NullReferenceException.
        /// </summary>
        private XElement GetScreenTemplateElement(XDocument doc)
        {
            return doc.Element("Object").Element("ScreenDesign.Screen");
        }

        /// <summary>
        /// Loads the screen file from disk on every call and asks the extension identifier whether
        /// its screen element is a template; any load or lookup failure propagates to
        /// CategorizeScreens, which then records the screen as unspecified.
        /// </summary>
        private bool isScreenELementATemplate(string baseFolderPath, string screenName)
        {
            return XmlExtensionIdentifyer.IsTemplateElement(
                GetScreenTemplateElement(
                    xmlLoader.Load(MakeScreenFilePath(baseFolderPath, screenName, IO.FileInfo.ScreenFileExtension))
                )
            );
        }

        #region Helpers

        private XNamespace GetScreenOrObjectNamespace<T>(XDocument doc)
        {
            return GetScreenOrObjectNamespace(typeof(T), doc);
        }

        /// <summary>
        /// Builds a namespace manager over the given document and has it generate the XAML
        /// namespace for the type, so the result matches that document's declarations; the assembly
        /// name output is discarded.
        /// </summary>
        private XNamespace GetScreenOrObjectNamespace(Type screenOrObjectType, XDocument doc)
        {
            string ns, assemblyName;
            XamlNamespaceManager namespaces = new LinqXamlNamespaceManager(doc);
            namespaces.GenerateNamespace(screenOrObjectType, out ns, out assemblyName);
            return ns;
        }

        /// <summary>
        /// Deserializes the element with XamlServices through an XmlReader over it; the as cast
        /// gives null instead of throwing when the loaded object is not a T.
        /// </summary>
        private T XElementToObject<T>(XElement e) where T : class
        {
            using (System.Xml.XmlReader r = e.CreateReader())
            {
                return XamlServices.Load(r) as T;
            }
        }

        /// <summary>
        /// Serializes the object with XamlServices into a fresh XDocument and returns that
        /// document's root element.
        /// </summary>
        private XElement ObjectToXElement<T>(T s) where T : class
        {
            XDocument doc = new XDocument();
            using (var writer = doc.CreateWriter())
            {
                XamlServices.Save(writer, s);
            }
            return doc.Root;
        }

        private XElement GetScreenElementRoot(XmlFileInfo sourceScreenFileInfo)
        {
            return sourceScreenFileInfo.XmlFile.Root;
        }

        /// <summary>
        /// Returns the expanded name as a string: namespace N with property Parameters gives
        /// "{N}ScreenWindow.Parameters" for ScreenWindow. When this string is turned back into an
        /// XName, the braces restore the namespace, and an empty namespace leaves just
        /// "ScreenWindow.Parameters".
        /// </summary>
        private string GetElementPath<T>(XDocument doc, string propertyName) where T : class
        {
            return GetScreenOrObjectNamespace<T>(doc) + typeof(T).Name + "." + propertyName;
        }
        
        /// <summary>
        /// Strips the screen's parent template information and reports whether anything was
        /// removed; SetParentScreen uses that result to decide whether the background must be
        /// reset.
        /// </summary>
        private bool RemoveParameters(XmlFileInfo sourceScreenFileInfo, XElement currentParentScreen)
        {
            var hasChanged = false;

            var screenTypeName = typeof(ScreenWindow).Name;
            var ns = GetScreenOrObjectNamespace<ScreenWindow>(sourceScreenFileInfo.XmlFile);

            // The Parameters element is searched at any depth under the screen, and
            // SingleOrDefault throws InvalidOperationException when more than one is found.
            var parametersElementPath = "Parameters";

            // remove existing Screen.Parameters -element
            var paramsElem = currentParentScreen.Descendants(ns + screenTypeName + "." + parametersElementPath).SingleOrDefault();
            if (paramsElem != null)
            {
                paramsElem.Remove();
                hasChanged = true;
            }

            // Also removes an attribute named after the bare screen type name, with no namespace,
            // if the element carries one.
            var xamlAttribute = currentParentScreen.Attribute(screenTypeName);
            if (xamlAttribute != null)
            {
                xamlAttribute.Remove();
                hasChanged = true;
            }
            return hasChanged;
        }
        
        
        #endregion Helpers

        
        #region IXamlScreenExtractor

        #region IXmlParentScreenReader

        /// <summary>
        /// Combines and then swaps the extension: ("proj", "Main", ".xaml") gives proj\Main.xaml on
        /// Windows. A screen name that already contains a dot, such as "Main.v2", has its last
        /// segment replaced, which also gives proj\Main.xaml.
        /// </summary>
        public string MakeScreenFilePath(string projectFolderPath, string screenName, string extension)
        {
            return Path.ChangeExtension(Path.Combine(projectFolderPath, screenName), extension);
        }

        #endregion
        
        #region IXmlScreenExtractor

        /// <summary>
        /// Each screen lands in exactly one list: template, non-template, or unspecified when
        /// loading or inspecting its file throws any exception. The input is enumerated once, and
        /// the outputs are filled lists in input order.
        /// </summary>
        public void CategorizeScreens(string projectFolderPath, IEnumerable<ScreenCoreInfo> screens, out IEnumerable<ScreenCoreInfo> templateScreens, out IEnumerable<ScreenCoreInfo> nonTemplateScreens, out IEnumerable<ScreenCoreInfo> unspecifiedScreens)
        {
            var templateScreensList = new List<ScreenCoreInfo>();
            var nonTemplateScreenList = new List<ScreenCoreInfo>();
            var unspecifiedScreenList = new List<ScreenCoreInfo>();

            foreach (var screen in screens)
            {
                try
                {
                    if (isScreenELementATemplate(projectFolderPath, screen.Name))
                    {
                        templateScreensList.Add(screen);
                    }
                    else
                    {
                        nonTemplateScreenList.Add(screen);
                    }
                }
                catch (Exception)
                {
                    unspecifiedScreenList.Add(screen);
                }
            }

            templateScreens = templateScreensList;
            nonTemplateScreens = nonTemplateScreenList;
            unspecifiedScreens = unspecifiedScreenList;            
        }
        
        /// <summary>
        /// Looks anywhere below the root for a TemplateScreen element in the namespace this
        /// document uses for that type and deserializes it. Returns null when there is none, and
        /// SingleOrDefault throws if there are several.
        /// </summary>
        public ITemplateScreen GetParentScreen(XmlFileInfo screenXaml)
        {
            var xDoc = screenXaml.XmlFile;
            var ns = GetScreenOrObjectNamespace<TemplateScreen>(xDoc);
            var parentScreen = xDoc.Root.Descendants(ns + typeof(TemplateScreen).Name).SingleOrDefault();

            return parentScreen == null ? null : XElementToObject<TemplateScreen>(parentScreen);
        }

        /// <summary>
        /// Always clears the existing parent information first, so the screen never ends up with
        /// two Parameters elements and later single-element lookups keep working. With a null
        /// parent, the background is reset to white fill only if something was actually removed.
        /// Otherwise the new parent is serialized and placed inside a new Parameters element
        /// appended to the screen root.
        /// </summary>
        public void SetParentScreen(XmlFileInfo screenXaml, ITemplateScreen newParent)
        {
            XElement currentParentElement = null;
            XElement sourceRoot = GetScreenElementRoot(screenXaml);
            bool parametersRemoved = RemoveParameters(screenXaml, sourceRoot);

            if (newParent == null)
            {
                if (parametersRemoved)
                {
                    SetScreenBackgroundToWhiteFill(screenXaml);
                }
                return;
            }

            var sourceTemplateElement = ObjectToXElement<ITemplateScreen>(newParent);

            // need to add new XML elements for screen's parameters
            if (currentParentElement == null)
            {
                currentParentElement = new XElement(GetElementPath<ScreenWindow>(screenXaml.XmlFile, "Parameters"));
                sourceRoot.Add(currentParentElement);
            }
            
            currentParentElement.Add(sourceTemplateElement);
        }

        // Children screens need to have the same background color as their parent screen (TemplateScreen) to prevent the outer leftover part to show white.
        // But doing just this causes all TemplateScreens to change their WhiteFill - result is same as with No Fill method.
        // So we must first set the screen background to NoFill and then set it back to WhiteFill again to clear other TemplateScreens use of WhiteFill.
        // However, because of this, some work with Attributes and Elements must be done inside the NoFill method to preserve the WhiteFill for Children and Template screens.
        public void SetScreenBackgroundToWhiteFill(XmlFileInfo screenXaml)
        {
            // Fetched before the NoFill call, which changes this same root element in place, so
            // the reference stays valid.
            var screenElement = GetScreenElementRoot(screenXaml);

            // Remove the fill style element and set the fill style to NoFill
            SetScreenBackgroundToNoFill(screenXaml);

            // Set New fillStyle Attribute to Screen
            const string attributeName = "fillStyle";
            const string newValue = "{x:Static core:FillStyle.WhiteFill}";
            var fillAttribute = screenElement.Attribute(attributeName);

            // The NoFill call above adds or sets this attribute on the same element, so the
            // assertion holds whenever that call returned normally.
            Core.Utilities.Assertion.Assert.IsNotNull(fillAttribute, "FillStyle was not found" );
            fillAttribute.Value = newValue;
        }

        // Removes the fill style element from the screen and sets the screen's fill style attribute to NoFill
        public void SetScreenBackgroundToNoFill(XmlFileInfo screenXaml)
        {
            var screen = GetScreenElementRoot(screenXaml);

            // The property-element form, such as {N}ScreenWindow.fillStyle, is removed so that the
            // fill style is given only by the attribute set below; SingleOrDefault throws if
            // several exist.
            var styleElementPath = GetElementPath<ScreenWindow>(screenXaml.XmlFile, "fillStyle");
            XElement style = screen.Descendants(styleElementPath).SingleOrDefault();
            if (style != null)
            {
                style.Remove();
            }

            const string attributeName = "fillStyle";

            // The attribute is looked up by its plain name without a namespace; an existing one is
            // overwritten, otherwise a new one is added.
            var fillAttribute = screen.Attribute(attributeName);

            if (fillAttribute == null)
            {
                fillAttribute = new XAttribute(attributeName, "{x:Static core:FillStyle.NoFill}");
                screen.Add(fillAttribute);
            }
            else
            {
                fillAttribute.Value = "{x:Static core:FillStyle.NoFill}";
            }
        }

        /// <summary>
        /// Visits the root and all of its descendants. Each element carrying the project GUID
        /// attribute is passed, with the GUID in its default string form of 32 hex digits with
        /// hyphens, to the element-level overload.
        /// </summary>
        public void UpdateProjectGuid(XmlFileInfo xamlFileInfo, Guid newGuid)
        {
            xamlFileInfo.XmlFile.Root.DescendantsAndSelf()
                .Where(s => s.Attribute(XmlExtensionIdentifierGuid.ProjectGuidPropertyName) != null)
                .Each(s => this.UpdateProjectGuid(s, newGuid.ToString()));
        }

        /// <summary>
        /// Returns the parent of every ScriptEventList element, that is, the elements that own
        /// script event lists. The query is lazy and runs against the document each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<XElement> GetScriptEventElements(XmlFileInfo screenXaml)
        {
            // XName contains information about the namespace.
            // The namespace differs between schema versions, so it must be read from the ScriptEventList type.
            var screenNs = GetScreenOrObjectNamespace(typeof(Peldevio.ApplicationFramework.Interfaces.ScriptEventList), screenXaml.XmlFile);

            IEnumerable<XElement> et = screenXaml.XmlFile.Descendants(screenNs + typeof(Peldevio.ApplicationFramework.Interfaces.ScriptEventList).Name);

            return et.Select(s => s.Parent);
        }

        #endregion

        #endregion IXamlScreenExtractor

    }
}

/// <summary>
/// Merger for screen design files, run through the XML strategy; its commands are the
/// IScreenCommand family obtained from the commands provider.
/// </summary>
[TypeSet(new Type[] { typeof(Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen) })]
[ExportMerger(typeof(IMerger), typeof(ScreenMerger), MergeStrategy.Xml, MergeExecution.Parallell, new Type[] { })]
class ScreenMerger : MergerBase
{
    private readonly IScreenSettings screenSettings;
    private readonly IProjectFileExtractor projectFileExtractor;

    [ImportingConstructor]
    public ScreenMerger(IDirectoryService directory, IFileInfoFactory fileInfoFactory, IMergeCommandsProvider mergeCommandsProvider, IScreenSettings screenSettings, IProjectFileExtractor projectFileExtractor) 
        : base(directory, 
               fileInfoFactory, 
               mergeCommandsProvider.GetFamilyCommands<IScreenCommand>()
              )
    {
        this.screenSettings = screenSettings;
        this.projectFileExtractor = projectFileExtractor;
    }

    // Fills the screen settings from the template and extension project files before calling the
    // base method. This order lets commands that read these settings during the run see the
    // current project pair.
    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        screenSettings.TemplateDirectory = TemplateProjectFile.Directory;
        screenSettings.TemplateScreensInfo = this.projectFileExtractor.ExtractScreens(TemplateProjectFile);
        screenSettings.PermitExtensionProjectScreenScripts = 
            this.projectFileExtractor.ExtractTemplateProjectSettings(TemplateProjectFile).
                              PermitExtensionProjectScreenScripts;
        screenSettings.TemplateProjectForcedParentScreen = this.projectFileExtractor.ExtractForcedParentScreenOrDefault(TemplateProjectFile);
        screenSettings.ExtensionScreensInfo = this.projectFileExtractor.ExtractScreens(ExtensionProjectFile);
        screenSettings.ExtensionDirectory = ExtensionProjectFile.Directory;
        return base.ExecuteMergeCommands(mergeProjectsInfo);
    }
}
