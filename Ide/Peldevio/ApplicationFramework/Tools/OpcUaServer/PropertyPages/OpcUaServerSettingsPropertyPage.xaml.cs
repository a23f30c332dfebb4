/*
 * Code-behind for the OPC UA server settings property page, which validates and saves the view
 * model's settings. Validate runs the view model's own checks and then a password rule. That rule
 * applies only when the server is enabled and anonymous login is off. The values are saved only
 * after these checks pass. Two UI handlers toggle the node-ID checkbox from its label and notify
 * the view model about key presses in the password box.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CommonPropertyPages;
using Peldevio.ApplicationFramework.Tools.OpcUaServer.ViewModel;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer.PropertyPages
{
    public partial class OpcUaServerSettingsPropertyPage : ServerPropertyPage
    {
        private readonly OpcUaServerSettingsPropertyPageViewModel _opcUaServerSettingsPropertyPageViewModel;
        private readonly IMessageBoxServiceIde _messageBoxService;

        /// <summary>
        /// Chains to the other constructor first, so the message box service is stored before the
        /// view is built.
        /// </summary>
        public OpcUaServerSettingsPropertyPage():this(ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>())
        {
            InitializeComponent();

            // Expects the DataContext to hold the settings view model after InitializeComponent,
            // otherwise the cast throws InvalidCastException.
            _opcUaServerSettingsPropertyPageViewModel = (OpcUaServerSettingsPropertyPageViewModel)DataContext;
        }

        public OpcUaServerSettingsPropertyPage(IMessageBoxServiceIde messageBoxService)
        {
            _messageBoxService = messageBoxService;
        }


        /// <summary>
        /// Any failed check returns false before SaveValues, so nothing is saved. A disabled server
        /// skips the password rule.
        /// </summary>
        public override bool Validate()
        {
            if (!_opcUaServerSettingsPropertyPageViewModel.Validate())
                return false;

            if (!_opcUaServerSettingsPropertyPageViewModel.IsOpcUaServerEnabled)
                return _opcUaServerSettingsPropertyPageViewModel.SaveValues();

            if (!IsPasswordTheSame())
               return false;

            return _opcUaServerSettingsPropertyPageViewModel.SaveValues();
        }

        private bool IsPasswordTheSame()
        {
            // Passes the result of IsPasswordDirty through unchanged.
            if(!IsPasswordDirty())
                return false;

            return true;
        }

        private bool IsPasswordDirty()
        {
            // Anonymous login needs no password, so the password fields are not checked.
            if (_opcUaServerSettingsPropertyPageViewModel.AllowAnonymousLogin)
                return true;

            // An empty or whitespace-only password, or one the view model marks invalid, fails
            // with a warning box.
            if (String.IsNullOrWhiteSpace(_opcUaServerSettingsPropertyPageViewModel.Password) || !_opcUaServerSettingsPropertyPageViewModel.IsPasswordValid)
            {
                ShowInvalidPasswordMessage();
                return false;
            }

            return true;
}

        private void ShowInvalidPasswordMessage()
        {
            var caption = String.Format(TextsIde.InvalidUserInput_MessageBoxTitleFormat, TextsIde.Error);
            var messageText = TextsIde.InvalidPasswordMessage;
            // If the message box service is absent, no message appears, but validation still
            // fails.
            _messageBoxService?.Show(messageText, caption, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Ok);
        }

        private void TextBlock_OnMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Clicking the label toggles the checkbox; a null IsChecked stays null.
            m_PublishTagNameAsNodeIdCheckbox.IsChecked = !m_PublishTagNameAsNodeIdCheckbox.IsChecked;
        }

        private void PasswordBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {                                   
            // The preview event runs before the box handles the key. The reset hook is called only
            // when a stored password exists and the view model does not report it dirty.
            if (_opcUaServerSettingsPropertyPageViewModel.IsPasswordSet)
            {
                if(!_opcUaServerSettingsPropertyPageViewModel.IsPasswordDirty)
                    _opcUaServerSettingsPropertyPageViewModel.OnResetPasswordIsDirty();
            }
        }
    }
}
