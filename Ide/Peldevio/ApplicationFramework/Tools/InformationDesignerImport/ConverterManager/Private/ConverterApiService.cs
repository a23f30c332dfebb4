using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Layout;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.InformationDesignerImport;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    /// <summary>
    /// The class implements the service interface used by the converter
    /// </summary>
    internal sealed class ConverterApiService : IConverterApiService, IDisposable
    {
        private Core.Component.Api.Design.IPeldevioDesignerHost _currentDesignerHost;
        private bool _currentScreenConversionFinished;
        private InformationDesignerImportManager _importManager;

        public ConverterApiService()
        {
        }

        /// <summary>
        /// Gets or sets the current designer host
        /// </summary>
        public Core.Component.Api.Design.IPeldevioDesignerHost CurrentDesignerHost
        {
            get { return _currentDesignerHost; }
            set { _currentDesignerHost = value; }
        }

        /// <summary>
        /// Gets or sets flag that indicates whether the current screen conversion is finished
        /// </summary>
        public bool CurrentScreenConversionFinished
        {
            get { return _currentScreenConversionFinished; }
            set { _currentScreenConversionFinished = value; }
        }

        /// <summary>
        /// Throws a NullReferenceException when no designer host is set, including after Dispose.
        /// </summary>
        public IScreenDesignerView CurrentScreenDesignerView => CurrentDesignerHost.GetService<IScreenDesignerView>();

        /// <summary>
        /// Throws a NullReferenceException when no designer host is set.
        /// </summary>
        public IScreenEditorCommands CurrentScreenEditorCommands => CurrentDesignerHost.GetService<IScreenEditorCommands>();

        public IScreenRootDesigner CurrentScreenRootDesigner => CurrentScreenDesignerView.RootDesigner;

        public IScreenEditor CurrentScreenEditor => CurrentScreenDesignerView.ScreenEditor;

        /// <summary>
        /// Lets the designer host go and clears the conversion-finished flag for the next screen.
        /// </summary>
        public void CleanUp()
        {
            UnsubscribeFromDesignerHostEvents();
            CurrentScreenConversionFinished = false;
        }

        /// <summary>
        /// Made on first use; it keeps the controller drivers the import sets up.
        /// </summary>
        private InformationDesignerImportManager ImportManager => _importManager ?? (_importManager = new InformationDesignerImportManager());

        public IImportDataItemLight CreateDataItemFromIoAddress(string ioAddress)
        {
            return ImportManager.CreateDataItemFromAddress(ioAddress);
        }

        /// <summary>
        /// Throws when no screen is being converted or the control is no framework element.
        /// </summary>
        public void AddControlToScreen(object control)
        {
            CurrentScreenDesignerView.AddElement((FrameworkElement)control);
        }

        /// <summary>
        /// The size is set first with the upper left corner kept, then the control is moved to the
        /// position; the flag is handed to the layout adapter's move.
        /// </summary>
        public void LayoutControlOnScreen(object control, double left, double top, double width, double height, bool targetAdjustOffsetPosition = true)
        {
            var layoutObjectAdapter = CurrentDesignerHost.GetService<ILayoutManager>().GetLayoutObjectAdapter(control);
            layoutObjectAdapter.Resize(width, height, Corner.TopLeft);
            layoutObjectAdapter.Move(left, top, targetAdjustOffsetPosition);
        }

        public void CreateAndAddAction(object actionObject, string actionName, string eventName, params object[] parameterValues)
        {
            AddAction(actionObject, CreateAction(actionName, eventName, parameterValues));
        }

        /// <summary>
        /// The action is wrapped in a condition action on the same event, which runs it only when
        /// the condition holds.
        /// </summary>
        public void CreateAndAddConditionAction(object actionObject, string actionName, string eventName, string parameterValue, ActionConditionInfo conditionInfo)
        {
            var conditionAction = ActionService.CreateConditionAction();
            conditionAction.ActionMethodInfo.EventName = eventName;
            conditionAction.ConditionOperator = conditionInfo.ConditionOperator;
            conditionAction.ConditionValue = conditionInfo.ConditionValue;
            conditionAction.Actions.Add(CreateAction(actionName, eventName, new object[] { parameterValue }));
            AddAction(actionObject, conditionAction);
        }

        public void CreateAndAddAction(object actionObject, string eventName, Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo actionMethodInfo)
        {
            actionMethodInfo.EventName = eventName;
            AddAction(actionObject, new Peldevio.ApplicationFramework.Tools.Action.Action(actionMethodInfo));
        }

        private static IActionService ActionService => ServiceContainerCF.GetService<IActionService>();

        /// <summary>
        /// Values beyond the action's parameters are left out. A screen jump's value is its screen: the object whose
        /// Show the action calls, as the screen action editor sets it.
        /// </summary>
        private static IAction CreateAction(string actionName, string eventName, object[] parameterValues)
        {
            var action = ActionService.CreateAction(actionName, eventName);
            if (actionName == Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo.ScreenSwitchActionName)
            {
                action.ActionMethodInfo.ObjectName = (string)parameterValues[0];
                return action;
            }

            var parameters = action.ActionMethodInfo.ActionParameterInfo;
            for (var i = 0; i < parameterValues.Length && parameters != null && i < parameters.Count; i++)
            {
                parameters[i].Value = parameterValues[i];
            }

            return action;
        }

        private static void AddAction(object actionObject, IAction action)
        {
            var actions = ActionService.GetActionList(actionObject) ?? new ActionList();
            actions.Add(action);
            ActionService.SetActionList(actionObject, actions);
        }

        private void UnsubscribeFromDesignerHostEvents()
        {
            CurrentDesignerHost = null;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing only clears the designer host reference. The conversion-finished flag keeps
        /// its value.
        /// </summary>
        void IDisposable.Dispose()
        {
            UnsubscribeFromDesignerHostEvents();
        }

        #endregion

        /// <summary>
        /// The IDE's target service is set to the CE platform; the project records the platform version itself.
        /// </summary>
        public void SetToCETarget()
        {
            ServiceContainerCF.GetService<Core.Api.ProjectTarget.ITargetService>().SetCurrentTarget(Core.Api.Platform.TargetPlatform.WindowsCE);
        }

        /// <summary>
        /// Looks for the global controller's designer item as the OPC client's own check does.
        /// </summary>
        public void CreateGlobalControllerIfMissing()
        {
            var globalControllerItem = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(item => item is IDesignerProjectItem
                && typeof(IGlobalController).IsAssignableFrom(((IDesignerProjectItem)item).DesignerType));
            if (globalControllerItem == null)
            {
                ProjectManager.AddNewDesigner(typeof(GlobalController), false);
            }
        }

        public IDataSourceContainer CreateDemoController(int controllerOrder)
        {
            var controller = AddController();
            controller.Driver = ControllerConverterManager.NewDemoDriverProgID;
            return UseController(controller, controllerOrder);
        }

        /// <summary>
        /// A controller made here for the choice is taken out of the project again when the choice is cancelled.
        /// </summary>
        public IDataSourceContainer SetupControllerSelection(IDataSourceContainer controller, int controllerOrder)
        {
            var newController = controller == null ? AddController() : null;
            var selected = ServiceContainerCF.GetService<IOpcClientServiceIde>().ShowControllerSelectionWindowAndSetController(controller ?? newController);
            if (selected == null)
            {
                if (newController != null)
                {
                    var item = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem((object)newController);
                    ((IProjectItem)ProjectManager.Project).DeleteChildItem(item);
                }

                return null;
            }

            return UseController(selected, controllerOrder);
        }

        /// <summary>
        /// The new screen takes the given name unless another item holds it (then the project's next
        /// free one); its designer becomes the one the converters work on.
        /// </summary>
        public string CreateScreen(string screenName)
        {
            IScreenDesignerProjectItem screen = ProjectManager.AddNewScreen(null);
            if (screen.Name != screenName && ProjectManager.Project.NameExists(ProjectManager.Project, screenName))
            {
                screenName = ProjectManager.Project.GetNextFreeName(screenName);
            }

            screen.Name = screenName;
            CurrentDesignerHost = screen.DesignerHost;
            return screen.Name;
        }

        private static IProjectManager ProjectManager => ServiceContainerCF.GetService<IProjectManager>();

        private static IDataSourceContainer AddController()
        {
            return (IDataSourceContainer)((IProjectItem)ProjectManager.AddNewDesigner(typeof(DataSourceContainer), false, false)).ContainedObject;
        }

        /// <summary>
        /// The controller takes the older designer's slot: the converted tags of that controller number
        /// are put on it, and its addresses are read through its driver.
        /// </summary>
        private IDataSourceContainer UseController(IDataSourceContainer controller, int controllerOrder)
        {
            ServiceContainerCF.GetService<IConverterManager>().ConverterRepository.ControllerIndexToControllers[controllerOrder] = controller;
            ImportManager.CreateDriver(controller.Driver, controllerOrder);
            return controller;
        }
    }
}
