/*
 * Saves the screen designer's content as XAML and loads it back, passing every file through the
 * design-time XML encryption strategy. On save, SerializeAndSave takes the root designer's
 * ScreenWindow and moves the editor's canvas into it for the length of the serialization. It then
 * writes the screen with XamlSerializer, rewrites the designer canvas element, sets the declared
 * encoding and saves the result. On load, LoadAndDeserialize reads the file and decrypts it when
 * needed, then hands the first deserialized ScreenWindow to the root designer. If XML or XAML
 * parsing throws, ShowXamlErrorMessage backs up the file, substitutes error labels in memory and
 * retries once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// This class is the serializer for serializing and deserializing the PELDEVIO screen files (.xaml files)
    /// </summary>
    public class ScreenXamlSerializer
    {
        /// <summary>
        /// Supplies the root designer and its loaded view, and is the service provider given to
        /// every deserialized screen.
        /// </summary>
        private readonly Core.Component.Api.Design.IPeldevioDesignerHost designerHost;
        /// <summary>
        /// Resolved lazily; only ReplaceRootNamespace reads its value.
        /// </summary>
        private readonly ILazy<IXmlModifier> changer;
        /// <summary>
        /// ShowXamlErrorMessage checks whether a file already contains this exact markup, and if so
        /// uses it instead of ".bak" as the text its Label search pattern looks for.
        /// </summary>
        private const string defaultXamlFromCodeXaml =
            "<labelPrefix:Label xmlns:labelPrefix=\"clr-namespace:Peldevio.ApplicationFramework.Controls;assembly=Controls\" AutoSize=\"True\" MultiLine=\"True\" WordWrap=\"True\" AutoStretchFont=\"False\" Text=\"This screen could not be opened.\r\nThe original screen was saved with the .bak extension in the project directory.\r\nThe original file can be used to manually restore this screen.\" Background=\"#FFED1C24\" Foreground=\"#FFFFFFFF\" FontSize=\"14\" FontWeight=\"Bold\" Name=\"Text1\" RenderTransformOrigin=\"0.5,0.5\" Visibility=\"Visible\" HorizontalContentAlignment=\"Center\" VerticalContentAlignment=\"Center\" Width=\"320\" Height=\"240\" Canvas.Left=\"1\" Canvas.Top=\"1\" Panel.ZIndex=\"1\" />";
        private static readonly ILog log = LogManager.GetLogger(typeof(ScreenXamlSerializer));

        /// <summary>
        /// ScreenXamlSerializer constructor.
        /// </summary>
        /// <param name="designerHost">Designer host</param>
        public ScreenXamlSerializer(Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : this(designerHost, ServiceContainerCF.GetServiceLazy<IXmlModifier>())
        { }

        /// <summary>
        /// The public constructor resolves the modifier from the service container; this one
        /// accepts it directly.
        /// </summary>
        internal ScreenXamlSerializer(Core.Component.Api.Design.IPeldevioDesignerHost designerHost, ILazy<IXmlModifier> changer)
        {
            this.designerHost = designerHost;
            this.changer = changer;
        }

        #region Save

        /// <summary>
        /// Serializes the screen content and saves it under the specified path.
        /// </summary>
        /// <param name="xamlFile">The destination.</param>
        public void SerializeAndSave(string xamlFile)
        {
            // Without a screen root designer nothing is serialized and no file is written.
            var screenDesigner = designerHost.RootDesigner as IScreenRootDesigner;
            if (screenDesigner == null)
            {
                log.Debug("ScreenRootDesigner is null");

                return;
            }

            var screen = screenDesigner.ScreenWindow as ScreenWindow;

            // Popup screens are set to open centered; other screens use WPF's Manual startup
            // location, which takes the window's own Left and Top.
            if (screen.PopupScreen)
            {
                screen.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                screen.WindowStartupLocation = WindowStartupLocation.Manual;
            }

            // The window title comes from the target path, so "C:\p\Main.xaml" gives "Main".
            screen.Title = System.IO.Path.GetFileNameWithoutExtension(xamlFile);
            screen.SizeToContent = SizeToContent.Manual;

            XDocument xDocument;
            IScreenEditor screenEditor = null;
            Canvas content = null;

            // When the view is loaded, the editor owns the canvas. It is detached and made the
            // window's content because a WPF element can have only one logical parent, and the
            // serializer must reach it through the screen.
            if (designerHost.IsViewLoaded)
            {
                screenEditor = screenDesigner.DefaultView.ScreenEditor;
                content = screenEditor.DetachCanvas();

                screen.Content = content;
            }

            try
            {
                // Lets the root designer write its state into the screen before the screen is
                // serialized.
                screenDesigner.Save(screen);

                IXamlSerializer xamlSerializer = new XamlSerializer(designerHost);
                xamlSerializer.UseNamespaces = true;
                // The serializer works on lists of elements, so the single screen is wrapped.
                // Deserialize likewise returns a list, of which DeserializeDocument takes index 0.
                var wrapper = new List<FrameworkElement> { screen };
                var xaml = xamlSerializer.Serialize(wrapper);
                xDocument = XDocument.Parse(xaml);

                // Rewrites the designer-only PeldevioElementCanvas element to ElementCanvas and
                // drops the namespace declaration that is no longer used.
                ReplaceRootNamespace(xDocument);
            }
            finally
            {
                // Runs even when serialization throws, so the editor always gets its canvas back.
                // The window's content is cleared first so the canvas has no parent when it is
                // reattached.
                if (screenEditor != null)
                {
                    screen.Content = null;
                    screenEditor.ReattachCanvas(content);
                }
            }

            // UTF8.BodyName is "utf-8". A document without a declaration is left unchanged.
            UpdateDecoration(xDocument, Encoding.UTF8);
            XmlDocument document = xDocument.ToXmlDocument();
            // Always goes through EncryptDocument; the strategy decides what the written bytes
            // look like.
            Save(xamlFile, document);
        }

        /// <summary>
        /// Passes the CLR namespace, assembly name and type name of PeldevioElementCanvas so the
        /// modifier can locate that element by its clr-namespace mapping.
        /// </summary>
        private void ReplaceRootNamespace(XDocument xDocument)
        {
            var elementCanvasType = typeof(PeldevioElementCanvas);
            string typeNameSpace = elementCanvasType.Namespace;
            string assemblyName = elementCanvasType.Assembly.GetName().Name;
            changer.Value.ChangeElementTypeAndRemoveUnusedNamespaceDeclaration(typeNameSpace, assemblyName,
                elementCanvasType.Name, typeof(ElementCanvas), xDocument);
        }

        private void UpdateDecoration(XDocument xDocument, Encoding encoding)
        {
            if (xDocument == null)
            {
                return;
            }

            XDeclaration declaration = xDocument.Declaration;
            if (declaration == null)
            {
                return;
            }

            declaration.Encoding = encoding.BodyName;
        }

        #endregion Save

        #region Load

        /// <summary>
        /// Loads the screen xaml file.
        /// </summary>
        /// <param name="xamlFile">The xaml file.</param>
        public void LoadAndDeserialize(string xamlFile)
        {
            try
            {
                ScreenWindow screen;

                // The reader is disposed before the designer loads the screen. A screen whose
                // content is not a Canvas is dropped silently, and nothing is loaded.
                using (XmlReader xmlReader = XmlReader.Create(xamlFile))
                {
                    screen = DeserializeDocument(xmlReader);

                    if (!(screen.Content is Canvas))
                    {
                        return;
                    }
                }

                var screenDesigner = designerHost.RootDesigner as IScreenRootDesigner;
                if (screenDesigner == null)
                {
                    return;
                }

                screenDesigner.Load(screen);
            }
            catch (XmlException ex)
            {
                // Only XML and XAML parse failures reach the recovery path; any other exception
                // propagates to the caller.
                this.ShowXamlErrorMessage(ex, xamlFile);
            }
            catch (XamlParseException ex)
            {
                this.ShowXamlErrorMessage(ex, xamlFile);
            }
        }

        private ScreenWindow DeserializeDocument(XmlReader reader)
        {
            XmlDocument document = LoadDocument(reader);

            IXamlSerializer deserializer = new XamlSerializer(designerHost);
            deserializer.UseNamespaces = true;

            // Any elements after the first are ignored. A result that is not a ScreenWindow comes
            // back as null.
            var screen = deserializer.Deserialize(document)[0] as ScreenWindow;
            if (screen != null)
            {
                screen.ServiceProvider = designerHost;
            }

            return screen;
        }

        private static XmlDocument LoadDocument(XmlReader reader)
        {
            IXmlEncryptionStrategyDesigntime strategy = ServiceContainerCF.GetService<IEncryptionStrategyFactory>().GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true);

            var doc = new XmlDocument();
            doc.Load(reader);
            // Files without encryption are returned as loaded, so plain and encrypted screens open
            // through the same path.
            if (strategy.IsDocumentEcrypted(doc))
            {
                return strategy.DecryptDocument(doc);
            }
            else
            {
                return doc;
            }
        }

        private static void Save(string filename, XmlDocument doc)
        {
            IXmlEncryptionStrategyDesigntime encryptionStrategy = ServiceContainerCF.GetService<IEncryptionStrategyFactory>()
                .GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true);

            var encrypted = encryptionStrategy.EncryptDocument(doc);

            encrypted.Save(filename);

        }

        /// <summary>
        /// String overload used by the recovery path on text that was changed in memory.
        /// </summary>
        private ScreenWindow DeserializeDocument(string xaml)
        {
            using (StringReader textReader = new StringReader(xaml))
            using (XmlReader reader = XmlReader.Create(textReader))
            {
                return DeserializeDocument(reader);
            }
        }


        #endregion Load

        #region Error handling

        private void ShowXamlErrorMessage(Exception ex, string xamlFile)
        {
            const string BACK_UP_SUFFIX = ".bak";

            // The exception is logged before any recovery is attempted.
            log.Error(string.Format("Error while loading xaml file '{0}'", xamlFile), ex);

            string xamlFileContent = File.ReadAllText(xamlFile);
            // The search text defaults to ".bak" and is replaced by the default error markup only
            // when the file already contains that markup.
            string error = BACK_UP_SUFFIX;

            if (xamlFileContent.Contains(defaultXamlFromCodeXaml))
            {
                error = defaultXamlFromCodeXaml;
            }

            // The backup is copied from the untouched file. The regex rewrite below changes only
            // the in-memory text, never the file on disk.
            CreateBackup(xamlFile);

            // The doubled braces in the format string become literal "\{" and "\}". With ".bak",
            // the pattern is <Label[^>]+="\{.bak\}".+?/>, which matches a Label with an attribute
            // whose value is "{.bak}" (the dot matches any character), up to the nearest "/>".
            string searchPattern = string.Format(@"<Label[^>]+=""\{{{0}\}}"".+?/>", error);
            // Singleline lets ".+?" run across line breaks. Each match becomes a bare Label
            // showing the localized error text.
            xamlFileContent = Regex.Replace(xamlFileContent, searchPattern, string.Format("<Label Text=\"{0}\"/>", AppTextsCore.ErrorSceenXaml), RegexOptions.Singleline);

            try
            {
                // A second attempt on the rewritten text. Unlike LoadAndDeserialize, this path
                // does not check that the content is a Canvas.
                var screen = DeserializeDocument(xamlFileContent);

                var screenDesigner = designerHost.RootDesigner as IScreenRootDesigner;
                if (screenDesigner == null)
                {
                    return;
                }

                screenDesigner.Load(screen);
            }
            catch (XmlException)
            {
                // When the retry also fails to parse, the user is told to edit the named file by
                // hand. Other exception types propagate.
                Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(
                    string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ImpossibleToLoadScreenManualEditingOfScreenFileNeeded, xamlFile));
            }
            catch (XamlParseException)
            {
                Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(
                    string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ImpossibleToLoadScreenManualEditingOfScreenFileNeeded, xamlFile));
            }
        }

        /// <summary>
        /// Creates the backup file specified xaml file.
        /// </summary>
        /// <param name="xamlFile">The xaml file to back up.</param>
        private static void CreateBackup(string xamlFile)
        {
            // Backup names are the full file name plus ".bak", so "Main.xaml" gives
            // "Main.xaml.bak".
            const string BACK_UP_SUFFIX = ".bak";

            string backUpFileName = xamlFile + BACK_UP_SUFFIX;
            int index = 1;

            // Tries "Main.xaml.bak", then ".bak1" through ".bak99". If all exist, the loop stops
            // when index reaches 100 and leaves the name at ".bak99".
            while (index < 100 && File.Exists(backUpFileName))
            {
                backUpFileName = string.Format("{0}{1}{2}", xamlFile, BACK_UP_SUFFIX, index);
                index++;
            }

            // Overwrite is true, so in that last case ".bak99" is replaced.
            File.Copy(xamlFile, backUpFileName, true);
        }

        #endregion Error handling
    }
}
