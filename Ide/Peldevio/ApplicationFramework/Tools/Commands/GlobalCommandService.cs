/*
 * Routes IDE commands, tool activation and appearance commands to the command service of the
 * active designer first, and handles commands in this class only when that service does not mark
 * them handled. The active designer is read from IDesignerEventService.ActiveDesigner and kept
 * only if it is an IPeldevioDesignerHost. Commands it does not handle are gated by project state
 * and run through the project, build and IDE command objects. Build-style commands also have an
 * async path through a table of BuildCommands methods. Property reads and writes go through one
 * PropertyFacade, aimed at the current selection unless a target is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Core.Api.Service;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Interfaces;
using ApplicationCommands = Peldevio.ApplicationFramework.Common.Commands.ApplicationCommands;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    public class GlobalCommandService : CommandService, IGlobalCommandService
    {
        /// <summary>
        /// Created with the service and used by both CanExecute and Execute, for project-level
        /// enablement checks and handlers.
        /// </summary>
        private readonly ProjectCommands _projectCommands = new ProjectCommands();
        /// <summary>
        /// Stays null until the ProjectManager property first reads it. Read it through that
        /// property, not directly.
        /// </summary>
        private IProjectManager _projectManager;
        private IUpdateService _updateService;
        /// <summary>
        /// Filled on first read of BuildCommands. CanExecute, Execute and ExecuteAsync all reach it
        /// through that property.
        /// </summary>
        private BuildCommands _buildCommands;
        private IdeCommands _ideCommands;
        /// <summary>
        /// Shared by every property helper below, so all property reads and writes go through the
        /// same facade.
        /// </summary>
        private readonly PropertyFacade _propertyFacade = new PropertyFacade();

        /// <summary>
        /// Passes ServiceContainerCF.Instance to the base constructor. The lazy service lookups
        /// below also use ServiceContainerCF.
        /// </summary>
        public GlobalCommandService()
            : base(ServiceContainerCF.Instance)
        {
        }

        private IdeCommands IdeCommands
        {
            // Created on first access and reused for the About and Options commands.
            get { return _ideCommands ?? (_ideCommands = new IdeCommands()); }
        }

        public BuildCommands BuildCommands
        {
            get { return _buildCommands ?? (_buildCommands = new BuildCommands()); }
        }

        private IProjectManager ProjectManager
        {
            // If GetService returns null, the field stays null and the lookup is tried again on
            // the next access.
            get { return _projectManager ?? (_projectManager = ServiceContainerCF.GetService<IProjectManager>()); }
        }

        private IUpdateService UpdateService
        {
            get { return _updateService ?? (_updateService = ServiceContainerCF.GetService<IUpdateService>()); }
        }

        /// <summary>
        ///   Gets the appearance commands of the active designer's command service
        /// </summary>
        protected override IAppearanceCommands AppearanceCommands
        {
            get
            {
                // Whenever a Peldevio designer with its own ICommandService is active, its
                // appearance commands win. The base ones are used only when no such service is
                // found.
                var activeCommandService = GetActiveCommandService();
                if (activeCommandService != null)
                {
                    return activeCommandService.AppearanceCommands;
                }

                return base.AppearanceCommands;
            }
        }

        /// <summary>
        ///   Retrieves the currently active designer host
        /// </summary>
        public virtual IPeldevioDesignerHost GetActiveDesignerHost()
        {
            // The safe lookup is used so that a missing designer event service yields null instead
            // of failing. Both a missing service and a non-Peldevio active designer give null.
            var designerService = ServiceContainerCF.GetServiceSafe<IDesignerEventService>();
            return designerService?.ActiveDesigner as IPeldevioDesignerHost;
        }

        /// <summary>
        /// Returns null when no Peldevio host is active, or when the host has no service registered
        /// as ICommandService. The as-cast also gives null if the registered object does not
        /// implement it.
        /// </summary>
        public virtual ICommandService GetActiveCommandService()
        {
            var designerHost = GetActiveDesignerHost();
            if (designerHost == null)
            {
                return null;
            }

            return designerHost.GetService(typeof(ICommandService)) as ICommandService;
        }

        /// <summary>
        /// The active designer's service is asked first, and its answer is returned only if it sets
        /// isHandled. Otherwise this method decides. For example, Save when the designer does not
        /// handle it returns ProjectManager.IsProjectDirty with isHandled true.
        /// </summary>
        protected override bool CanExecute<T>(ICommand command, T parameter, out bool isHandled)
        {
            var active = GetActiveCommandService();
            if (active != null)
            {
                var canExec = active.CanExecute(command, parameter, out isHandled);
                if (isHandled)
                {
                    return canExec;
                }
            }

            // Marked handled up front so each matching branch below only returns its result. Only
            // the final fall-through resets it to false.
            isHandled = true;

            if (command == ApplicationCommands.Save)
            {
                return ProjectManager.IsProjectDirty;
            }

            if (command == ApplicationCommands.AddScreen)
            {
                return ProjectManager.IsProjectOpen;
            }

            // Build, Rebuild, Simulate, Debug, Run and Export are enabled exactly when
            // BuildCommands.IsBuildPossible is true.
            if (command == ApplicationCommands.Build ||
                command == ApplicationCommands.Rebuild ||
                command == ApplicationCommands.Simulate ||
                command == ApplicationCommands.Debug ||
                command == ApplicationCommands.Run ||
                command == ApplicationCommands.Export)
            {
                return BuildCommands.IsBuildPossible;
            }

            if (IsDownloadCommand(command))
            {
                return BuildCommands.IsBuildPossible;
            }

            // UploadDatabase needs a possible build and also BuildCommands.IsProjectPC to be
            // false.
            if (command == ApplicationCommands.UploadDatabase)
            {
                return (BuildCommands.IsBuildPossible && !BuildCommands.IsProjectPC);
            }

            if (command == ApplicationCommands.DeleteScreen)
            {
                // A parameter that is not a string is passed to ShouldKeep as null, together with
                // the screen from ActiveScreen.
                return _projectCommands.ShouldKeep(parameter as string, ActiveScreen);
            }

            if (command == ApplicationCommands.DeleteDesigner)
            {
                return _projectCommands.ShouldKeep(parameter as string, GetActiveDesignerHost());
            }

            // Checked after the specific cases above, so a command that also appears there gets
            // its answer from the earlier branch.
            if (ShouldAlwaysShowCommand(command))
            {
                return true;
            }

            // Commands not known here, and not handled by the active designer, are reported to the
            // caller as not handled and disabled.
            isHandled = false;
            return false;
        }

        /// <summary>
        /// Download, TestMode and ProductionMode share the same build-possible gate as the build
        /// commands.
        /// </summary>
        private bool IsDownloadCommand(ICommand command)
        {
            return (command == ApplicationCommands.Download ||
                command == ApplicationCommands.TestMode ||
                command == ApplicationCommands.ProductionMode);
        }

        private bool ShouldAlwaysShowCommand(ICommand command)
        {
            // Because && binds tighter than ||, ImportSettings is true only when
            // ImportProductSettingsEnabled is true, and UpdateSoftware only when
            // NewerVersionExists is true. All other listed commands are always true.
            // Short-circuiting means UpdateService is resolved only when the command is
            // UpdateSoftware.
            return command == ApplicationCommands.New ||
                command == ApplicationCommands.Open ||
                command == ApplicationCommands.Options ||
                command == ApplicationCommands.Close ||
                command == ApplicationCommands.Exit ||
                command == ApplicationCommands.Help ||
                command == ApplicationCommands.About ||
                command == ApplicationCommands.Save ||
                command == ApplicationCommands.SaveAs ||
                command == ApplicationCommands.ImportSettings && _projectCommands.ImportProductSettingsEnabled ||
                command == ApplicationCommands.UpdateSoftware && UpdateService.NewerVersionExists ||
                command == ApplicationCommands.UpdateDriversFromFile ||
                command == ApplicationCommands.UpdateDriversFromInternet ||
                command == ApplicationCommands.BackupProject ||
                command == ApplicationCommands.UploadProjectFromTerminal ||
                command == ApplicationCommands.FetchFiles ||
                command == ApplicationCommands.UpgradeAssistant;
        }

        /// <summary>
        /// Looks the command up in _commandMapping, applies the selector to BuildCommands to get
        /// the bound async method, then invokes and awaits it. For example, Build gives
        /// b.BuildAsync, which is awaited. Unmapped commands finish with no action. The parameter
        /// is unused, and the active designer is not consulted on this path.
        /// </summary>
        async Task IGlobalCommandService.ExecuteAsync<T>(ICommand command, T parameter)
        {
            if (_commandMapping.TryGetValue(command, out var action))
            {
                await action(BuildCommands)();
            }
        }

        protected override void Execute<T>(ICommand command, T parameter, out bool isHandled)
        {
            // As in CanExecute, the active designer's service gets the first chance. Its handled
            // result ends the call before any local handler runs.
            ICommandService activeCommandService = GetActiveCommandService();
            if (activeCommandService != null)
            {
                activeCommandService.Execute(command, parameter, out isHandled);
                if (isHandled)
                {
                    return;
                }
            }

            // Each line compares the command against one target. It returns as soon as the helper
            // returns true, so only the first matching line runs and the order decides which
            // handler wins.
            if (Execute(command, ApplicationCommands.New, _projectCommands.NewProject, out isHandled)) return;
            // Open passes the parameter only if it is a string. Otherwise it passes null.
            if (Execute(command, ApplicationCommands.Open, () => _projectCommands.Open(parameter as string), out isHandled)) return;
            if (Execute(command, ApplicationCommands.Save, _projectCommands.SaveProject, out isHandled)) return;
            if (Execute(command, ApplicationCommands.SaveAs, _projectCommands.SaveProjectAs, out isHandled)) return;
            if (Execute(command, ApplicationCommands.ImportSettings, _projectCommands.ImportProductSettings, out isHandled)) return;
            if (Execute(command, ApplicationCommands.Close, _projectCommands.CloseProject, out isHandled)) return;
            if (Execute(command, ApplicationCommands.Exit, _projectCommands.Exit, out isHandled)) return;
            if (Execute(command, ApplicationCommands.Help, _projectCommands.Help_Info, out isHandled)) return;
            if (Execute(command, ApplicationCommands.UpdateSoftware, _projectCommands.UpdateApplication, out isHandled)) return;
            if (Execute(command, ApplicationCommands.UpdateDriversFromInternet, _projectCommands.OnlineDriversUpdate, out isHandled)) return;
            if (Execute(command, ApplicationCommands.UpdateDriversFromFile, _projectCommands.OfflineDriversUpdate, out isHandled)) return;
            if (Execute(command, ApplicationCommands.UploadDatabase, () => BuildCommands.UploadDatabase(), out isHandled)) return;
            if (Execute(command, ApplicationCommands.FetchFiles, () => BuildCommands.FetchFiles(), out isHandled)) return;
            if (Execute(command, ApplicationCommands.BackupProject, _projectCommands.ShowBackupProject, out isHandled)) return;
            // Type.GetType with a name that is not assembly-qualified searches only the calling
            // assembly and mscorlib. If the type is not found there, AddNewDesigner receives null.
            if (Execute(command, ApplicationCommands.AddScreen, () => _projectCommands.AddNewDesigner(Type.GetType("Peldevio.ApplicationFramework.Screens.GraphicalGlobal.GlobalTemplate")), out isHandled)) return;
            if (Execute(command, ApplicationCommands.DeleteScreen, () => _projectCommands.DeleteDesigner(parameter as string, GetActiveDesignerHost()), out isHandled)) return;
            // ModifyScreenSizePosition runs ModifyScreenName, and StopModifyScreenSizePosition
            // runs OnScreenLoaded. Both get the string parameter and the active host.
            if (Execute(command, ApplicationCommands.ModifyScreenSizePosition, () => _projectCommands.ModifyScreenName(parameter as string, GetActiveDesignerHost()), out isHandled)) return;
            if (Execute(command, ApplicationCommands.StopModifyScreenSizePosition, () => _projectCommands.OnScreenLoaded(parameter as string, GetActiveDesignerHost()), out isHandled)) return;
            // AddDesigner expects the designer Type as the parameter. Any other parameter becomes
            // null.
            if (Execute(command, ApplicationCommands.AddDesigner, () => _projectCommands.AddNewDesigner(parameter as Type), out isHandled)) return;
            if (Execute(command, ApplicationCommands.DeleteDesigner, () => _projectCommands.DeleteDesigner(parameter as string, GetActiveDesignerHost()), out isHandled)) return;
            if (Execute(command, ApplicationCommands.About, () => IdeCommands.CmdAbout(), out isHandled)) return;
            if (Execute(command, ApplicationCommands.Options, () => IdeCommands.CmdIdeOptions(), out isHandled)) return;
            if (Execute(command, ApplicationCommands.UpgradeAssistant, _projectCommands.UpgradeProjectBackup, out isHandled)) return;

            // Unlike CanExecute, a command that matches nothing here is still reported as handled.
            isHandled = true;
        }

        protected override bool CanActivateTool(ToolboxItem toolboxItem)
        {
            // With no active designer service, every toolbox item counts as activatable. Otherwise
            // that service decides.
            var activeCommandService = GetActiveCommandService();
            if (activeCommandService == null)
            {
                return true;
            }

            return activeCommandService.CanActivateTool(toolboxItem);
        }

        protected override void ActivateTool(ToolboxItem toolboxItem)
        {
            var activeCommandService = GetActiveCommandService();

            // Without an active designer service, activation does nothing.
            if (activeCommandService == null)
            {
                return;
            }

            activeCommandService.ActivateTool(toolboxItem);
        }

        protected virtual IScreen ActiveScreen
        {
            get
            {
                // The primary selection wins when it is an IScreen. Next comes the active host's
                // root designer, if it is an IScreenRootDesigner. Otherwise the result is null.
                var screenSelection = PrimarySelection as IScreen;
                if (screenSelection != null)
                {
                    return screenSelection;
                }

                var host = GetActiveDesignerHost();
                if (host == null)
                {
                    return null;
                }

                return (host.RootDesigner as IScreenRootDesigner)?.ScreenWindow;
            }
        }

        /// <summary>
        /// The convenience overloads from here on pass a null or given parameter and discard
        /// isHandled, so callers cannot tell a declined command from a disabled one.
        /// </summary>
        protected virtual bool CanExecute(ICommand command)
        {
            bool execute;
            return CanExecute<object>(command, null, out execute);
        }

        protected virtual void Execute(ICommand command)
        {
            bool isHandled;
            Execute<object>(command, null, out isHandled);
        }

        protected virtual bool CanExecute<T>(ICommand command, T parameter)
        {
            bool execute;
            return CanExecute(command, parameter, out execute);
        }

        protected virtual void Execute<T>(ICommand command, T parameter)
        {
            bool isHandled;
            Execute(command, parameter, out isHandled);
        }

        protected virtual void SetProperty(string propertyName, object value)
        {
            // Passes a null undo description.
            SetProperty(propertyName, value, null);
        }

        protected virtual void SetProperty(string propertyName, object value, string undoDescription)
        {
            // Applies the value to every selected component. OfType<object> drops null entries
            // from the selection.
            _propertyFacade.SetProperty(SelectedComponents.OfType<object>(), propertyName, value, undoDescription);
        }

        protected virtual void SetProperty(string propertyName, object targetObject, object value, string undoDescription)
        {
            // Targets one given object instead of the selection.
            _propertyFacade.SetProperty(targetObject, propertyName, value, undoDescription);
        }

        protected virtual void SetPropertyWithUndoDependencies<T>(
            string propertyName, IList<string> dependentProperties, IEnumerable<T> targetObjects, object value, string undoDescription)
        {
            // Forwards dependentProperties so the facade can record undo for them as well.
            _propertyFacade.SetPropertyWithUndoDependencies(targetObjects, propertyName, value, undoDescription, dependentProperties);
        }

        protected virtual object GetProperty(string propertyName, object defaultValue)
        {
            // Reads from PrimarySelection, not from all selected components.
            return GetProperty(PrimarySelection, propertyName, defaultValue);
        }

        protected virtual object GetProperty(object propertyObject, string propertyName, object defaultValue)
        {
            return _propertyFacade.GetProperty(propertyObject, propertyName, defaultValue);
        }

        protected virtual bool HasProperty(string propertyName)
        {
            // Checks only PrimarySelection.
            return _propertyFacade.HasProperty(PrimarySelection, propertyName);
        }

        protected virtual bool HasProperty(object propertyObject, string propertyName)
        {
            return _propertyFacade.HasProperty(propertyObject, propertyName);
        }

        /// <summary>
        /// Each entry maps a command to a selector that binds an async method on a BuildCommands
        /// instance. The instance is passed at call time, so the lazily created BuildCommands is
        /// used. Keys must be unique, and a duplicate would throw when the initializer runs.
        /// </summary>
        private readonly Dictionary<ICommand, Func<BuildCommands, Func<Task>>> _commandMapping = new Dictionary<ICommand, Func<BuildCommands, Func<Task>>>()
        {
            { ApplicationCommands.Build, b => b.BuildAsync },
            { ApplicationCommands.Rebuild, b => b.RebuildAsync },
            { ApplicationCommands.Run, b => b.RunAsync },
            { ApplicationCommands.Simulate, b => b.SimulateAsync },
            { ApplicationCommands.Debug, b => b.DebugAsync },
            { ApplicationCommands.Download, b => b.DownloadAsync },
            { ApplicationCommands.Export, b => b.ExportAsync },
            { ApplicationCommands.TestMode, b => b.TestBuildAsync },
            { ApplicationCommands.ProductionMode, b => b.ProductionBuildAsync },
            { ApplicationCommands.UploadProjectFromTerminal, b => b.UploadFromTerminalAsync }
        };

        //We need to get instance of IScreen when running command from Menu->Screen.
        //So we need to fetch from the Root Designer.
        IScreen IGlobalCommandService.ActiveScreen => ActiveScreen;
        /// <summary>
        /// The explicit interface members forward to the protected virtual overloads, so overriding
        /// those in a subclass also changes what interface callers get.
        /// </summary>
        bool IGlobalCommandService.CanExecute(ICommand command) => CanExecute(command);
        void IGlobalCommandService.Execute(ICommand command) => Execute(command);
        bool IGlobalCommandService.CanExecute<T>(ICommand command, T parameter) => CanExecute(command, parameter);
        void IGlobalCommandService.Execute<T>(ICommand command, T parameter) => Execute(command, parameter);
        void IGlobalCommandService.SetProperty(string propertyName, object value) => SetProperty(propertyName, value);
        void IGlobalCommandService.SetProperty(string propertyName, object value, string undoDescription) => SetProperty(propertyName, value, undoDescription);
        void IGlobalCommandService.SetProperty(string propertyName, object targetObject, object value, string undoDescription) => SetProperty(propertyName, targetObject, value, undoDescription);
        void IGlobalCommandService.SetPropertyWithUndoDependencies<T>(string propertyName, IList<string> dependentProperties, IEnumerable<T> targetObjects, object value, string undoDescription) => SetPropertyWithUndoDependencies(propertyName, dependentProperties, targetObjects, value, undoDescription);
        object IGlobalCommandService.GetProperty(string propertyName, object defaultValue) => GetProperty(propertyName, defaultValue);
        object IGlobalCommandService.GetProperty(object propertyObject, string propertyName, object defaultValue) => GetProperty(propertyObject, propertyName, defaultValue);
        bool IGlobalCommandService.HasProperty(string propertyName) => HasProperty(propertyName);
        bool IGlobalCommandService.HasProperty(object propertyObject, string propertyName) => HasProperty(propertyObject, propertyName);
    }
}
