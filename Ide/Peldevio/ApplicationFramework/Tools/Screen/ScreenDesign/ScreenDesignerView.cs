using System;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Menu;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using Core.Controls.Api.Attributes;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;

    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
    using Peldevio.ApplicationFramework.Controls;
    using Peldevio.ApplicationFramework.Controls.Commands;
    using Peldevio.ApplicationFramework.Controls.Layout;
    using Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost;
    using Peldevio.ApplicationFramework.Controls.Screen;
    using Peldevio.ApplicationFramework.Controls.Undo;
    using Peldevio.ApplicationFramework.Controls.Utilities;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Commands;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.HotSpot;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Input;

    using PropertiesDataObject = Peldevio.ApplicationFramework.Common.PropertiesDataObject;
    using ScreenDataObject = Peldevio.ApplicationFramework.Common.ScreenDataObject;
    using ScreenEditorControl = Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.ScreenEditor;
    using ServiceContainerCF = global::Core.Api.Service.ServiceContainerCF;
    using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

    /// <summary>
    ///     WPF user control for editing screens. Visual part of the screen editor <see cref="IDesignerView" /> component.
    /// </summary>
    [HelpID("screens.html")]
    public partial class ScreenDesignerView : UserControl, IScreenDesignerView, IDesignerView, IDisposable
    {
        #region logging

        private static readonly ILog _log = LogManager.GetLogger(typeof(ScreenDesignerView));

        #endregion
        
        #region private members

        /// <summary>  
        ///     Reference on the context menu for objects.  
        /// </summary>  
        private ObjectContextMenu _objectContextMenu;

        /// <summary>  
        ///     Reference on the context menu for the screen.  
        /// </summary>  
        private ScreenContextMenu _screenContextMenu;

        /// <summary>  
        ///     Stores the multiplication factor for the zoom.  
        /// </summary>  
        internal const double _zoomFactor = 5;

        /// <summary>  
        ///     Stores the offset used when pasted content is moved.  
        /// </summary>  
        private Point _contextMenuPoint;

        /// <summary>  
        ///     Designer component.  
        /// </summary>  
        private IScreenRootDesigner _screenDesigner;

        /// <summary>  
        ///     Collection of control designers.  
        /// </summary>  
        private readonly Dictionary<FrameworkElement, IControlDesigner> _controlDesigners;

        /// <summary>
        ///     Used to check if the designer host is activated.
        /// </summary>
        private bool _isActivated;

        /// <summary>
        ///     Copy persister used to paste properties onto elements.
        /// </summary>
        private PropertiesCopyPersister _copyPersister;

        /// <summary>
        /// Event that is triggered if the screen has been fully loaded. 
        /// Loaded means that all children are added to the screen window editor.
        /// </summary>
        private event EventHandler _screenLoaded;
        
        #endregion

        #region static ctor

        /// <summary>  
        ///     Static Constructor for <see cref="ScreenDesignerView" />  
        /// </summary>  
        static ScreenDesignerView()
        {
            // The ribbon provider is added once per application domain. If the ribbon service is
            // not available at that moment, it is never added.
            AddRibbonContextProviders();
        }

        #endregion

        #region ctors

        /// <summary>  
        ///     Constructor for <see cref="ScreenDesignerView" />  
        /// </summary>  
        public ScreenDesignerView()
        {
            IsLoading = false;
            Loaded += OnLoaded;
            IsDisposed = false;
            _controlDesigners = new Dictionary<FrameworkElement, IControlDesigner>();
        }

        #endregion

        #region public events

        /// <summary>
        /// Event that is thrown if the screen has been fully loaded. 
        /// Loaded means that all children are added to the screen window editor.
        /// </summary>
        protected virtual event EventHandler ScreenLoaded
        {
            add { _screenLoaded += value; }
            remove { _screenLoaded -= value; }
        }

        #endregion

        #region protected properties

        /// <summary> 
        /// Gets or sets the screen editor. 
        /// </summary>
        internal IScreenEditor ScreenEditor { get; set; }

        /// <summary>  
        /// Flag that indicates if the screen is in the process of loading.  
        /// </summary>  
        protected virtual bool IsLoading { get; private set; }

        /// <summary>
        /// Gets the designer host of the current designer.
        /// </summary>
        private IPeldevioDesignerHost DesignerHost
        {
            get { return Designer.DesignerHost; }
        }

        /// <summary> 
        /// Gets the undo service for the current designer host. 
        /// </summary>
        private IUndoService UndoInterface
        {
            get { return DesignerHost.GetService(typeof (IUndoService)) as IUndoService; }
        }

        /// <summary>   
        /// Get or sets the designer for the user control.   
        /// </summary>   
        protected virtual IScreenRootDesigner Designer
        {
            get { return _screenDesigner; }
            set
            {
                _screenDesigner = value;
                // Assigning a designer re-registers the services and re-attaches the event
                // handlers.
                InitializeScreenEditor();
            }
        }

        /// <summary>  
        /// Get the canvas the elements should be added to.  
        /// </summary>  
        protected virtual Canvas ElementCanvas
        {
            get { return ScreenEditor.EditorCanvas; }
        }

        /// <summary>
        /// Provides access to the stored control designers.
        /// </summary>
        protected IEnumerable<IControlDesigner> ControlDesigners
        {
            get { return _controlDesigners.Values; }
        }
        #endregion

        #region initialization

        /// <summary>
        /// Registers the services, creates the screen editor and hooks up the event handlers.
        /// </summary>
        private void InitializeScreenEditor()
        {
            RegisterServices();
            // An existing editor is reused when the designer is assigned again.
            if (ScreenEditor == null)
                ScreenEditor = new ScreenEditorControl(DesignerHost);

            Content = ScreenEditor;

            // The select tool is the default tool after initialization.
            DesignerHost.GetService<IScreenToolController>().ActivateTool(typeof(SelectTool));
            ScreenEditor.EditorAdorner.ContextMenu = ScreenContextMenu;
            AttachEventHandlers();
        }

        /// <summary>
        /// Registers the services of the screen editor at the designer host.
        /// </summary>
        private void RegisterServices()
        {
            var serviceContainer = (IServiceContainer)DesignerHost;
            // Each entry is removed first because AddService rejects a type that is
            // already registered. That would happen when the designer is assigned again.
            serviceContainer.RemoveService(typeof(IScreenDesignerView));
            serviceContainer.AddService(typeof(IScreenDesignerView), this);
            serviceContainer.RemoveService(typeof(ILayoutManager));
            serviceContainer.AddService(typeof(ILayoutManager), new LayoutManager(DesignerHost));
            serviceContainer.RemoveService(typeof(IDynamicsService));
            serviceContainer.AddService(typeof(IDynamicsService), new DynamicsService(DesignerHost));
            serviceContainer.RemoveService(typeof(IMouseCommandInvoker));
            serviceContainer.AddService(typeof(IMouseCommandInvoker), new MouseCommandInvoker(DesignerHost));
            serviceContainer.RemoveService(typeof(IScreenToolController));
            serviceContainer.AddService(typeof(IScreenToolController), new ScreenToolController(DesignerHost));
            serviceContainer.RemoveService(typeof(ICommandService));
            serviceContainer.AddService(typeof(ICommandService), new ScreenCommandService(DesignerHost));
            serviceContainer.RemoveService(typeof(IScreenEditorCommands));
            serviceContainer.AddService(typeof(IScreenEditorCommands), new ScreenEditorCommands(this));
            serviceContainer.RemoveService(typeof(IHotSpotService));
            serviceContainer.AddService(typeof(IHotSpotService), new HotSpotService(DesignerHost));

            var undoManager = DesignerHost.GetService<IUndoManager>();
            // The undo services are registered only when an undo manager exists. The same instance
            // serves both undo interfaces.
            if (undoManager != null)
            {
                var undoService = undoManager.CreateUndoService(DesignerHost);
                serviceContainer.RemoveService(typeof(IUndoService));
                serviceContainer.AddService(typeof(IUndoService), undoService);
                serviceContainer.RemoveService(typeof(IScreenUndoService));
                serviceContainer.AddService(typeof(IScreenUndoService), undoService);
            }
        }

        /// <summary>
        /// Hooks up the element, selection and activation events.
        /// </summary>
        private void AttachEventHandlers()
        {
            var elementChangeService = DesignerHost.GetService<IElementChangeService>();
            elementChangeService.ElementAdded += OnElementAdded;
            elementChangeService.ElementRemoved += OnElementRemoved;

            DesignerHost.Activated += OnHostActivated;
            DesignerHost.GetService<ISelectionService>().SelectionChanged += OnSelectionChanged;
            DesignerHost.Deactivated += OnHostDeactivated;
        }

        /// <summary>
        /// Unhooks the element, selection and activation events.
        /// </summary>
        private void DetachEventHandlers()
        {
            var elementChangeService = DesignerHost.GetService<IElementChangeService>();
            elementChangeService.ElementAdded -= OnElementAdded;
            elementChangeService.ElementRemoved -= OnElementRemoved;

            DesignerHost.Activated -= OnHostActivated;
            DesignerHost.GetService<ISelectionService>().SelectionChanged -= OnSelectionChanged;
            DesignerHost.Deactivated -= OnHostDeactivated;
        }

        #endregion

        #region public methods

        /// <summary>  
        /// Creates clones of the elements that represent the screen.  
        /// </summary>  
        /// <returns>  
        /// The clone list.  
        /// </returns>  
        protected virtual IList<FrameworkElement> GetElementClones()
        {
            var retval = new List<FrameworkElement>();

            // create the clones; uses the xaml output since clone elements are better to work with  
            var xaml = ScreenEditor.Xaml;
            Canvas screenClone = ConvertXamlToScreen(xaml);
            if (screenClone != null)
            {
                retval.AddRange(screenClone.Children.OfType<FrameworkElement>());
                screenClone.Children.Clear();
                screenClone.DisposeDisposable();
            }

            return retval;
        }

        /// <summary>   
        /// Returns the list of elements that represents the screen.   
        /// </summary>   
        protected virtual IList<FrameworkElement> Elements
        {
            get { return _controlDesigners.Values.Select(x => x.Element).ToList(); }
        }

        /// <summary>  
        /// Returns the list of elements that are not part of a group.  
        /// </summary>  
        protected virtual IList<FrameworkElement> RootElements
        {
            get { return _controlDesigners.Values.Select(x => x.Element).Where(x => !(x.Parent is IGroup)).ToList(); }
        }

        /// <summary>  
        /// Gets or sets the screen configuration in XAML format.  
        /// </summary>  
        protected virtual string Xaml
        {
            get
            {
                return ScreenEditor.Xaml;
            }

            set
            {
                // Setting the same XAML again does nothing and records no undo.
                if (ScreenEditor.Xaml != value)
                {
                    // The undo unit is created before the content is replaced. It is registered
                    // only when the XAML could be parsed, so invalid XAML leaves neither a changed
                    // screen nor an undo step.
                    var editUnit = new UndoEditXaml(DesignerHost);
                    // in case the xaml is invalid we force no undo registration!
                    if (UpdateXaml(value))
                        editUnit.Register();
                }
            }
        }

        private bool UpdateXaml(string xaml)
        {
            // we must make sure the XAML is valid first!
            var tmp = ConvertXamlToScreen(xaml);
            if (tmp != null)
            {
                ReplaceCurrentScreenContent(tmp);
                return true;
            }
            return false;
        }

        private Canvas ConvertXamlToScreen(string xaml)
        {
            Canvas retVal = null;
            IList<FrameworkElement> currentlyAddedElements = null;
            try
            {
                // deserialize the child elements of the canvas
                IXamlSerializer serializer = new XamlSerializer(DesignerHost);
                currentlyAddedElements = serializer.Deserialize(xaml);
                // The XAML must deserialize to exactly one root element. Zero or several roots
                // give null without a message, as does a root that is not a Canvas.
                if (currentlyAddedElements.Count != 1)
                    return null;
                retVal = currentlyAddedElements[0] as Canvas;
            }
            catch (XamlParseException ex)
            {
                _log.Error("Error occured when analysing XAML", ex);
                MessageBox.Show(TextsIde.ErrorInXAML);
            }
            return retVal;
        }

        /// <summary>  
        /// Sets or loads the screen from the specified screen window.  
        /// </summary>  
        /// <param name="screen">  
        /// The screen to operate on.  
        /// </param>  
        protected virtual void Load(IScreenWindow screen)
        {
            // test if the screen exists to load  
            var screenToLoad = screen as ScreenWindow;
            if (screenToLoad == null)
                return;

            var newContent = screenToLoad.Content as ElementCanvas;

            // set the mode  
            IsLoading = true;

            // for normal screens  
            if (ScreenEditor is ScreenEditorControl)
                ((ScreenEditorControl)ScreenEditor).ScreenWindow = screenToLoad;

            // set the content  
            ReplaceCurrentScreenContent(newContent);
        }

        private void ReplaceCurrentScreenContent(Canvas newContent)
        {
            ElementCanvas newElementCanvas = newContent as ElementCanvas;

            // While IsLoading is true, RegisterAddContentUndoUnit returns early, so replacing the
            // content registers no add undo even though registerUndo is true below.
            if (!IsLoading)
                IsLoading = true;

            // first, clear the element hosts and the designer  
            ClearScreenContent();
            List<FrameworkElement> currentChildren = new List<FrameworkElement>();
            if (newElementCanvas != null)
                currentChildren = newElementCanvas.Children.OfType<FrameworkElement>().ToList();

            // The children are detached from the source canvas first, because a WPF element can
            // have only one parent. Adding them to the editor canvas while still attached would
            // fail.
            foreach (var element in currentChildren)
            {
                newElementCanvas.Children.Remove(element);
            }

            ElementCanvas.UpdateLayout(); // Necessary, to have all hosts completely removed before the new ones are added

            // next add all the new content   
            AddElements(currentChildren, true);
            // The resources are taken over before the source canvas is disposed.
            if (newElementCanvas != null)
            {
                ElementCanvas.Resources = newElementCanvas.Resources;
                newElementCanvas.DisposeDisposable();
            }

            ElementCanvas.UpdateLayoutIfNeeded();

            // Loading ends before ScreenLoaded is raised, so handlers see IsLoading as false.
            IsLoading = false;
            RaiseScreenLoaded();
        }

        private void RaiseScreenLoaded()
        {
            if (_screenLoaded == null)
                return;

            _screenLoaded(this, EventArgs.Empty);
        }

        /// <summary>  
        /// Adds an element to the screen.  
        /// </summary>  
        /// <param name="element">  
        /// The element to add.  
        /// </param>  
        /// <returns>
        /// List of <see cref="FrameworkElement"/> containing the elements that were added.
        /// </returns>
        protected virtual IList<FrameworkElement> AddElement(FrameworkElement element)
        {
            return AddElements(new List<FrameworkElement> { element });
        }


        /// <summary>
        /// Adds a set of elements to the screen.
        /// </summary>
        /// <param name="elements">
        /// The elements to add.
        /// </param>
        /// <returns>
        /// List of <see cref="FrameworkElement"/> containing the elements that were added.
        /// </returns>
        protected virtual IList<FrameworkElement> AddElements(IList<FrameworkElement> elements)
        {
            return AddElements(elements, true);
        }

        private IList<FrameworkElement> AddElements(IList<FrameworkElement> elements, bool registerUndo)
        {
            // first add the elements to the screen editor  
            ScreenEditor.AddElements(elements);

            // nothing to add  
            if (elements.Count == 0)
                return elements;

            // remove the elements whose designer could not be created  
            foreach (var element in elements)
            {
                // An element whose designer is missing or failed creation is selected and removed
                // without undo. It is then left out of the returned list and the undo unit.
                if (_controlDesigners.ContainsKey(element) && _controlDesigners[element].ObjectCreationSucceded)
                    continue;

                _screenDesigner.Select(element, SelectionTypes.Replace);
                RemoveElement(element, false);
            }

            // keep only the elements that were created  
            elements = elements.Where(ObjectCreationSucceded).ToList();

            // finally register the undo- source  
            if (registerUndo)
                RegisterAddContentUndoUnit(elements);

            return elements;
        }

        /// <summary>  
        /// Removes the element from the view.  
        /// </summary>  
        /// <param name="element">  
        /// The element to remove the view from.  
        /// </param>  
        /// <param name="registerUndo">  
        /// Indicates whether the custom undo should be registered.  
        /// </param>  
        protected virtual void RemoveElement(FrameworkElement element, bool registerUndo)
        {
            var elements = new List<FrameworkElement> { element };
            RemoveElements(elements, registerUndo);
        }

        private void RemoveElements(IList<FrameworkElement> elements, bool registerUndo)
        {
            // undo custom removal  
            if (registerUndo)
                RegisterDeleteContentUndoUnit(elements);

            // dispose the elements (controls have to be removed and disposed)
            elements.DisposeDisposable();

            // then remove the elements from the editor  
            ScreenEditor.RemoveElements(elements);
        }

        private void RegisterAddContentUndoUnit(IList<FrameworkElement> affectedElements)
        {
            // don't do an undo when the designer view is loading content  
            if(IsLoading == true) return;

            var unitName = Texts.ScreenEditorDesigner_Add + " " + GetStringRepresentingElements(affectedElements);
            new UndoAdd(unitName, affectedElements, DesignerHost).Register();
        }

        private void RegisterDeleteContentUndoUnit(IList<FrameworkElement> affectedElements)
        {
            var unitName = Texts.ScreenEditorDesigner_Delete + " " + GetStringRepresentingElements(affectedElements);
            new UndoDelete(unitName, affectedElements, DesignerHost).Register();
        }

        private static string GetStringRepresentingElements(IList<FrameworkElement> elements)
        {
            // Return the "Name" of the only element or "Object(s)" for more than one element
            return elements.Count == 1 ? elements[0].Name : "Object(s)";
        }

        #endregion

        #region private ScreenEditor event handler

        /// <summary>  
        /// Handler for ElementRemoved events.  
        /// </summary>  
        /// <param name="sender">  
        /// The originator of the event.  
        /// </param>  
        /// <param name="e">  
        /// The <see cref="ElementEventArgs" /> instance containing the event data.  
        /// </param>  
        private void OnElementRemoved(object sender, ElementEventArgs e)
        {
            var element = (FrameworkElement)e.Element;

            // The designers are finalized and removed first. Then the appearance adapter is
            // dropped and the selection is replaced with the removed element.
            DeinitializeDesignerServices(element, true);
            DisposeElementsToEndAppearanceAdaption(element);

            Designer.Select(element, SelectionTypes.Replace);
        }

        /// <summary>  
        /// Handler for ElementAdded events.  
        /// </summary>  
        /// <param name="sender">  
        /// The originator of the event.  
        /// </param>  
        /// <param name="e">  
        /// The <see cref="ElementEventArgs" /> instance containing the event data.  
        /// </param>  
        private void OnElementAdded(object sender, ElementEventArgs e)
        {
            var element = (FrameworkElement)e.Element;
            // Order matters. FinalizeDesignerCreation reads the designer that
            // InitializeDesignerServices stored, and the dictionary indexer would throw without
            // it. Names are made unique last, after the designers exist.
            InitializeDesignerServices(element);
            ReferenceElementAssemblies(element);
            FinalizeDesignerCreation(element);
            EnsureUniqueName(element);
        }

        /// <summary>  
        ///     Removes the designers of all screen elements and clears the editor and the selection.  
        /// </summary>  
        private void ClearScreenContent()
        {
            foreach (var element in ScreenEditor.AllCanvasChildren)
                DeinitializeDesignerServices(element, false);

            _controlDesigners.Clear();
            ScreenEditor.ClearElements();
            Designer.ClearSelection();
        }

        /// <summary>  
        /// Revokes the designer services for an element and its children.  
        /// </summary>  
        /// <param name="element">  
        /// The element to remove.  
        /// </param>  
        /// <param name="finalizeDelete">  
        /// True to finalize the deletion of the designer, false to only clear it.  
        /// </param>  
        private void DeinitializeDesignerServices(FrameworkElement element, bool finalizeDelete)
        {
            // handle the subtree first
            var group = element as Group;
            if (group != null)
            {
                // Group items are deinitialized before the group itself.
                foreach (FrameworkElement item in group.Items)
                    DeinitializeDesignerServices(item, finalizeDelete);
            }

            // native controls have a reference in the component container needed for the propertysheet.
            var hostControl = element as PeldevioWindowsFormsHost;
            // A hosted control must also leave the component container, which keeps it for the
            // property sheet.
            if (hostControl != null)
                DesignerHost.GetService<IComponentContainerService>().RemoveComponent(hostControl.Control);

            // Remove the adapter, because it holds a reference to the element.
            var serv = DesignerHost.GetService<IElementAdapterService>();
            serv?.RemoveAdapter(element);

            // For an element without a designer only the services above are released.
            if (!_controlDesigners.ContainsKey(element))
                return;

            var designer = _controlDesigners[element];
            // Finalizing is used for a real delete. Clear is used when the whole screen is reset,
            // as in ClearScreenContent.
            if (finalizeDelete)
                designer.FinalizeDelete();
            else
                designer.Clear();

            // The designer leaves the dictionary before it is disposed, so lookups never return a
            // disposed designer.
            _controlDesigners.Remove(element);
            ((IDisposable)designer).Dispose();
        }

        /// <summary>  
        /// Initializes the designer services for an element.  
        /// </summary>  
        /// <param name="element">  
        /// The element for which the services are initialized.  
        /// </param>  
        private void InitializeDesignerServices(FrameworkElement element)
        {
            // initialize the designer states  
            IDictionary<string, object> initValues = new Dictionary<string, object>();

            // Take the initialization values from the ControlTool if it creates the element
            var activeTool = ToolController.ActiveTool;
            // The ControlTool's initialization values are passed to every element in the subtree,
            // including group items.
            if (activeTool is ControlTool)
                initValues = ((ControlTool)activeTool).ControlInitializationValues;

            var designer = new ControlDesigner(element, initValues, DesignerHost);
            // Dictionary.Add throws if the element already has a designer.
            _controlDesigners.Add(element, designer);

            // handle the subtree                                                                      
            if (element is IGroup)
                foreach (FrameworkElement item in ((IGroup)element).Items)
                    InitializeDesignerServices(item);
        }

        /// <summary>
        /// Finalizes the creation of the designers of an element and its children.
        /// </summary>
        /// <param name="element">The element.</param>
        private void FinalizeDesignerCreation(FrameworkElement element)
        {
            // The indexer throws for an element without a designer; the null check only covers a
            // stored null.
            var designer = _controlDesigners[element];
            if (designer == null)
                return;

            designer.FinalizeCreate();

            if (element is IGroup)
                foreach (var item in ((IGroup)element).Items.OfType<FrameworkElement>())
                    FinalizeDesignerCreation(item);
        }

        /// <summary>  
        /// Updates the selected instances.  
        /// </summary>  
        /// <param name="sender">  
        /// The originator of the event.  
        /// </param>  
        /// <param name="e">  
        /// The <see cref="EventArgs" /> instance containing the event data.  
        /// </param>  
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // ignore the event when the control is hidden and the host is not activated  
            if (IsVisible == false && _isActivated == false)
                return;

            // ignore on load if not loaded!  
            if (IsLoaded == false)
                return;

            // update multi selection  
            var selected = Designer.SelectionService.GetSelectedComponents().OfType<object>().ToList();
            ToggleMiniToolbar(selected);
            DeSelectAllNonSelectedElements(selected);
            UpdateSelectedState(selected);
        }

        #endregion

        #region private IDesignerHost event handler, hide/show visual

        /// <summary>  
        /// Refreshes the selection state when the control is loaded.  
        /// </summary>  
        /// <param name="sender">  
        /// The event sender.  
        /// </param>  
        /// <param name="e">  
        /// The routed event args  
        /// </param>  
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnSelectionChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Reset the activation flag.
        /// </summary>
        /// <param name="sender">Referene on the sender.</param>
        /// <param name="e">Arguments for the sender.</param>
        private void OnHostDeactivated(object sender, EventArgs e)
        {
            _isActivated = false;
        }

        /// <summary>  
        /// Sets the activation flag and refreshes the selection state.  
        /// </summary>  
        /// <param name="sender">  
        /// The event sender.  
        /// </param>  
        /// <param name="e">  
        /// The event args  
        /// </param>  
        private void OnHostActivated(object sender, EventArgs e)
        {
            _isActivated = true;
            OnSelectionChanged(null, EventArgs.Empty);
        }

        #endregion
        
        #region private methods

        /// <summary>   
        /// Gets a value indicating whether ObjectCreation is succeded.   
        /// </summary>   
        private bool ObjectCreationSucceded(FrameworkElement key)
        {
            if (_controlDesigners.ContainsKey(key))
                return _controlDesigners[key].ObjectCreationSucceded;

            return false;
        }

        /// <summary>
        /// References the assembly of the element and, for native controls, the assembly of the hosted control.
        /// </summary>
        /// <param name="element">The element.</param>
        private void ReferenceElementAssemblies(FrameworkElement element)
        {
            var assembly = element.GetType().Assembly;
            var hostControl = element as PeldevioWindowsFormsHost;
            ReferenceAssembly(assembly);

            // Only hosted native controls add a second assembly reference.
            if (hostControl == null || hostControl.Control == null)
                return;

            assembly = Assembly.GetAssembly(hostControl.Control.GetType());
            ReferenceAssembly(assembly);
        }

        /// <summary>
        /// Adds a reference to the assembly at the type resolution service.
        /// </summary>
        /// <param name="assembly">The assembly to reference.</param>
        private void ReferenceAssembly(Assembly assembly)
        {
            if (assembly == null)
                return;

            // Without a type resolution service the assembly is not referenced.
            var typeService = DesignerHost.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
            if (typeService == null)
                return;

            typeService.ReferenceAssembly(assembly.GetName());
        }

        /// <summary>
        /// Removes the appearance adapter of the element.
        /// </summary>
        /// <param name="element">Element whose appearance adapter is removed.</param>
        private void DisposeElementsToEndAppearanceAdaption(FrameworkElement element)
        {
            DesignerHost.GetService<IAppearanceAdapterService>().RemoveAppearanceAdapter(element);
        }

        /// <summary>
        /// Shows the mini toolbar if the first selected instance has a designer.
        /// </summary>
        /// <param name="obj">List of selected instances.</param>
        private void ToggleMiniToolbar(IList<object> obj)
        {
            var service = DesignerHost.GetService<IMiniToolbarService>();
            if (service == null)
                return;

            // hide during change. It's causing issues and does't look nice.
            service.Hide();

            if (obj.Count == 0)
                return;

            // Selecting the screen itself shows no mini toolbar.
            if (obj[0] is IScreen)
                return;

            var firstSelectedElement = obj[0] as FrameworkElement;
            if (firstSelectedElement == null)
                return;

            if (_controlDesigners.ContainsKey(firstSelectedElement))
                service.Show();
        }
        
        /// <summary>  
        /// Getter for the _designer currently select.   
        /// </summary>  
        protected virtual IControlDesigner PrimarySelectedControlDesigner
        {
            get
            {
                // get the element  
                var element = Designer.PrimarySelectedElement;

                // prevent nullref  
                if (element == null)
                    return null;

                // return the _designer  
                IControlDesigner retval;
                return _controlDesigners.TryGetValue(element, out retval) ? retval : null;
            }
        }

        /// <summary>
        /// Enable the info buttons for all control visible.
        /// </summary>
        protected virtual void ShowInfo()
        {
            foreach (var designer in ControlDesigners)
                designer.ShowInfo();
        }

        /// <summary>  
        /// Gets a value indicating whether is the info is visibel or not.   
        /// </summary>  
        protected virtual bool IsInfoVisible
        {
            get { return ControlDesigners.Any(x => x.IsInfoVisible); }
        }

        /// <summary>
        /// Apply resize adorners on screen elements.
        /// </summary>
        /// <param name="affectedElements">List of screen elements.</param>
        protected virtual void ApplyAdorners(IList<FrameworkElement> affectedElements)
        {
            foreach (var element in affectedElements)
            {
                var designView = element as ILabelItem;
                if (designView == null)
                    continue;

                if (_controlDesigners.ContainsKey(element))
                {
                    var designer = _controlDesigners[element];
                    // The resize adorner is shown only for label items whose AutoSize is off;
                    // other elements are skipped.
                    var autoSize = designView.AutoSize == false;
                    designer.ToggleResizeAdorner(autoSize);
                }
            }
        }

        /// <summary>
        /// Apply the resize adorners on all instances selected.
        /// </summary>
        private void ApplyAdornersOnSelectedElements()
        {
            ApplyAdorners(_screenDesigner.SelectedElements);
        }

        /// <summary>  
        /// Updates the adorners of the selected instances and deselects the others.  
        /// </summary>  
        /// <param name="element">  
        /// The selected elements.  
        /// </param>  
        private void UpdateSelectedState(IList<object> element)
        {
            // only one element is selected  
            var onlyOne = element.Count == 1;

            foreach (var designer in ControlDesigners)
            {
                if (element.Contains(designer.Element))
                {
                    designer.ToggleRotationAdorner(onlyOne);
                    // Every selected element gets the rotation adorner only when exactly one is
                    // selected. Only the first selected element gets the resize adorner.
                    designer.ToggleResizeAdorner(element[0] == designer.Element);
                }
                else
                {
                    // deselect  
                    designer.DeSelect();
                }
            }
        }

        /// <summary>  
        /// Gets a value indicating whether inplace editing is enabled.   
        /// </summary>  
        private bool IsInplaceEditingEnabled
        {
            get
            {
                var options = CommandFacade.Instance.ScreenEditorOptions;
                // Inplace editing counts as enabled when no editor options are available.
                return options != null ? options.EnableInplaceEditing : true;
            }
        }

        /// <summary>
        /// Gives the element and its group items a new unique name when the name is empty or already used.
        /// </summary>
        /// <param name="element">The element to check.</param>
        private void EnsureUniqueName(FrameworkElement element)
        {
            if (HasSameNameAsElement(element))
            {
                // The name is cleared so that ResetNameUsingTypeReference, which skips named
                // elements, assigns a new one.
                element.Name = string.Empty;
                ResetNameUsingTypeReference(element);
            }

            var group = element as IGroup;
            if (group == null)
                return;

            foreach (var item in group.Items.OfType<FrameworkElement>())
                EnsureUniqueName(item);
        }

        private bool HasSameNameAsElement(FrameworkElement element)
        {
            // An empty name counts as a clash, so unnamed elements always get a generated name.
            if (string.IsNullOrEmpty(element.Name)) return true;
            var namedElements = _screenDesigner.FindElementsByName(element.Name).ToList();
            // Only other elements with the same name count; the element finding itself is not a
            // clash.
            return namedElements.Any() && namedElements.Any(x => !ReferenceEquals(x, element));
        }

        private void ResetNameUsingTypeReference(FrameworkElement element)
        {
            if (!string.IsNullOrEmpty(element.Name))
                return;

            // strip the generated namespace and keep the first part of the display name
            var displayName = GetDisplayName(element);
            const string PELDEVIO_GENERATED_CONTROLS = "Peldevio.Generated.Controls";
            // Example: "Peldevio.Generated.Controls.Button" becomes ".Button", then "Button" after the
            // split. A display name like "Meter.Round" keeps only "Meter".
            if (displayName.Contains(PELDEVIO_GENERATED_CONTROLS))
                displayName = displayName.Replace(PELDEVIO_GENERATED_CONTROLS, string.Empty);
            var splittedNameParts = displayName.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (splittedNameParts.Any())
                displayName = splittedNameParts[0];

            var projectNameCreationService = (IProjectNameCreationServiceIde)_screenDesigner.DesignerHost.GetService(typeof(IProjectNameCreationServiceIde));
            var rootItem = (ISubItems)_screenDesigner.DesignerHost.RootComponent;
            // The generated name is unique across the project root, not just this screen.
            var newName = projectNameCreationService.CreateUniqueName(displayName, rootItem);
            element.Name = newName;
        }

        private string GetDisplayName(FrameworkElement element)
        {
            var nativeControl = element as PeldevioWindowsFormsHost;
            // A hosted control is named after the hosted control's type, not the host.
            if (nativeControl != null)
                return nativeControl.Control.GetType().Name;

            var type = element.GetType();
            var typeListService = DesignerHost.GetService(typeof(ITypeListService)) as ITypeListService;
            if (typeListService == null)
                return type.Name;

            var controlInfo = typeListService.GetControlInfo(type);
            if (controlInfo == null)
                return type.Name;

            // Falls back to the type name when there is no type list service, no control info or
            // no display name.
            if (string.IsNullOrEmpty(controlInfo.Metadata.DisplayName))
                return type.Name;

            return controlInfo.Metadata.DisplayName;
        }
        
        /// <summary>  
        /// Gets the context menu for the screen.   
        /// </summary>  
        private ScreenContextMenu ScreenContextMenu
        {
            get
            {
                if (_screenContextMenu == null)
                    _screenContextMenu = new ScreenContextMenu(ScreenEditorCommands);
                return _screenContextMenu;
            }
        }

        /// <summary>
        /// Getter for the object context menu.
        /// </summary>
        protected virtual ContextMenu ObjectContextMenu
        {
            get
            {
                if (_objectContextMenu == null)
                    _objectContextMenu = new ObjectContextMenu(ScreenEditorCommands);
                return _objectContextMenu;
            }
        }

        /// <summary>
        /// Returns the screen comands.
        /// </summary>
        /// <value>Command object to use as context for toolbar buttons.</value>
        private IScreenEditorCommands ScreenEditorCommands
        {
            get { return DesignerHost.GetService<IScreenEditorCommands>(); }
        }

        /// <summary>
        /// Get the current tool controller.
        /// </summary>
        /// <remarks>Throws an exception when the designer is not initialized</remarks>
        /// <value>The tool controller</value>
        private IScreenToolController ToolController
        {
            get { return DesignerHost.GetService<IScreenToolController>(); }
        }
        
        /// <summary>
        /// Property to get an instance of the copy persister.
        /// </summary>
        private PropertiesCopyPersister Persister
        {
            get
            {
                if (ReferenceEquals(_copyPersister, null))
                    _copyPersister = new PropertiesCopyPersister();

                return _copyPersister;
            }
        }

        /// <summary>
        /// Method to paste the properties to all selected instances.
        /// </summary>
        /// <param name="dataObject">Reference on the data object with all properties.</param>
        /// <returns>True on success else false.</returns>
        protected virtual bool PasteProperties(IDataObject dataObject)
        {
            // Only data in the properties clipboard format is pasted; anything else returns false.
            var data = dataObject.GetData(PropertiesDataObject.ClipboardFormat) as PropertiesDataObject;

            // did not contain a valid element  
            if (data == null) return false;

            // execute the copy actions on the selected instances.
            var parentUndoUnit = UndoInterface.OpenParentUndo(Texts.CopyPropertiesUndoText);
            try
            {
                foreach (var control in Designer.SelectedElements)
                {
                    Persister.Paste(control, data);
                }
            }
            finally
            {
                // close the undo unit  
                UndoInterface.CloseParentUndo(parentUndoUnit);
            }

            return true;
        }

        /// <summary>
        /// Adds or aligns content based on the SetElementPosition.
        /// </summary>
        /// <param name="dataObject">The data object to copy the XAML from.</param>
        /// <param name="rePosition">Flag that indicates if the content should be positions on the canvas.</param>
        /// <param name="startPosition">Position the content is aligned with.</param>
        /// <param name="ignoreSizeCheck">Flag that indicates if the content is analyzed for a minimum size (required for controls).</param>
        /// <param name="undoText">The undo text.</param>
        protected virtual void AddContent(IDataObject dataObject, SetElementPositionEnum rePosition, Point startPosition, bool ignoreSizeCheck, string undoText)
        {
            var oldTool = ToolController.ActiveTool;

            // A line or polyline tool with non-screen data switches to the select tool and adds
            // nothing. No undo unit is opened in that case.
            if (TryToCreateToolForData(oldTool, dataObject))
                return;

            // create the undo unit, the undo unit calls the designer to paste the 
            // elements from the clip board  
            var parentUndoUnit = UndoInterface.OpenParentUndo(undoText);

            try
            {
                // set the current tool to the control tool  
                var controlTool = oldTool as ScreenTool;

                // A new ControlTool is created unless the active tool is already a ControlTool and
                // the data is not screen content. In that case the existing tool creates the
                // elements.
                if (IsScreenContent(dataObject) || !(oldTool is ControlTool))
                {
                    ControlTool controller;
                    // Only the None mode passes the start position to the tool. The other modes
                    // position the elements afterwards in HandleImplicitDrop.
                    if (rePosition == SetElementPositionEnum.None)
                        controller = new ControlTool(DesignerHost, dataObject, startPosition);
                    else
                        controller = new ControlTool(DesignerHost, dataObject);
                    ToolController.ActivateTool(controller);
                    controlTool = controller;
                }


                var isScreenDataObject = dataObject.GetFormats().Contains(ScreenDataObject.ClipboardFormat);

                controlTool.BeginCreateElements(controlTool, ignoreSizeCheck, isScreenDataObject);
                if (controlTool.Elements.Count > 0 && rePosition != default(SetElementPositionEnum))
                {
                    if (rePosition == SetElementPositionEnum.PasteWithOffset)
                    {
                        var screenDataObject = dataObject.GetData(ScreenDataObject.ClipboardFormat) as IScreenDataObject;
                        AdjustMechanismForUnchangedScreenSize(screenDataObject);
                    }

                    HandleImplicitDrop(controlTool.Elements, rePosition, startPosition);
                }

                // Action references to the pasted elements are renamed from the originating screen
                // to this one.
                TransferActions(dataObject, controlTool.Elements);

                // end the creation  
                controlTool.EndElementsCreation(controlTool);
            }
            catch (Exception ex)
            {
                string message = string.Format("Could not add '{0}' to screen", undoText);
                _log.Warn(message, ex);
            }
            finally
            {
                // The select tool is restored after the paste. The previous tool instance is
                // reused only when it was a select tool.
                if (ToolController.ActiveTool is SelectTool == false)
                {
                    if (oldTool is SelectTool)
                        ToolController.ActivateTool(oldTool, false);
                    else ToolController.ActivateTool(typeof(SelectTool), false);
                }

                // close the parent undo  
                parentUndoUnit.Close();
            }
        }

        private void AdjustMechanismForUnchangedScreenSize(IScreenDataObject screenDataObject)
        {
            if (screenDataObject == null)
                return;

            // Pasting back into the screen the content was copied from adds 10 to both offsets.
            // The offset is only reset in GetScreenDataObject, so it builds up: three pastes of
            // one copy land 10, 20 and 30 units away from the source.
            if (DesignerHost.RootComponent.Site.Name == screenDataObject.OriginatingScreenName)
                _contextMenuPoint.Offset(10, 10);
        }

        private void HandleImplicitDrop(IEnumerable<FrameworkElement> elements, SetElementPositionEnum rePosition, Point startPosition)
        {
            var boundingBox = GetElementsBoundingBox(elements);                        
            // Counted before the loop. The Move branch below clears it after the first element.
            var isSingle = elements.Count() == 1; // used to distinguish if a single element is moved or a virtual group instance is build and moved

            foreach (var element in elements)
            {
                var adapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
                var targetPosition = new Point();

                if (rePosition == SetElementPositionEnum.None)
                {
                    var gap = boundingBox.Left - adapter.Left;
                    var gap2 = boundingBox.Top - adapter.Top;
                    targetPosition = new Point(startPosition.X + gap, startPosition.Y + gap2);
                }
                else if (rePosition == SetElementPositionEnum.UseDeltaOffset)
                {
                    targetPosition = new Point(adapter.Left - startPosition.X, adapter.Top - startPosition.Y);
                }

                if (rePosition == SetElementPositionEnum.PasteWithOffset)
                {
                    // A Move shifts each element by the paste offset and then pulls it back onto
                    // the canvas if too little of it is visible.
                    adapter.MoveBy(_contextMenuPoint.X, _contextMenuPoint.Y, isSingle);
                    FixupLayout(adapter);
                    // Only the first element is moved with the single-element flag; the rest move
                    // with it cleared. This also skips TargetAdjustOffsetPosition for them.
                    isSingle = false;
                }
                else if (rePosition == SetElementPositionEnum.None || rePosition == SetElementPositionEnum.UseDeltaOffset)
                {
                    adapter.Move(targetPosition.X, targetPosition.Y, isSingle);
                }

                if (isSingle)
                    adapter.TargetAdjustOffsetPosition();
            }
        }

        private void TransferActions(IDataObject dataObject, IList<FrameworkElement> elements)
        {
            var data = dataObject.GetData(ScreenDataObject.ClipboardFormat) as IScreenDataObject;
            if (data == null)
                return;

            // The action service is taken from the global container, not from the designer host.
            var actionService = ServiceContainerCF.GetService<IActionService>();

            var originatingScreenName = data.OriginatingScreenName;
            var targetScreenName = Designer.ScreenWindow.Name;

            foreach (var element in elements)
            {
                actionService.UpdateObjectNameInActions(element, originatingScreenName, targetScreenName, false);
            }
        }

        private static Rect GetElementsBoundingBox(IEnumerable<FrameworkElement> elements)
        {
            var retval = Rect.Empty;
            foreach (var bounds in ComputeBoundingBoxes(elements))
            {
                // The first box seeds the union; with no elements the result stays Rect.Empty.
                if (retval == Rect.Empty)
                    retval = bounds;
                else retval.Union(bounds);
            }

            return retval;
        }

        /// <summary>
        /// Gets the bounding rectangles of the managed screen elements.
        /// </summary>
        protected virtual IList<Rect> GetBoundingBoxes()
        {
            return ComputeBoundingBoxes(Elements);
        }

        private static IList<Rect> ComputeBoundingBoxes(IEnumerable<FrameworkElement> activeElements)
        {
            var retval = new List<Rect>();
            foreach (var element in activeElements)
            {
                // Group children are skipped; the group's own bounding box covers them.
                if (element.Parent is IGroup)
                    continue;

                var adapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
                // The layout is brought up to date first, so the bounding box reflects pending
                // changes.
                adapter.UpdateLayoutIfNeeded();
                
                retval.Add(adapter.BoundingBox);
            }

            return retval;
        }

        /// <summary>
        /// Perform position fixup.
        /// </summary>
        /// <param name="item">Element to fixup.</param>
        private void FixupLayout(ILayoutObjectAdapter item)
        {
            // The visible region starts at (2, 2) and has the canvas size. An element that misses
            // it, or overlaps it by less than 20 percent of its width or height, is moved to (2,
            // 2). Example: width 100 with 15 overlapping gives 0.15, so it is moved.
            var canvasRegion = new Rect(2, 2, ScreenEditor.EditorCanvas.Width, ScreenEditor.EditorCanvas.Height);
            var overlap = Rect.Intersect(item.BoundingBox, canvasRegion);
            if (overlap.IsEmpty)
            {
                item.Move(2, 2);
                return;
            }

            if (overlap.Width / item.BoundingBox.Width < 0.2)
            {
                item.Move(2, 2);
                return;
            }

            if (overlap.Height / item.BoundingBox.Height < 0.2)
            {
                item.Move(2, 2);
            }
        }

        /// <summary>
        /// Method to determine if a screen object can be pasted into the screen.
        /// </summary>
        /// <param name="dataObject">Data object to be pasted.</param>
        /// <returns>True if the data object contains screen content.</returns>
        private bool IsScreenContent(System.Windows.IDataObject dataObject)
        {
            // True when either the clone-info format or a ScreenDataObject is present.
            return !(!dataObject.GetDataPresent(ScreenDataObject.ClipboardFormatCloneInfo) &&
                !dataObject.GetDataPresent(typeof(ScreenDataObject)));
        }

        private bool TryToCreateToolForData(IScreenTool oldTool, IDataObject dataObject)
        {
            var isScreenContent = IsScreenContent(dataObject);
            if (!isScreenContent && (oldTool is PolylineTool || oldTool is LineTool))
            {
                SetDefaultTool(typeof(SelectTool));
                return true;
            }

            return false;
        }

        private void SetDefaultTool(Type tool)
        {
            var globalCommandService = ServiceContainerCF.GetServiceSafe<IGlobalCommandService>();
            globalCommandService?.ActivateTool(tool);
        }

        /// <summary>
        /// This will create a custom DataObject containng everything necessary to transport screen elements between screens.
        /// </summary>
        /// <returns>The data object or null if nothing suitable is selected.</returns>
        protected virtual IScreenDataObject GetScreenDataObject()
        {
            // Every copy resets the paste offset that AdjustMechanismForUnchangedScreenSize
            // accumulates.
            _contextMenuPoint = new Point();

            // Nothing is copied when the selection is empty or the screen itself is primary.
            if (Designer.SelectedElements.Count == 0 || Designer.PrimarySelectedElement is IScreen)
                return null;

            string originatingScreenName = Designer.PrimarySelectedElement.Name;

            return new ScreenDataObject(
                BuildXamlFromSelectedElements(),
                null,
                originatingScreenName,
                DesignerHost.RootComponent.Site.Name,
                BuildAdditionalFileInfoListFromSelectedElements(Designer.SelectedElements));
        }

        private string BuildXamlFromSelectedElements()
        {
            IXamlSerializer serializer = new XamlSerializer(DesignerHost);
            return serializer.Serialize(Designer.SelectedElements);
        }

        private AdditionalFileInfoList BuildAdditionalFileInfoListFromSelectedElements(IEnumerable<FrameworkElement> selectedElements)
        {
            var additionalFileInfoList = new AdditionalFileInfoList();
            foreach (var selectedElement in selectedElements)
            {
                // Elements without a designer contribute no additional file info.
                if (_controlDesigners.ContainsKey(selectedElement))
                {
                    var controlDesigner = _controlDesigners[selectedElement];
                    if (controlDesigner != null)
                    {
                        additionalFileInfoList.AddRange(controlDesigner.GetAdditionalFileInfo(selectedElement));
                    }
                }
            }
            return additionalFileInfoList;
        }

        private static void AddRibbonContextProviders()
        {
            var ribbonContextProvider = ServiceContainerCF.GetServiceSafe<IRibbonContextProviderService>();
            if (ribbonContextProvider != null)
                ribbonContextProvider.AddProvider(new RibbonLinePositionContextProvider());
        }

        #region IsDisposed implementation

        /// <summary>
        /// 	Gets or sets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed { get; private set; }

        #endregion

        #endregion

        #region dispose

        /// <summary>
        /// Dispose resources.
        /// </summary>
        /// <param name="disposing">True if and only if Dispose is called by applicatioen, not by finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose runs only once; later calls return at once.
            if (IsDisposed)
                return;

            if (disposing)
            {
                Loaded -= OnLoaded;
                DetachEventHandlers();
                // Bindings are cleared before designers and elements are disposed, so no binding
                // updates reach disposed objects.
                _controlDesigners.Keys.Each(BindingOperations.ClearAllBindings);

                // Designers are disposed before the elements they wrap.
                _controlDesigners.Values.DisposeDisposable();
                _controlDesigners.Keys.DisposeDisposable();
                _controlDesigners.Clear();
                
                if (_objectContextMenu != null)
                    _objectContextMenu.CommandBindings.Clear();
            }

            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IDesignerView implementation

        /// <summary>
        /// Defines the designer view the control shows.
        /// </summary>
        /// <value>The designer view.</value>
        IDesignerBase IDesignerView.Designer
        {
            get { return Designer; }
            set { Designer = (IScreenRootDesigner)value; }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        ///     Handles Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region ScreenDesigner implementation

        /// <summary>
        /// Flag indicating the loading state.
        /// </summary>
        bool IScreenDesignerView.IsLoading { get { return IsLoading; } }

        /// <summary>
        /// Fired after a screen has completely been loaded.
        /// Remark: It's fired also if the screen content is replaced from a different insatance.
        /// </summary>
        event EventHandler IScreenDesignerView.ScreenLoaded
        {
            add { ScreenLoaded += value; }
            remove { ScreenLoaded -= value; }
        }

        /// <summary>
        /// Creates clones of the elements that represent the screen.
        /// </summary>
        /// <returns>The clone list.</returns>
        IList<FrameworkElement> IScreenDesignerView.GetElementClones()
        {
            return GetElementClones();
        }

        /// <summary>
        /// Gets the list of elements that represents the screen.
        /// </summary>
        IList<FrameworkElement> IScreenDesignerView.Elements { get { return Elements; } }

        /// <summary>
        /// Gets the list of elements that represents the root elements (not child elements) of the screen.
        /// </summary>
        IList<FrameworkElement> IScreenDesignerView.RootElements { get { return RootElements; } }

        /// <summary>
        /// Adds an element to the screen.
        /// </summary>
        /// <param name="element">The element to add.</param>
        void IScreenDesignerView.AddElement(FrameworkElement element)
        {
            AddElement(element);
        }

        /// <summary>
        /// Adds a set of elements to the screen.
        /// </summary>
        /// <param name="elements">The elements to add.</param>
        IList<FrameworkElement> IScreenDesignerView.AddElements(IList<FrameworkElement> elements)
        {
            return AddElements(elements);
        }

        /// <summary>
        /// Removes the element from the view.
        /// </summary>
        /// <param name="element">The element to remove the view from.</param>
        void IScreenDesignerView.RemoveElement(FrameworkElement element)
        {
            RemoveElement(element, true);
        }

        /// <summary>
        /// Remove a multiple elements from the screen.
        /// </summary>
        /// <param name="element">Elements to delete.</param>
        void IScreenDesignerView.RemoveElements(IList<FrameworkElement> element)
        {
            RemoveElements(element, true);
        }

        /// <summary>
        /// Gets the ScreenEditor that this Designer implementation holds.
        /// </summary>
        IScreenEditor IScreenDesignerView.ScreenEditor { get { return ScreenEditor; } }

        /// <summary>
        /// Returns the _object context menu.
        /// </summary>
        ContextMenu IScreenDesignerView.ObjectContextMenu { get { return ObjectContextMenu; } }

        /// <summary>
        /// Sets or loads the screen from the specified screen window (IScreenWindow)
        /// </summary>
        /// <param name="screen">The screen.</param>
        void IScreenDesignerView.Load(IScreenWindow screen)
        {
            Load(screen);
        }

        /// <summary>
        /// Gets or sets the screen configuration in XAML format.
        /// </summary>
        string IScreenDesignerView.Xaml
        {
            get { return Xaml; }
            set { Xaml = value; }
        }

        /// <summary>
        /// Method to paste the properties to all selected instances.
        /// </summary>
        /// <param name="dataObject">Reference on the data object with all properties.</param>
        /// <returns>True on success else false.</returns>
        bool IScreenDesignerView.PasteProperties(IDataObject dataObject)
        {
            return PasteProperties(dataObject);
        }

        /// <summary>
        /// Adds or aligns content based on the SetElementPosition.
        /// </summary>
        /// <param name="dataObject">The data object to copy the XAML from.</param>
        /// <param name="rePosition">Flag that indicates if the content should be positions on the canvas.</param>
        /// <param name="startPosition">Position the content is aligned with.</param>
        /// <param name="ignoreSizeCheck">Flag that indicates if the content is analyzed for a minimum size (required for controls).</param>
        /// <param name="undoText">The undo text.</param>
        void IScreenDesignerView.AddContent(IDataObject dataObject, SetElementPositionEnum rePosition, Point startPosition, bool ignoreSizeCheck, string undoText)
        {
            AddContent(dataObject, rePosition, startPosition, ignoreSizeCheck, undoText);
        }

        IScreenDataObject IScreenDesignerView.GetScreenDataObject()
        {
            return GetScreenDataObject();
        }

        /// <summary>
        /// Getter for the _designer currently select.
        /// </summary>
        IControlDesigner IScreenDesignerView.PrimarySelectedControlDesigner { get { return PrimarySelectedControlDesigner; } }

        /// <summary>
        /// Gets the bounding rectangles of the managed screen elements.
        /// </summary>
        IList<Rect> IScreenDesignerView.GetBoundingBoxes()
        {
            return GetBoundingBoxes();
        }
        
        /// <summary>
        /// Enable the info buttons for all control visible.
        /// </summary>
        void IScreenDesignerView.ShowInfo()
        {
            ShowInfo();
        }

        /// <summary>
        /// Gets a value indicating whether is the info is visibel or not.
        /// </summary>
        bool IScreenDesignerView.IsInfoVisible { get { return IsInfoVisible; } }

        /// <summary>
        /// Apply the resize adorners on the given instances.
        /// </summary>
        /// <param name="affectedElements">List of instances.</param>
        void IScreenDesignerView.ApplyAdorners(IList<FrameworkElement> affectedElements)
        {
            ApplyAdorners(affectedElements);
        }

        /// <summary>
        /// Apply the resize adorners on all instances selected.
        /// </summary>
        void IScreenDesignerView.ApplyAdornersOnSelectedElements()
        {
            ApplyAdornersOnSelectedElements();
        }

        /// <summary>
        /// Method to get a reference on the designer.
        /// </summary>
        /// <returns>Reference on the designer.</returns>
        IScreenRootDesigner IScreenDesignerView.RootDesigner { get { return Designer; } }

        #endregion
    }
}
