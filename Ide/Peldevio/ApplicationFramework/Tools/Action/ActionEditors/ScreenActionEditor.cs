/*
 * Edits a screen action through a horizontal panel that holds a screen picker beside a vertical
 * stack with a position control and an instance picker. Assigning Action fills the controls from
 * the action's object name, object path and first parameter, adding a Point parameter first if
 * there is none. User edits flow back into ActionMethodInfo: a screen choice sets ObjectName and
 * resets ObjectPath, an instance choice sets ObjectPath, and a position change sets the first
 * parameter's value. Handlers on the project's Screens folder are attached at construction and
 * detached in Dispose.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.ScreenBrowseControl;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Screen.Utilities;
using Peldevio.ApplicationFramework.Tools.ScreenObjectDecorator;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System.Drawing;
using Core.Api.Actions.Interfaces;
using Point = System.Drawing.Point;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public class ScreenActionEditor : ActionEditor
    {
        private ScreenBrowserComboBox comboBoxScreensList;
        private ScreenInstanceBrowserComboBox comboBoxScreenInstances;
        private ScreenActionPositionControl positionControl;
        private IProjectManager _projectManager;
        private StackPanel positionWrappingPanel;
        /// <summary>
        /// True only while UpdatePositionControl fills the text boxes, so PositionChanged does not
        /// write those programmatic values back into the action.
        /// </summary>
        private bool loadPosition;

        public ScreenActionEditor()
        {
            InitializeComponents();
            // Subscribes only if a project is already open at construction; UnregisterEvents makes
            // the same check before detaching.
            InitilaizeEvent();
        }

        protected override Core.Api.Actions.Interfaces.IAction Action
        {
            get => base.Action;
            set
            {
                base.Action = value;
                // Refreshing after the base setter stores the value keeps every control in step
                // with the newly assigned action.
                UpdateControls();
            }
        }

        public override object Control => positionWrappingPanel;

        protected override int Height => 0x133;

        public IProjectManager ProjectManager
        {
            get
            {
                // Resolved on first access and cached; a null result is looked up again on the
                // next access.
                if (this._projectManager == null)
                {
                    this._projectManager = Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>();
                }

                return this._projectManager;
            }
        }

        private void InitializeComponents()
        {
            this.comboBoxScreensList = new ScreenBrowserComboBox();
            this.comboBoxScreenInstances = new ScreenInstanceBrowserComboBox();
            this.positionControl = new ScreenActionPositionControl();
            StackPanel panel = new StackPanel();

            this.positionWrappingPanel = new StackPanel();
            this.positionWrappingPanel.Orientation = Orientation.Horizontal;

            this.positionWrappingPanel.Children.Add(this.comboBoxScreensList);
            panel.Orientation = Orientation.Vertical;
            panel.Children.Add(this.positionControl);
            this.comboBoxScreensList.LoadNoneScreen = false;

            panel.Children.Add(this.comboBoxScreenInstances);
            this.comboBoxScreenInstances.Width = 150;

            this.positionWrappingPanel.Children.Add(panel);

            this.comboBoxScreensList.SelectionChangedByUser += this.comboBoxScreensList_SelectionChangedByUser;
            this.comboBoxScreenInstances.SelectedScreenNameChanged += this.comboBoxScreenInstances_SelectedScreenNameChanged;
            this.positionControl.PositionChanged += this.PositionChanged;
        }

        private void UpdateControls()
        {
            this.comboBoxScreensList.SelectedScreenName = this.ActionObjectName;
            // Must run before UpdatePositionControl, which reads ActionParameterInfo[0] and would
            // fail on an action with no parameters.
            this.HandleParameter();
            this.UpdatePositionControl();
            // Runs after the screen name is set so the list is built from that screen's info; the
            // flag is true when ObjectPath is null or empty.
            this.comboBoxScreenInstances.RefreshInstanceList(this.comboBoxScreensList.SelectedScreenInfo, string.IsNullOrEmpty(this.ActionObjectPath));
            this.comboBoxScreenInstances.SelectedScreenInstanceName = ScreenUtilities.GetScreenInstanceName(this.ActionObjectPath);
        }

        private void InitilaizeEvent()
        {
            if (this.ProjectManager.Project == null)
            {
                return;
            }

            if (this.ProjectManager.Project.GetChild(DevelopmentObjectFolderNames.Screens) is IProjectTreeItem treeItem)
            {
                treeItem.ItemCreated += this.OnProjectItemChangedHandler;
                treeItem.ItemRenaming += this.OnProjectItemChangedHandler;
                treeItem.ItemRemoved += this.OnProjectItemChangedHandler;
            }
        }

        private void UnregisterEvents()
        {
            if (this.ProjectManager.Project == null)
            {
                return;
            }

            if (this.ProjectManager.Project.GetChild(DevelopmentObjectFolderNames.Screens) is IProjectTreeItem treeItem)
            {
                treeItem.ItemRenaming -= this.OnProjectItemChangedHandler;
                treeItem.ItemCreated -= this.OnProjectItemChangedHandler;
                treeItem.ItemRemoved -= this.OnProjectItemChangedHandler;
            }
        }

        void HandleParameter()
        {
            // Only an empty list gets the Point parameter; an existing first parameter is kept as
            // it is.
            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
            {
                ActionParameterInfo param = new ActionParameterInfo();
                param.ParameterType = typeof(Point);
                param.ParameterName = ScreenActionAttributes.ParameterName;
                param.Value = null;
                this.Action.ActionMethodInfo.AddActionParameter(param);
            }
        }

        void UpdatePositionControl()
        {
            this.loadPosition = true;
            // The as cast gives null both for a null value and for a value that is not a boxed
            // Point, and both cases clear the fields. Example: Point(10, 20) shows X "10" and Y
            // "20".
            Nullable<Point> point = this.Action.ActionMethodInfo.ActionParameterInfo[0].Value as Nullable<Point>;
            if (point.HasValue)
            {
                positionControl.YPosition = point.Value.Y.ToString();
                positionControl.XPosition = point.Value.X.ToString();
            }
            else
            {
                positionControl.XPosition = string.Empty;
                positionControl.YPosition = string.Empty;
            }

            this.loadPosition = false;
        }

        protected override void Dispose()
        {
            this.UnregisterEvents();
            base.Dispose();
        }

        private void comboBoxScreensList_SelectionChangedByUser(object sender, SelectionChangedEventArgs e)
        {
            var screenInfo = this.comboBoxScreensList.SelectedScreenInfo;
            // With no screen selected the action is left unchanged.
            if (screenInfo == null)
            {
                return;
            }

            // The instance selection is cleared first and then read back into ObjectPath, so the
            // stored path comes from the cleared selection and not from an instance of the
            // previous screen.
            this.comboBoxScreenInstances.SelectedScreenInstanceName = string.Empty;

            // screen name
            this.Action.ActionMethodInfo.ObjectName = screenInfo.Name;
            // screen instance name
            this.Action.ActionMethodInfo.ObjectPath = this.comboBoxScreenInstances.SelectedScreenInstanceName;

            this.comboBoxScreenInstances.RefreshInstanceList(screenInfo, true);
        }

        private void comboBoxScreenInstances_SelectedScreenNameChanged()
        {
            // screen instance name
            this.Action.ActionMethodInfo.ObjectPath = this.comboBoxScreenInstances.SelectedScreenInstanceName;
        }

        private void OnProjectItemChangedHandler(object sender, EventArgs args)
        {
            // Only changes to the Screens group matter; re-assigning the action's screen name
            // restores the selection after the list changes.
            if (sender is GroupProjectItem item && item.Name == "Screens")
            {
                this.comboBoxScreensList.SelectedScreenName = this.ActionObjectName;
            }
        }

        void PositionChanged(object sender, RoutedEventArgs args)
        {
            // While loadPosition is true, the value is ignored. Otherwise OriginalSource carries
            // the position, and anything that is not a Point stores null as the first parameter.
            if (loadPosition == false)
            {
                Point? screenActionPosition = args.OriginalSource as Point?;
                this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = screenActionPosition;
            }
        }
    }
}
