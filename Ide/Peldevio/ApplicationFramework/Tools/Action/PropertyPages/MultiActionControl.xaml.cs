namespace Peldevio.ApplicationFramework.Tools.Action.PropertyPages
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.Action;
    using Peldevio.ApplicationFramework.Controls.Commands;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.Actions.Interfaces;

    public partial class MultiActionControl : DisposableUserControl
    {
        public static readonly DependencyProperty EventNameProperty;
        public static readonly DependencyProperty EventDisplayNameProperty;

        private readonly ActionLinkHelper m_Helper = new ActionLinkHelper();
        private ISelectionService m_SelectionService;
        private IActionService m_ActionService;

        /// <summary>
        /// Multi-Action being monitored with these controls
        /// </summary>
        private IMultiAction m_MultiAction;
        private readonly ItemContainerHelper<ListBoxItem> m_ItemContainerHelper;

        /// <summary>
        /// Object whose event action is edited by this control
        /// </summary>
        private readonly object m_Target;
        private IMultiAction m_RootMultiAction;

        static MultiActionControl ()
        {
            // EventName is shared with ActionComboBox through AddOwner. Any change to it reloads
            // the action from the target, so setting it replaces what is being edited.
            var metadata = new FrameworkPropertyMetadata(EventNamePropertyChanged);
            EventNameProperty = ActionComboBox.EventNameProperty.AddOwner(typeof(MultiActionControl), metadata);
            EventDisplayNameProperty = DependencyProperty.Register(nameof(EventDisplayName), typeof(string), typeof(MultiActionControl));
        }

        public MultiActionControl()
        {
            this.DataContext = this;
            m_Target = this.SelectionService.PrimarySelection;
            InitializeComponent();
            m_ItemContainerHelper = new ItemContainerHelper<ListBoxItem>(m_Actions);
            // When the control is not editing a data item, the condition column and the header row
            // are collapsed to zero size.
            if (IsMultiConditionAction == false)
            {
                m_ConditionColumn.Width = new GridLength(0);
                m_LabelDescriptionRow.Height = new GridLength(0);
            }
        }

        public MultiActionControl(object propertyObject, string eventName, string eventDisplayName) : this()
        {
            m_Target = propertyObject;
            // Setting EventName here triggers EventNamePropertyChanged, which loads the action for
            // this target. So m_Target has to be assigned before this line.
            this.EventName = eventName;
            this.EventDisplayName = eventDisplayName;
        }

        /// <summary>
        /// Gets the global action service
        /// </summary>
        private IActionService ActionService
        {
            get
            {
                // The service is looked up on first use and then cached.
                if (m_ActionService == null)
                    m_ActionService = Core.Api.Service.ServiceContainerCF.GetService<IActionService>();
                return m_ActionService;
            }
        }

        /// <summary>
        /// Gets the selection service.
        /// </summary>
        private ISelectionService SelectionService
        {
            get
            {
                if (m_SelectionService == null)
                    m_SelectionService = Core.Api.Service.ServiceContainerCF.GetService<ISelectionService>();
                return m_SelectionService;
            }
        }

        public string EventName
        {
            get { return GetValue(EventNameProperty) as string; }
            set { SetValue(EventNameProperty, value); }
        }

        public string EventDisplayName
        {
            get { return GetValue(EventDisplayNameProperty) as string; }
            set { SetValue(EventDisplayNameProperty, value); }
        }

        IMultiAction MultiAction
        {
            get { return m_RootMultiAction; }
            set { m_RootMultiAction = value; }
        }

        /// <summary>
        /// Called only through the EventName metadata. It forwards to the instance that owns the
        /// changed value.
        /// </summary>
        private static void EventNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiActionControl me = ((MultiActionControl)d);
            me.UpdateEventName();
        }

        private void UpdateEventName()
        {
            // get new action when event name (new control) changed
            IAction action = m_Helper.GetActionProperty(m_Target, EventName);
            SetupControls(action);
        }

        /// <summary>
        /// Gets whether the editing controls are in the context of data items.
        /// </summary>
        private bool IsMultiConditionAction
        {
            get
            {
                // When the edited object is the designer's primary selection, the data-item check
                // looks at the command facade's selection rather than the object itself.
                if (this.m_Target == SelectionService.PrimarySelection)
                    return CommandFacade.Instance.PrimarySelection is IGlobalDataItem;
                return this.m_Target is IGlobalDataItem;
            }
        }

        private void SetupControls(IAction action)
        {
            // The current multi-action is cleared first. Each setup method then sets it again
            // through SetMultiAction.
            m_MultiAction = null;

            if (IsMultiConditionAction)
                SetupControlsWithConditions(action);
            else
                SetupControlsWithNoConditions(action);
        }
        #region Setup Controls

        private void PopulateMultiActions()
        {
            // Shows the actions of the first condition, or clears the action list when no
            // conditions are left. The cast expects every entry of the root list to be a
            // multi-action.
            if (MultiAction.Actions.Count == 0)
                SetMultiAction(null);
            else
                SetMultiAction((IMultiAction)MultiAction.Actions[0]);
        }

        /// <summary>
        /// Gets the multi-action to set controls to.
        /// </summary>
        /// <param name="action">Starting action</param>
        /// <param name="useConditions">Whether a single action is wrapped in an always-true condition action.</param>
        /// <returns>The multi-action to set.</returns>
        private IMultiAction GetMultiAction(IAction action, bool useConditions)
        {
            var multiAction = action as IMultiAction;

            // if not a multi-action, wrap action in a multi-action so we can change it
            if (multiAction == null)
            {
                // A plain action, or the "none" action, is wrapped in a new MultiAction so that
                // the list can be edited. The "none" action gives an empty wrapper, which Apply
                // later writes back as null.
                multiAction = new MultiAction();

                // Do not add the "none" action, or add a new, editable condition action
                if (action != ActionService.NoneAction)
                {
                    if (useConditions)
                    {
                        // With conditions, the single action goes inside an Always condition with
                        // an empty value. The list then shows one condition holding it, and Apply
                        // can unwrap it again if it is left alone.
                        var newConditionAction = new ConditionAction();
                        newConditionAction.ConditionValue = string.Empty;
                        ((IMultiAction)newConditionAction).Actions.Add(action);
                        ((IConditionAction)newConditionAction).Always = true;
                        multiAction.Actions.Add(newConditionAction);
                    }
                    else
                    {
                        multiAction.Actions.Add(action);
                    }
                }
            }

            return multiAction;
        }

        /// <summary>
        /// Initializes controls to set up actions without conditions.
        /// </summary>
        /// <param name="action">Action to start at.</param>
        public void SetupControlsWithNoConditions(IAction action)
        {
            var multiAction = GetMultiAction(action, false);
            SetMultiAction(multiAction);
            MultiAction = multiAction;
        }

        /// <summary>
        /// Initializes controls to set up conditions for actions.
        /// </summary>
        /// <param name="action">Action to start at.</param>
        private void SetupControlsWithConditions(IAction action)
        {
            var multiAction = GetMultiAction(action, true);

            // The condition list box is bound straight to the root list, so adding or removing
            // conditions changes the stored structure.
            m_ConditionListBox.ItemsSource = multiAction.Actions;
            MultiAction = multiAction;

            PopulateMultiActions();
        }

        /// <summary>
        /// Shows the actions of the given multi-action in the actions list box.
        /// </summary>
        /// <param name="multiAction">Multi-action to show, or null to clear the list.</param>
        private void SetMultiAction(IMultiAction multiAction)
        {
            // The actions list box is bound straight to the collection, so the edit methods change
            // that collection in place.
            m_MultiAction = multiAction;

            if (multiAction != null)
                m_Actions.ItemsSource = multiAction.Actions;
            else
                m_Actions.ItemsSource = null;
        }
        #endregion

        #region Apply Changes
        /// <summary>
        /// Applies settings to actions. This method is called when the dialog is accepted.
        /// </summary>
        public void Apply()
        {
            // The value written back is the simplest form that keeps the same behavior. An empty
            // list stores null. Without conditions, one action is stored on its own and two or
            // more stay wrapped. With conditions, one condition holding one action and marked
            // Always stores just that action, so it matches what GetMultiAction wraps on load. One
            // condition with no actions stores null. Anything else keeps the whole multi-action.
            IAction newAction = MultiAction;

            if (MultiAction.Actions.Count == 0)
            {
                newAction = null;
            }
            else if (!IsMultiConditionAction)
            {
                if (MultiAction.Actions.Count == 1)
                    newAction = MultiAction.Actions[0];
            }
            else if (MultiAction.Actions.Count == 1 && MultiAction.Actions[0] is IConditionAction condition)
            {
                // a single action that always runs is stored without its condition
                if (condition.Actions.Count == 0)
                    newAction = null;
                else if (condition.Actions.Count == 1 && condition.Always)
                    newAction = condition.Actions[0];
            }

            // notify edited object property/tag/moduletag that action has changed
            if (m_Target == SelectionService.PrimarySelection)
            {
                m_Helper.SetActionProperty(CommandFacade.Instance.SelectedComponents, EventName, newAction);
            }
            else
            {
                m_Helper.SetActionProperty(m_Target, EventName, newAction);
            }

            // register action since it's now bound to editor object
            ActionService.FireActionChanged(m_Target);
        }
        #endregion

        #region Action Operations
        /// <summary>
        /// Moves the given action up one index.
        /// </summary>
        /// <param name="action">The action to move.</param>
        private void MoveActionUp(IAction action)
        {
            // The index comes from the list box items, which show m_MultiAction.Actions in order,
            // so it is the same as the index in the collection. For example, with three items,
            // moving index 2 up removes it and inserts it at 1. Index 0, or an action not in the
            // list (-1), leaves the list unchanged.
            int oldIndex = m_Actions.Items.IndexOf(action);
            if (oldIndex <= 0)
                return;
            m_MultiAction.Actions.RemoveAt(oldIndex);
            m_MultiAction.Actions.Insert(oldIndex - 1, action);
        }

        /// <summary>
        /// Moves the given action down one index.
        /// </summary>
        /// <param name="action">The action to move.</param>
        private void MoveActionDown(IAction action)
        {
            int oldIndex = m_Actions.Items.IndexOf(action);
            // The last item and an action not in the list (-1) are ignored. For example, with
            // three items, only indices 0 and 1 can move down.
            if (oldIndex >= m_Actions.Items.Count - 1 || oldIndex < 0)
                return;
            m_MultiAction.Actions.RemoveAt(oldIndex);
            m_MultiAction.Actions.Insert(oldIndex + 1, action);
        }

        /// <summary>
        /// Creates a new action using the new action dialog.
        /// </summary>
        private IAction CreateNewAction()
        {
            var dlg = new NewActionDialog();
            dlg.EventName = EventName;
            bool? result = dlg.ShowDialog();
            // Only an explicit false cancels. A null dialog result falls through and returns
            // whatever the dialog's Action holds.
            if (result == false)
                return null;

            return dlg.Action;
        }

        /// <summary>
        /// Appends a new action to the current action selection.
        /// </summary>
        private void AddNewActionAppend()
        {
            // No list is shown when there is no current multi-action, for example when a data item
            // has no conditions. Appending then does nothing.
            if (m_MultiAction == null)
                return;

            IAction action = CreateNewAction();
            if (action == null)
                return;

            m_MultiAction.Actions.Add(action);
        }

        /// <summary>
        /// Adds a new action to the current selected object.
        /// </summary>
        private void AddNewActionInsert()
        {
            // Insert needs a selected action to place the new action before it. Without a
            // selection it does nothing.
            if (m_Actions.SelectedIndex < 0)
                return;

            IAction action = CreateNewAction();
            if (action == null)
                return;

            // Inserting at the selected index puts the new action before the selected one. For
            // example, with index 1 selected, the new action becomes item 1 and the old item 1
            // moves to index 2.
            m_MultiAction.Actions.Insert(m_Actions.SelectedIndex, action);
        }

        /// <summary>
        /// Deletes the given action.
        /// </summary>
        /// <param name="action">Action to delete.</param>
        private void DeleteAction(IAction action)
        {
            m_MultiAction.Actions.Remove(action);
        }

        #endregion

        #region Event Handlers Actions

        /// <summary>
        /// Bound to the move up button of an action item.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_MoveActionUp_Click(object sender, RoutedEventArgs e)
        {
            // move clicked object (not selected object) up
            Point pos = Mouse.GetPosition(m_Actions);
            var actionClicked = m_ItemContainerHelper.GetDataObjectFromPoint(pos) as IAction;
            if (actionClicked == null)
                return;

            MoveActionUp(actionClicked);
        }

        /// <summary>
        /// Bound to the move down button of an action item.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_MoveActionDown_Click(object sender, RoutedEventArgs e)
        {
            // move clicked object (not selected object) down
            Point pos = Mouse.GetPosition(m_Actions);
            var actionClicked = m_ItemContainerHelper.GetDataObjectFromPoint(pos) as IAction;
            if (actionClicked == null)
                return;

            MoveActionDown(actionClicked);
        }

        /// <summary>
        /// Bound to the delete button of an action item.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_DeleteAction_Click(object sender, RoutedEventArgs e)
        {
            // delete clicked object (not selected object)
            Point pos = Mouse.GetPosition(m_Actions);
            var actionClicked = m_ItemContainerHelper.GetDataObjectFromPoint(pos) as IAction;
            if (actionClicked == null)
                return;

            DeleteAction(actionClicked);
        }
        #endregion

        #region Event Handlers Conditions
        /// <summary>
        /// Bound to the conditions list box New button.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_NewCondition_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new SelectConditionActionWindow();
            bool? result = dlg.ShowDialog();

            // A null dialog result counts as cancel here, the same as false.
            if ((result ?? false) == false)
               return;

            IConditionAction newConditionAction = new ConditionAction();
            newConditionAction.ConditionOperator = dlg.Condition;
            newConditionAction.ConditionValue = dlg.ConditionValue;
            MultiAction.Actions.Add(newConditionAction);
            // The new condition becomes current so that actions added next go into it.
            SetMultiAction(newConditionAction);
            m_ConditionListBox.SelectedItem = newConditionAction;
        }

        /// <summary>
        /// Bound to the conditions list box Edit button.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_EditCondition_Click(object sender, RoutedEventArgs e)
        {
            var currentCondition = m_ConditionListBox.SelectedItem as IConditionAction;
            if (currentCondition == null)
                return;

            var dlg = new SelectConditionActionWindow();
            dlg.ConditionValue = currentCondition.ConditionValue;
            dlg.Condition = currentCondition.ConditionOperator;
            bool? ok = dlg.ShowDialog();
            if ((ok ?? false) == false)
                return;

            currentCondition.ConditionOperator = dlg.Condition;
            currentCondition.ConditionValue = dlg.ConditionValue;

            // refresh the condition list so the edited condition is shown
            m_ConditionListBox.ItemsSource = null;
            m_ConditionListBox.ItemsSource = MultiAction.Actions;
            m_ConditionListBox.SelectedItem = currentCondition;
            SetMultiAction(currentCondition);
        }

        /// <summary>
        /// Bound to the conditions list box Delete button.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_DeleteCondition_Click(object sender, RoutedEventArgs e)
        {
            var currentCondition = m_ConditionListBox.SelectedItem as IConditionAction;
            if (currentCondition == null)
                return;

            // delete current condition selected in the condition list box
            MultiAction.Actions.Remove(currentCondition);

            // After a condition is removed, the action list switches to the first remaining
            // condition, or is cleared.
            PopulateMultiActions();
        }
        #endregion

        #region Context Menu Actions
        /// <summary>
        /// Bound to the "New Action" item context menu.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_NewActionContextMenu_Click(object sender, RoutedEventArgs e)
        {
            AddNewActionAppend();
        }

        /// <summary>
        /// Bound to the "Move Action Up" item context menu.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_MoveActionUpContextMenu_Click(object sender, RoutedEventArgs e)
        {
            var actionClicked = m_Actions.SelectedItem as IAction;
            if (actionClicked == null)
                return;

            MoveActionUp(actionClicked);
        }

        /// <summary>
        /// Bound to the "Move Action Down" item context menu.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_MoveActionDownContextMenu_Click(object sender, RoutedEventArgs e)
        {
            var actionClicked = m_Actions.SelectedItem as IAction;
            if (actionClicked == null)
                return;

            MoveActionDown(actionClicked);
        }

        /// <summary>
        /// Bound to the "New Action" button.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_NewAction_Click(object sender, RoutedEventArgs e)
        {
            AddNewActionAppend();
        }

        /// <summary>
        /// Bound to the "Insert New Action" item context menu.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_InsertActionContextMenu_Click(object sender, RoutedEventArgs e)
        {
            AddNewActionInsert();
        }

        /// <summary>
        /// Bound to the "Delete Action" item context menu.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void m_DeleteActionContextMenu_Click(object sender, RoutedEventArgs e)
        {
            var actionClicked = m_Actions.SelectedItem as IAction;
            if (actionClicked == null)
                return;

            DeleteAction(actionClicked);
        }
        #endregion

        private void m_ConditionListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var multiAction = this.m_ConditionListBox.SelectedItem as IMultiAction;
            // A cleared selection leaves the action list showing the previous condition.
            if (multiAction == null)
                return;

            SetMultiAction(multiAction);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
