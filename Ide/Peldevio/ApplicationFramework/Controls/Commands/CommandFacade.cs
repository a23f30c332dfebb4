using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Input;
using Core.Api.Service;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Commands
{
    /// <summary>
    /// One place for the IDE's controls to reach the active designer, its selection and screen,
    /// and the global commands: each member routes to the service that holds it (the designer
    /// event service, the active designer's selection service, the global command service, the
    /// project manager).
    /// </summary>
    public class CommandFacade : ICommandFacade
    {
        #region Fields

        static readonly CommandFacade instance = new CommandFacade();

        #endregion

        #region Properties

        /// <summary>
        /// The facade the IDE uses.
        /// </summary>
        public static CommandFacade Instance
        {
            get { return instance; }
        }

        protected virtual IGlobalCommandService GlobalCommandService
        {
            get { return ServiceContainerCF.GetServiceSafe<IGlobalCommandService>(); }
        }

        /// <summary>
        /// The designer being edited, null when none is active.
        /// </summary>
        public virtual IPeldevioDesignerHost ActiveDesignerHost
        {
            get
            {
                var designerEventService = ServiceContainerCF.GetServiceSafe<IDesignerEventService>();
                return designerEventService != null ? designerEventService.ActiveDesigner as IPeldevioDesignerHost : null;
            }
        }

        /// <summary>
        /// The screen being edited, null when the active designer is no screen.
        /// </summary>
        public IScreen ActiveScreen
        {
            get
            {
                var globalCommandService = GlobalCommandService;
                return globalCommandService != null ? globalCommandService.ActiveScreen : null;
            }
        }

        /// <summary>
        /// The size of the screen being edited; empty when no screen is active.
        /// </summary>
        public Size ScreenSize
        {
            get
            {
                var screen = ActiveScreen;
                return screen != null ? screen.ScreenSize : Size.Empty;
            }
        }

        /// <summary>
        /// The screen editor's options; null until they are set, and callers then use the
        /// defaults.
        /// </summary>
        public ScreenEditorOptions ScreenEditorOptions { get; set; }

        ISelectionService SelectionService
        {
            get
            {
                var designerHost = ActiveDesignerHost;
                return designerHost != null ? designerHost.GetService(typeof(ISelectionService)) as ISelectionService : null;
            }
        }

        /// <summary>
        /// The components selected in the active designer (empty when none is active).
        /// </summary>
        public ICollection SelectedComponents
        {
            get
            {
                var selectionService = SelectionService;
                return selectionService != null ? selectionService.GetSelectedComponents() : new object[0];
            }
        }

        /// <summary>
        /// The primary selection of the active designer.
        /// </summary>
        public object PrimarySelection
        {
            get
            {
                var selectionService = SelectionService;
                return selectionService != null ? selectionService.PrimarySelection : null;
            }
        }

        /// <summary>
        /// The open project, which holds the system settings.
        /// </summary>
        public IProject SystemSettings
        {
            get
            {
                var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                return projectManager != null ? projectManager.Project : null;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by <see cref="FireProjectChanged"/> when the project was changed outside a designer.
        /// </summary>
        public event EventHandler ProjectChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Saves the project through the global Save command.
        /// </summary>
        public void SaveProject()
        {
            var globalCommandService = GlobalCommandService;
            if (globalCommandService != null && globalCommandService.CanExecute(ApplicationCommands.Save))
            {
                globalCommandService.Execute(ApplicationCommands.Save);
            }
        }

        public void FireProjectChanged()
        {
            var handler = ProjectChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public object GetProperty(string propertyName, object defaultValue)
        {
            var globalCommandService = GlobalCommandService;
            return globalCommandService != null ? globalCommandService.GetProperty(propertyName, defaultValue) : defaultValue;
        }

        public void SetProperty(string propertyName, object value)
        {
            var globalCommandService = GlobalCommandService;
            if (globalCommandService != null)
            {
                globalCommandService.SetProperty(propertyName, value);
            }
        }

        #endregion
    }
}
