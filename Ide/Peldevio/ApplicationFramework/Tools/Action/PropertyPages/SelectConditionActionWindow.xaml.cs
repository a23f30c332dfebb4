/*
 * A modal dialog in which the user picks a comparison operator, held as a CodeBinaryOperatorType,
 * and types a value for it. The window is its own DataContext, so its bindings resolve against its
 * own properties, and Condition changes are announced through the helper. OK validates and closes
 * with DialogResult true only if validation passes; Cancel closes with false. Callers read
 * Condition and ConditionValue once ShowDialog returns.
 */
using System;
using System.Windows;
using System.CodeDom;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Action.PropertyPages
{
    /// <summary>
    /// Interaction logic for SelectConditionActionWindow.xaml
    /// </summary>
    public partial class SelectConditionActionWindow : Window, INotifyPropertyChanged
    {
        #region  Constructors

        public SelectConditionActionWindow()
        {
            DataContext = this;
            // Created before InitializeComponent so that the PropertyChanged accessor can
            // subscribe during XAML loading.
            m_PropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            InitializeComponent();
            // Set after InitializeComponent so that bindings already in place receive the initial
            // operator, ValueEquality.
            Condition = CodeBinaryOperatorType.ValueEquality;

            Title = TextsIde.SelectConditionActionWindowTitle;
        }

        #endregion
        #region	Private Variables	...

        private CodeBinaryOperatorType m_Condition;

        private readonly NotifyPropertyChangedHelperCF m_PropertyChangedHelper;

        #endregion Private Variables

        #region Public Variables	...
        #region	Public Properties	...

        public CodeBinaryOperatorType Condition
        {
            get
            {
                return m_Condition;
            }
            set
            {
                // Equal values are ignored, so no redundant notification is raised.
                if (m_Condition == value)
                {
                    return;
                }
                m_Condition = value;
                m_PropertyChangedHelper.FirePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// Not field-backed and not notified: it reads and writes the text box directly, so it is
        /// usable only after InitializeComponent.
        /// </summary>
        public string ConditionValue
        {
            get
            {
                return m_ValueTextBox.Text;
            }
            set
            {
                m_ValueTextBox.Text = value;
            }
        }
        #endregion Public Properties

        #endregion	Public Variables	...
        #region	Private Methods	...

        /// <summary>
        /// IdentityEquality needs no value; any other operator needs at least one non-space
        /// character. For example, ValueEquality with the text "   " fails. When no message box
        /// service is registered, the input is accepted without showing a message.
        /// </summary>
        private bool ValidateInput()
        {
            if (Condition == CodeBinaryOperatorType.IdentityEquality ||
                !IsValueEmpty())
            {
                return true;
            }

            IMessageBoxServiceIde controlMessageBoxServiceIde = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

            if (controlMessageBoxServiceIde == null)
            {
                return true;
            }

            controlMessageBoxServiceIde.Show(TextsIde.SelectConditionActionWindow_TheValueCannotBeEmpty,
                                           TextsIde.Error,
                                           PeldevioMessageBoxButtons.OK,
                                           PeldevioMessageBoxIcon.Error,
                                           PeldevioDialogResult.OK);

            return false;
        }

        /// <summary>
        /// Only the space character counts as blank, so a value made only of tabs or newlines is
        /// treated as non-empty.
        /// </summary>
        private bool IsValueEmpty()
        {
            if (string.IsNullOrEmpty(ConditionValue))
            {
                return true;
            }
            else
            {
                for (int i = 0; i < ConditionValue.Length; i++)
                {
                    if (ConditionValue[i] != ' ')
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion	Private Methods

        #region	Event Handlers	...

        private void ArrangementOkButton_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateInput())
            {
                return;
            }
            // Setting DialogResult works only for a window opened with ShowDialog.
            DialogResult = true;
            Close();
        }

        private void ArrangementCancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        #endregion	Event Handlers

        #region Interface implementations

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_PropertyChangedHelper.PropertyChanged += value; }
            remove { m_PropertyChangedHelper.PropertyChanged -= value; }
        }
        #endregion
    }
}
