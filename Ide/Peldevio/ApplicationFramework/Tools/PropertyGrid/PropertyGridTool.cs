using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls.WpfPropertyGrid;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.PropertyGrid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindow = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindow;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.Localization;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.PropertyGrid
{
    /// <summary>
	/// Tool displaying properties of selected objects.
	/// </summary>
    [Export(typeof(ITool))]
    [DependentUponAttribute(typeof(ProjectManager.ProjectManager), typeof(EventBrokerTool), typeof(LocalizationTool))]
    public class PropertyGridTool : ToolBaseIde, IPropertyGridService
    {
        /// <summary>
        /// The lazy load property grid
        /// </summary>
        private Lazy<PropertyGridControl> propertyGrid;

        /// <summary>
        /// The selection service
        /// </summary>
        private ISelectionService selectionService;
        
        /// <summary>
        /// The property service
        /// </summary>
        private IObjectPropertyService propertyService;

        /// <summary>
        /// Window containing the property grid
        /// </summary>
        private IWindow propertyGridWindow;
        
        /// <summary>
        /// True to check once again, false otherwise
        /// </summary>
        private bool checkOnceAgain;

        /// <summary>
        /// Constructor PropertyGridTool.
        /// </summary>
        public PropertyGridTool()
        {
        }

        /// <summary>
        /// Initializes the tool.
        /// </summary>
        protected override void Init()
        {
            Name = "PropertyGridTool";
            // May be null, in which case no selection handler is attached and the grid is never
            // filled from selection changes.
            selectionService = GetServiceSafe<ISelectionService>();
            base.Init();

            //Lazy-create the property grid
            propertyGrid = new Lazy<PropertyGridControl>(() =>
            {
                var control = new PropertyGridControl
                {
                    FavoritePropertiesStore = new FavoritePropertiesStore(),
                    CopyPropertiesService = new CopyPropertiesService()
                };

                // Set on creation because selection changes are ignored until the control exists,
                // so the first time it is shown it loads the current selection.
                checkOnceAgain = true;
                control.IsVisibleChanged += OnPropertyGridVisibleChanged;
                return control;
            });

            //create a tool window
            propertyGridWindow = GetService<IWindowServiceIde>().CreateToolWindow(() => propertyGrid.Value, Name, TextsIde.PropertyGridTool_PropertyGrid, "Properties", true);

            //update the property grid when the selection changes
            if (selectionService != null)
            {
                selectionService.SelectionChanged += SelectionChangedHandler;
            }
        }

        /// <summary>
        /// Register services.
        /// </summary>
        protected override void RegisterServices()
        {
            //register services which can be retrieved by other tools
            RegisterService(typeof(IPropertyGridService));

            //Register object property service
            propertyService = new ObjectPropertyService();
            RegisterService<IObjectPropertyService>(propertyService);

            base.RegisterServices();
        }

        /// <summary>
        /// Start the tool.
        /// </summary>
        protected override void Run()
        {
            //Make sure the action properties are initialized
            var actionsProperty = ActionProperties.ActionsProperty;
            base.Run();
        }

        /// <summary>
        /// Stop the tool.
        /// </summary>
        protected override void Stop()
        {
            if (selectionService != null)
            {
                // Detach before dropping the reference, since the handler reads selectionService.
                selectionService.SelectionChanged -= SelectionChangedHandler;
                selectionService = null;
            }

            if (propertyService is IDisposable disposable)
            {
                disposable.Dispose();
            }

            var propGrid = propertyGrid.Value;
            propGrid?.Dispose();
            
            base.Stop();
        }

        /// <summary>
        /// Handles the change of visibility of the property grid
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Empty event args</param> 
        private void OnPropertyGridVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refresh only when the grid becomes visible and a selection change was held back
            // while it was hidden or not yet created.
            if ((bool) e.NewValue  && checkOnceAgain)
            {
                    RefreshSelectedObject();
            }
        }

        /// <summary>
        /// Handles the switching between objects
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Empty event args</param>  
        private void SelectionChangedHandler(object sender, EventArgs e)
        {
            // Before the control is created, changes are skipped; the lazy factory sets
            // checkOnceAgain so the first show catches up.
            if (!propertyGrid.IsValueCreated)
            {
                return;
            }

            // An empty selection clears the grid right away, whether or not the window is visible.
            if (selectionService.SelectionCount == 0)
            {
                propertyGrid.Value.SelectedObject = null;
            }
            else if (propertyGridWindow.Visible)
            {
                RefreshSelectedObject();
            }
            else
            {
                // Hidden window: defer the refresh until OnPropertyGridVisibleChanged sees the
                // grid become visible.
                checkOnceAgain = true;
            }
        }
       
        /// <summary>
        /// Refresh selected object
        /// </summary>
        private void RefreshSelectedObject()
        {
            if (selectionService == null)
            {
                return;
            }

            try
            {
                List<object> objects = new List<object>();
                foreach (object item in selectionService.GetSelectedComponents())
                {
                    // The grid receives each selected component wrapped in an ObjectWrapper rather
                    // than the component itself.
                    ObjectWrapper wrapper = new ObjectWrapper(item);
                    objects.Add(wrapper);
                }
                object[] objectArray = objects.ToArray();
                propertyGrid.Value.SelectedObjects = objectArray;
                // Cleared only after the grid accepted the new objects, so if a disposed object
                // throws, the flag stays set and the next show tries again.
                checkOnceAgain = false;
            }
            catch (ObjectDisposedException)
            {
                //the object which is bound to the property grid has been deleted!
            }
        }

        #region IPropertyGridService Members

        /// <summary>
        /// Shows the property grid.
        /// </summary>
        protected virtual void ShowPropertyGrid()
        {
            propertyGridWindow.Show();
        }

        /// <summary>
        /// Shows the property grid.
        /// </summary>
        void IPropertyGridService.ShowPropertyGrid()
        {
            // Routed through the virtual method so a subclass override also applies to calls made
            // through the interface.
            ShowPropertyGrid();
        }

        /// <summary>
        /// Refreshes the selected object.
        /// </summary>
        void IPropertyGridService.RefreshSelectedObject()
        {
            // Refreshes even when the window is hidden, and reading propertyGrid.Value here
            // creates the control if it does not exist yet.
            RefreshSelectedObject();
        }

        #endregion
    }
}
