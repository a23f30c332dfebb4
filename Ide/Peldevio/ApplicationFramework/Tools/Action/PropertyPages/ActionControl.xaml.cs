/*
 * Hosts an editor for one action inside a WPF user control and keeps it in step with the Action
 * dependency property. Each new Action value disposes the current editor, asks the action service
 * for an editor keyed by the action's name, gives it the action and shows its control in
 * m_EditorContainer, then raises PropertyChanged for "Action". The service is looked up on first
 * use and cached.
 */
using Core.Api;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Peldevio.ApplicationFramework.Tools.Action.PropertyPages
{
    /// <summary>
    /// Interaction logic for ActionControl.xaml
    /// </summary>
    public partial class ActionControl : DisposableUserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared with ActionComboBox through AddOwner in the static constructor, so both types use
        /// the same property identifier.
        /// </summary>
        public static readonly DependencyProperty EventNameProperty;
        public static readonly DependencyProperty ActionProperty;

        private WindowsFormsHost m_Wrapper;

        private IActionService m_ActionService;

        private IActionEditor m_ActionEditor;

        private readonly NotifyPropertyChangedHelperCF m_PropertyChangedHelper;

        private string m_EventDisplayName;

        static ActionControl()
        {
            EventNameProperty = ActionComboBox.EventNameProperty.AddOwner(typeof(ActionControl));
            FrameworkPropertyMetadata meta = new FrameworkPropertyMetadata(OnActionChanged);
            // The metadata callback makes each change of Action rebuild the editor; WPF calls it
            // only when the new value differs from the old one.
            ActionProperty = DependencyProperty.Register("Action", typeof(IAction), typeof(ActionControl), meta);
        }

        public ActionControl()
        {
            // Created before InitializeComponent so that the PropertyChanged accessor has a helper
            // to subscribe to even during XAML loading.
            m_PropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            this.InitializeComponent();
        }

        public ActionControl(string eventName, string eventDisplayName)
            : this()
        {
            EventName = eventName;
            EventDisplayName = eventDisplayName;
        }

        /// <summary>
        /// Field-backed only; unlike EventName it is not a dependency property and raises no change
        /// notification.
        /// </summary>
        public string EventDisplayName
        {
            get { return m_EventDisplayName; }
            set { m_EventDisplayName = value; }
        }

        /// <summary>
        /// Looked up once and cached; if the lookup yields null, it is tried again on the next
        /// access.
        /// </summary>
        private IActionService Service
        {
            get
            {
                if (m_ActionService == null)
                {
                    m_ActionService = ServiceContainerCF.GetService<IActionService>();                    
                }
                return m_ActionService;
            }
        }
        public string EventName
        {
            get { return GetValue(EventNameProperty) as string; }
            set { SetValue(EventNameProperty, value); }
        }

        public IAction Action
        {
            get { return GetValue(ActionProperty) as IAction; }
            set { SetValue(ActionProperty, value); }
        }

        /// <summary>
        /// Computed on each read: the service's action info name for Action.Name, else Action.Name
        /// itself, else an empty string when no action is set.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (Action == null)
                {
                    return string.Empty;
                }
                IActionInfo actionInfo = Service.GetActionInfo(Action.Name);
                return actionInfo != null ? actionInfo.Name : Action.Name;                
            }
        }

        /// <summary>
        /// A null editor leaves the container's current content untouched.
        /// </summary>
        private void SetEditor(IActionEditor editor)
        {
            if (editor == null)
            {
                return;
            }
            m_EditorContainer.Content = editor.Control;
        }

        /// <summary>
        /// The old editor is disposed before a new one is created, so at most one editor is alive.
        /// If Action is null or the service has no editor for its name, the container stays empty.
        /// </summary>
        private void OnValueChanged()
        {
            ClearEditor();

            if (Action == null)
            {
                return;
            }
           
            m_ActionEditor = Service.CreateActionEditor(Action.Name);
            if (m_ActionEditor == null)
            {
                return;
            }
            m_ActionEditor.Action = Action;
            SetEditor(m_ActionEditor);

        }

        private static void OnActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ActionControl com = (ActionControl)d;
            com.OnValueChanged();
            com.m_PropertyChangedHelper.FirePropertyChanged("Action");
        }


        /// <summary>
        /// The implicit conversion means every IActionEditor is IDisposable. Content is detached
        /// before disposal so the container never shows a disposed control. The field is then
        /// nulled so a later call, such as from Dispose, does nothing.
        /// </summary>
        private void ClearEditor()
        {
            IDisposable disposable = m_ActionEditor;
            if (disposable == null)
            {
                return;
            }
            m_EditorContainer.Content = null;
            disposable.Dispose();
            m_ActionEditor = null;
        }

        /// <summary>
        /// The editor and wrapper are released only when disposing is true; base cleanup runs
        /// either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearEditor();
                if (m_Wrapper != null)
                {
                    m_Wrapper.Dispose();
                    m_Wrapper = null;
                }
            }

            base.Dispose(disposing);
        }
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_PropertyChangedHelper.PropertyChanged += value; }
            remove { m_PropertyChangedHelper.PropertyChanged -= value; }
        }

    }
}
