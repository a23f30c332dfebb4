using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Action
{
    /// <summary>
    /// Lists the actions of the action service; picking one creates that action for the event and
    /// puts it in <see cref="Action"/>.
    /// </summary>
    public class ActionComboBox : System.Windows.Controls.ComboBox
    {
        #region Dependency Properties

        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            "EventName", typeof(string), typeof(ActionComboBox), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ActionProperty = DependencyProperty.Register(
            "Action", typeof(IAction), typeof(ActionComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnActionChanged));

        /// <summary>
        /// True while the bound action holds several actions (an <see cref="IMultiAction"/>); no single
        /// item is selected then.
        /// </summary>
        public static readonly DependencyProperty IsMultiActionProperty = DependencyProperty.Register(
            "IsMultiAction", typeof(bool), typeof(ActionComboBox), new FrameworkPropertyMetadata(false));

        #endregion

        #region Fields

        private bool m_Updating;

        #endregion

        #region Constructors

        public ActionComboBox()
        {
            ApplyActionOnSelection = true;
            DisplayMemberPath = "Name";
            IActionService actionService = ActionService;
            if (actionService != null)
            {
                ItemsSource = actionService.ActionInfos;
            }
        }

        #endregion

        #region Properties

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public IAction Action
        {
            get { return (IAction)GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }

        public bool IsMultiAction
        {
            get { return (bool)GetValue(IsMultiActionProperty); }
            set { SetValue(IsMultiActionProperty, value); }
        }

        /// <summary>
        /// When false, picking an item does not create the action; the owner calls
        /// <see cref="SelectAction"/> later.
        /// </summary>
        public bool ApplyActionOnSelection { get; set; }

        protected IActionService ActionService
        {
            get { return ServiceContainerCF.GetServiceSafe<IActionService>(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the selected action for <see cref="EventName"/>, sets it as <see cref="Action"/>,
        /// remembers it as recent and returns its editor. Returns null when nothing is selected.
        /// </summary>
        public virtual IActionEditor SelectAction()
        {
            IActionInfo actionInfo = SelectedItem as IActionInfo;
            IActionService actionService = ActionService;
            if (actionInfo == null || actionService == null)
            {
                return null;
            }

            Action = actionService.CreateAction(actionInfo.ActionName, EventName);
            actionService.AddRecentAction(actionInfo);
            return actionService.CreateActionEditor(actionInfo.ActionName);
        }

        #endregion

        #region Protected Methods

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (m_Updating || !ApplyActionOnSelection)
            {
                return;
            }

            IActionEditor editor = SelectAction();
            if (editor != null)
            {
                editor.Dispose();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the bound action as the selected item without creating it again.
        /// </summary>
        private static void OnActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ActionComboBox comboBox = (ActionComboBox)d;
            IAction action = e.NewValue as IAction;
            comboBox.IsMultiAction = action is IMultiAction;

            comboBox.m_Updating = true;
            try
            {
                comboBox.SelectedItem = action == null || comboBox.IsMultiAction || comboBox.ItemsSource == null
                    ? null
                    : comboBox.ItemsSource.OfType<IActionInfo>().FirstOrDefault(info => info.ActionName == action.Name);
            }
            finally
            {
                comboBox.m_Updating = false;
            }
        }

        #endregion
    }
}
