/*
 * Turns dragged, pasted or toolbox-selected data into FrameworkElements for the screen editor
 * canvas. BeginDraw calls CreateControls. CreateControls asks CreateObjects to build instances
 * from the first data format that yields any, then drops unsupported types, positions the rest at
 * the start point, wraps Windows Forms controls in a host and sorts the result by z-index.
 * CreateFromToolboxItem records the item's initialization values and style in fields that
 * AddElementToCanvas and SetElementDefaultSize read later. A recorded style suppresses the default
 * size and is applied once the element is on the canvas. The key handlers switch equal-sides
 * drawing on and off for the first element being drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Common.Toolbox;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Controls.Template;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using WindowsForms = System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
    public class ControlTool : ScreenTool
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (ControlTool));

        /// <summary>
        /// Its Value is read only in CreateControls, and only for Control instances that are not
        /// copies.
        /// </summary>
        private readonly ILazy<IScreenObjectDecoratorService> m_ScreenObjectDecoratorService;
        private readonly ILazy<IMessageBoxServiceIde> m_MessageBoxService;
        /// <summary>
        /// Holds the data that CreateObjects turns into controls. CreateObjects reads it without a
        /// null check, so it must be set before drawing starts.
        /// </summary>
        private readonly IDataObject m_DataObject;
        private readonly ElementDrawer m_ElementDrawer = new ElementDrawer(new ModifierKeysInfo());
        /// <summary>
        /// CreateFromXaml writes the additional-files hint into it, and CreateFromToolboxItem
        /// replaces the whole dictionary with the values of a PeldevioToolboxItem.
        /// </summary>
        private IDictionary<string, object> m_ControlInitializationValues = new Dictionary<string, object>();
        private BitmapHelper m_BitmapHelper;
        private StyleHelper m_StyleHelper;
        private IReflectionOnlyService m_ReflectionOnlyService;
        /// <summary>
        /// Set from the last ControlToolboxItem created from and never cleared, so a later
        /// non-control item keeps the previous style. When it is non-null, AddElementToCanvas
        /// applies it and SetElementDefaultSize is skipped.
        /// </summary>
        private Style m_Style;

        public ControlTool(Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : this(
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<IScreenObjectDecoratorService>(),
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), designerHost)
        {
        }

        /// <summary>
        /// Every public constructor chains here, so drag and drop is enabled for every ControlTool.
        /// </summary>
        private ControlTool(ILazy<IScreenObjectDecoratorService> screenObjectDecoratorService, ILazy<IMessageBoxServiceIde> messageBoxService, Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : base(designerHost)
        {
            m_ScreenObjectDecoratorService = screenObjectDecoratorService;
            m_MessageBoxService = messageBoxService;
            m_EnableDragDrop = true;
        }

        public ControlTool(Core.Component.Api.Design.IPeldevioDesignerHost designerHost, IDataObject dataObject)
            : this(designerHost)
        {
            m_DataObject = dataObject;
        }

        /// <summary>
        /// The start point is kept in the base field that the key-up handler uses to end
        /// equal-sides drawing.
        /// </summary>
        public ControlTool(Core.Component.Api.Design.IPeldevioDesignerHost designerHost, IDataObject dataObject, Point startPoint) 
            : this(designerHost, dataObject)
        {
            m_StartPoint = startPoint;
        }

        /// <summary>
        /// Wraps the toolbox item under the toolbox-item format, so CreateObjects handles it the
        /// same way as a dragged toolbox item.
        /// </summary>
        public ControlTool(Core.Component.Api.Design.IPeldevioDesignerHost designerHost, ToolboxItem toolBoxItem)
            : this(designerHost)
        {
            m_DataObject = new DataObject(PeldevioToolboxItem.ToolboxItemFormat, toolBoxItem);
        }

        public StyleHelper StyleHelper
        {
            // Created on first access unless a helper has already been assigned.
            get { return m_StyleHelper ?? (m_StyleHelper = new StyleHelper()); }
            set { m_StyleHelper = value; }
        }

        public IDictionary<string, object> ControlInitializationValues
        {
            get { return m_ControlInitializationValues; }
        }

        public BitmapHelper BitmapHelper
        {
            get { return m_BitmapHelper ?? (m_BitmapHelper = new BitmapHelper()); }
            set { m_BitmapHelper = value; }
        }

        private ISymbolService SymbolService
        {
            // Resolved on every access. CreateToolboxInstance treats null as having no symbol
            // support and skips the image path.
            get { return Core.Api.Service.ServiceContainerCF.GetServiceSafe<ISymbolService>(); }
        }

        private ITypeListService TypeListService
        {
            get { return Core.Api.Service.ServiceContainerCF.GetService<ITypeListService>(); }
        }

        private IScriptEventService ScriptEventService
        {
            // Resolved through the tool's own service provider. DetachScriptEvents does nothing
            // when it is null.
            get { return GetService(typeof(IScriptEventService)) as IScriptEventService; }
        }

        /// <summary>
        /// Returns null when nothing could be created. It returns an empty list when every created
        /// object was rejected as unsupported.
        /// </summary>
        protected override IList<FrameworkElement> BeginDraw(Point start, bool isCopy)
        {
            return CreateControls(start, isCopy);
        }

        protected override void ResizeElement(FrameworkElement element, double deltaX, double deltaY, Corner fixedCorner)
        {
            m_ElementDrawer.Resize(LayoutObjectAdapter(element), deltaX, deltaY, fixedCorner);
        }

        /// <summary>
        /// Sets the string property named by GlobalObjects.PeldevioNameProperty to the runtime type
        /// name, so an instance of class Foo is named "Foo". A failing setter is ignored and the
        /// object keeps its name.
        /// </summary>
        private static void SetDefaultName(object control)
        {
            var property = control.GetType().GetProperty(GlobalObjects.PeldevioNameProperty, typeof(string));
            if (property != null && property.CanWrite)
            {
                try
                {
                    if (property.CanWrite)
                    {
                        property.SetValue(control, control.GetType().Name, null);
                    }
                }
                catch (Exception)
                {
                    // Setting the name can fail if the name already exists
                }
            }
        }

        private IReflectionOnlyService ReflectionOnlyService
        {
            get
            {
                // Resolved once and cached for the lifetime of the tool.
                return m_ReflectionOnlyService ?? (m_ReflectionOnlyService = Core.Api.Service.ServiceContainerCF.GetService<IReflectionOnlyService>());
            }
        }

        private IList<FrameworkElement> CreateControls(Point start, bool isCopy)
        {
            var resultElements = new List<FrameworkElement>();
            // Filled through the ref parameter of IsControlSupported. If it holds any types after
            // the loop, they are reported with DisplayUnsupportedTypesMessage.
            IList<Type> supportedTypesInToolbox = new List<Type>();
            var instances = CreateObjects();
            // An empty result returns null instead of an empty list, so callers can tell that no
            // data was recognized.
            if (instances.Count == 0)
            {
                return null;
            }

            using (var enumerator = instances.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Rejected instances are disposed here because nothing else holds them after
                    // this loop.
                    if (!ReflectionOnlyService.IsControlSupported(item, ref supportedTypesInToolbox))
                    {
                        item.DisposeDisposable();
                        continue;
                    }

                    // Set position for UIElements when creating a control
                    AttachPositionToElement(item as UIElement, start);

                    var fwe = item as Control;
                    if (fwe != null)
                    {
                        // Copies keep their pasted property values. Only newly created controls
                        // get the decorator service's properties.
                        if (!isCopy)
                        {
                            m_ScreenObjectDecoratorService.Value.SetPropertiesOnFrameworkElement(fwe);
                        }

                        // add to child
                        resultElements.Add(fwe);
                    }
                    else
                    {
                        // Set the default name for controls inheriting from Control (W_XXX controls)
                        // to make them different from Peldevio Controls
                        SetDefaultName(item);

                        // Windows Forms controls cannot sit on the WPF canvas directly, so they
                        // are placed inside a PeldevioWindowsFormsHost. The host takes the start
                        // position and a default size from the control's Height and Width.
                        var windowsForms = item as WindowsForms.Control;
                        if (windowsForms != null)
                        {
                            var host = new PeldevioWindowsFormsHost();
                            AttachPositionToElement(host, start);
                            host.Control = windowsForms;
                            SetElementDefaultSize(host, windowsForms.Height, windowsForms.Width);
                            resultElements.Add(host);
                        }
                        else
                        {
                            resultElements.Add(item as FrameworkElement);
                        }
                    }
                }
            }

            // Sorts in ascending Panel.ZIndex order, so an element with ZIndex 0 comes before one
            // with ZIndex 3 in the returned list.
            SortResultElementsByZIndex(resultElements);

            if (supportedTypesInToolbox.Count > 0)
            {
                DisplayUnsupportedTypesMessage(supportedTypesInToolbox.ToArray());
            }

            return resultElements;
        }

        /// <summary>
        /// Positioning is skipped when either coordinate is NaN, so such elements keep whatever
        /// Canvas.Left and Canvas.Top they already have.
        /// </summary>
        private void AttachPositionToElement(UIElement element, Point start)
        {
            if (element != null && !double.IsNaN(start.X) && !double.IsNaN(start.Y))
            {
                Canvas.SetLeft(element, start.X);
                Canvas.SetTop(element, start.Y);
            }
        }

        /// <summary>
        /// Formats are tried in the order GetFormats returns them, and the loop stops after the
        /// first format that produced any instance. For example, if Text is listed before the
        /// toolbox-item format and holds text, a TextBox is created and the toolbox item is
        /// ignored.
        /// </summary>
        protected virtual IList<object> CreateObjects()
        {
            var instances = new List<object>();
            var formats = m_DataObject.GetFormats();
            for (var i = 0; i < formats.Length; i++)
            {
                var format = formats[i];

                if (format == DataFormats.FileDrop)
                {
                    // Only the first dropped path is used by CreateToolboxInstance.
                    object control = CreateToolboxInstance((string[])m_DataObject.GetData(format));
                    if (control != null)
                    {
                        instances.Add(control);
                    }
                }
                else if (format == PeldevioToolboxItem.ToolboxItemFormat)
                {
                    var toolboxItem = m_DataObject.GetData(format) as ToolboxItem;
                    if (toolboxItem != null)
                    {
                        var control = CreateFromToolboxItem(toolboxItem);
                        if (control != null)
                        {
                            instances.Add(control);
                        }
                    }
                }
                else if (format == ScreenDataObject.ClipboardFormat)
                {
                    var screenDataObject = m_DataObject.GetData(format) as IScreenDataObject;
                    if (screenDataObject != null)
                    {
                        // Clipboard screen data carries its additional files, which are passed on
                        // to CreateFromXaml.
                        IList<object> controls = CreateFromXaml(screenDataObject.Xaml, screenDataObject.AdditionalFiles);
                        if (controls != null)
                        {
                            instances.AddRange(controls);
                        }
                    }
                }
                else if (format == DataFormats.Text)
                {
                    // Text is first tried as XAML. A null or empty result falls back to a TextBox
                    // whose text is the input.
                    IList<object> result = CreateFromXaml((string) m_DataObject.GetData(format), null);
                    if (result != null && result.Count > 0)
                    {
                        instances.AddRange(result);
                    }
                    else
                    {
                        object control = CreateFromString((string)m_DataObject.GetData(format));
                        if (control != null)
                        {
                            instances.Add(control);
                        }
                    }
                }

                if (instances.Count > 0)
                {
                    break;
                }
            }

            return instances;
        }

        private IList<object> CreateFromXaml(string xaml, AdditionalFileInfoList additionalFiles)
        {
            // The hint is stored before deserializing and stays in the dictionary afterwards. For
            // plain text it is stored as null.
            m_ControlInitializationValues[ObjectSerializer.AdditionalFilesHintPath] = additionalFiles;

            try
            {
                ConvertXaml(ref xaml);

                // Conversion runs first, so the serializer sees the converted markup.
                IList<FrameworkElement> controlsFromXaml = ((IXamlSerializer)new XamlSerializer(DesignerHost)).Deserialize(xaml);

                foreach (FrameworkElement fe in controlsFromXaml)
                {
                    // Script event hookups of the pasted elements are removed, so the new elements
                    // start without script events.
                    DetachScriptEvents(fe);
                }

                return controlsFromXaml.Cast<object>().ToList();
            }
            catch (XamlParseException)
            {
                // Only XamlParseException is caught here. It is logged and shown to the user, and
                // the method then returns null, which sends plain text to the TextBox fallback.
                log.WarnFormat("CreateFromXaml: FailedObjectUnsupported {0}", xaml);
                m_MessageBoxService.Value.Show(TextsIde.FailedObjectUnsupportedXaml, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Cancel);
            }
            return null;
        }

        /// <summary>
        /// When no converter service is registered, the markup is left unchanged.
        /// </summary>
        private void ConvertXaml(ref string xaml)
        {
            var xmlConverterService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Interfaces.IXmlConverterService>();

            if (xmlConverterService == null) 
            {
                return;
            }
            else
            {
                // A progress task is opened for the duration of the conversion.
                var screen = Core.Api.Service.ServiceContainerCF.GetService<Interfaces.IInformationProgressService>().BeginTask(TextsIde.ConvertingObject, true, null, true);

                try 
                {
                    xmlConverterService.ConvertXaml(ref xaml);
                }
                finally
                {
                    // Disposed in finally, so the progress display closes even when conversion
                    // throws.
                    if (screen != null)
                    {
                        screen.Dispose();                   
                    }
                }    
            }
        }

        private void DetachScriptEvents(FrameworkElement fe)
        {
            var scriptEventService = ScriptEventService;
            if (scriptEventService == null)
            {
                return;
            }

            // Every event the service reports for the element is unhooked before the script event
            // data is cleared.
            foreach (EventDescriptor eventDescriptor in scriptEventService.GetEvents(fe))
            {
                scriptEventService.UnhookEvent(fe, eventDescriptor);
            }

            ScriptProperties.ClearScriptEvents(fe);
        }

        /// <summary>
        /// Builds a toolbox item for the TextBox control with its "Text" initialization value set
        /// to the input. Returns null when the type list has no control info for TextBox.
        /// </summary>
        private object CreateFromString(string input)
        {
            var controlType = typeof(Peldevio.ApplicationFramework.Controls.TextBox);

            if (TypeListService.GetControlInfo(controlType) == null)
            {
                return null;
            }

            var toolBoxItem = new PeldevioToolboxItem(controlType, "Text", input);
            object result = CreateFromToolboxItem(toolBoxItem);
            if (result != null)
            {
                return result;
            }

            return null;
        }

        private object CreateToolboxInstance(string[] paths)
        {
            // FileDrop, always just one element
            var path = paths[0];

            // A path that no longer exists yields no instance.
            if (!File.Exists(path))
            {
                return null;
            }

            // Image files are checked before the .xaml case. They become a Picture whose "Symbol"
            // initialization value is the whole paths array, and they need both the symbol service
            // and control info for Picture.
            if (SymbolService != null && BitmapHelper.IsExtensionSupported(Path.GetExtension(path)))
            {
                var controlType = typeof(Picture);
                if (TypeListService.GetControlInfo(controlType) == null)
                {
                    return null;
                }

                var toolBoxItem = new PeldevioToolboxItem(controlType, "Symbol", paths);
                object result = CreateFromToolboxItem(toolBoxItem);
                if (result != null)
                {
                    return result;
                }
            }
            else if (Path.GetExtension(path).ToLower() == ".xaml")
            {
                // Byte-order-mark detection is on, so a BOM overrides Encoding.Default.
                using (TextReader reader = new StreamReader(path, Encoding.Default, true))
                {
                    // The file's text goes to CreateFromString.
                    return CreateFromString(reader.ReadToEnd());
                }
            }
            return null;
        }

        private object CreateFromToolboxItem(ToolboxItem item)
        {
            object element = null;
            // An item with no create type yields null and leaves the initialization values and
            // style untouched.
            var createType = TypeListService.GetCreateType(item);
            if (createType != null)
            {
                if (createType.IsSubclassOf(typeof(ScreenTool)))
                {
                    // A ScreenTool subclass must have a constructor that takes the designer host.
                    // Its first created element is used, and null is used when it creates none.
                    var screenTool = (ScreenTool)Activator.CreateInstance(createType, DesignerHost);
                    if (screenTool.BeginCreateElements(screenTool, false, false) && screenTool.Elements.Count > 0)
                    {
                        element = screenTool.Elements[0];
                    }

                }
                else
                {
                    // Other types are created through their parameterless constructor.
                    element = Activator.CreateInstance(createType);
                }

                if (item is PeldevioToolboxItem)
                {
                    // Replaces the dictionary even when creating the element failed.
                    m_ControlInitializationValues = ((PeldevioToolboxItem)item).InitializationValues;
                }

                var controlItem = item as ControlToolboxItem;
                if (controlItem != null)
                {
                    m_Style = controlItem.Style;
                }
            }

            return element;
        }

        /// <summary>
        /// Adds the element to the canvas and, if it was added, applies the style of the toolbox item.
        /// </summary>
        /// <param name="element">The element to add.</param>
        /// <returns>
        /// <c>true</c> if the element has been added to the canvas, <c>false</c> otherwise.
        /// </returns>
        protected override bool AddElementToCanvas(FrameworkElement element)
        {
            var result = base.AddElementToCanvas(element);
            if (result)
            {
                LoadStyle(m_Style, element);
            }

            return result;
        }

        protected override void SetElementDefaultSize(FrameworkElement element)
        {
            // A toolbox style defines the element's appearance, so the base default size is not
            // applied on top of it.
            if (m_Style != null)
            {
                return;
            }
            base.SetElementDefaultSize(element);
        }

        public void LoadStyle(Style style, FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            // An explicit style is loaded through StyleCreator and ends the method.
            if (style != null)
            {
                var styleCreator = new StyleCreator();
                styleCreator.LoadStyle(element, style);
                return;
            }

            // Without a style, the helper style is applied only when the current target id is
            // Tsty.
            if (TargetService.CurrentTarget.Id == CommonTargetIds.Tsty)
            {
                StyleHelper.SetUglyStyle(element);
            }
        }

        private void SortResultElementsByZIndex(List<FrameworkElement> resultElements)
        {
            resultElements.Sort((a, b) => Panel.GetZIndex(a).CompareTo(Panel.GetZIndex(b)));
        }

        protected override void OnScreenEditorKeyDown(object sender, KeyEventArgs e)
        {
            base.OnScreenEditorKeyDown(sender, e);
            // Nothing is being drawn, so there is no element to constrain.
            if (!Elements.Any())
            {
                return;
            }
            // Equal sides are switched on for the first element, keeping the corner that was fixed
            // during the last resize.
            m_ElementDrawer.ToggleEqualSidesOn(LayoutObjectAdapter(Elements.First()), m_LastFixedCorner);
        }

        protected override void OnScreenEditorKeyUp(object sender, KeyEventArgs e)
        {
            base.OnScreenEditorKeyUp(sender, e);
            if (!Elements.Any())
            {
                return;
            }
            // Equal sides are switched off using the start point and the current mouse position
            // relative to the editor canvas.
            m_ElementDrawer.ToggleEqualSidesOff(m_StartPoint, Mouse.GetPosition(ScreenEditor.EditorCanvas));
        }
    }
}
