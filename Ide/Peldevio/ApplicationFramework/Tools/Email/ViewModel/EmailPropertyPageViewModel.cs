/*
 * Holds editable copies of an e-mail output device's settings for a property page and writes them
 * back only when they pass validation. The constructor gets the device from the device manager
 * service and loads each setting, turning numbers into text. The auth-mode and SSL-mode setters
 * derive IsPasswordEnabled and IsAdvancedEncryption. Validate checks the numeric texts and the
 * password pair in a fixed order, stops at the first failure, and copies every setting to the
 * device only when all checks pass. Most failures show a message box; a missing device or a bad
 * code page returns false silently.
 */
using JetBrains.Annotations;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Interface;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SecureMail;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Linq.Expressions;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.Email.ViewModel
{
	/// <summary>
	/// View model for the e-mail property page.
	/// </summary>
	public class EmailPropertyPageViewModel : NotifyPropertyChanged
	{
		#region Fields
		private readonly ILazy<IDeviceManagerService> vDeviceManagerService;
		private readonly ILazy<IMessageBoxServiceIde> vMessageBoxService;
		private string vFromName;
		private string vFromEmailAddress;
		private string vUserName;
		private string vPassword;
		private string vRetypePassword;
		private string vSMTPServerName;
		/// <summary>
		/// Port, code page, retry count and time interval are kept as text, so input that is not a
		/// number can still be shown; they are parsed and range-checked only in ValidateInput.
		/// </summary>
		private string vPortNumber;
		private string vCodePage;
		private string vSubject;
		private string vBodyText;
		private string vRetrySendingText;
		private string vTimeIntervalText;
		private bool vIsAdvancedEncryption;
		private bool vIsPasswordEnabled;
		private SMTPAuthMode vSelectedSMTPAuthMode;
		private SslEncryptionMode vSelectedmSslEncryptionMode;
		/// <summary>
		/// The device the constructor reads from and ValidateInput writes to; edits reach it only
		/// after validation succeeds.
		/// </summary>
		private readonly IEmailDevice vEmailDevice;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="EmailPropertyPageViewModel"/> class.
		/// </summary>
		public EmailPropertyPageViewModel()
			:
			this(ServiceContainerCF.GetServiceLazy<IDeviceManagerService>(),
			ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailPropertyPageViewModel"/> class.
        /// </summary>
        /// <param name="deviceManagerService">The device manager service.</param>
        /// <param name="messageBoxService">The message box service.</param>
        public EmailPropertyPageViewModel([NotNull] ILazy<IDeviceManagerService> deviceManagerService,
			[NotNull] ILazy<IMessageBoxServiceIde> messageBoxService)
		{
			Assert.IsNotNull(deviceManagerService, LoggingConstants.ArgumentNull);

			vDeviceManagerService = deviceManagerService;

			// Reading Value here resolves the device manager during construction rather than on
			// first use.
			vEmailDevice = vDeviceManagerService.Value.GetOutputDevice<IEmailDevice>();

			SMTPServerName = vEmailDevice.SMTPServer;
			IsAdvancedEncryption = vEmailDevice.AdvancedEncryption;
			BodyText = vEmailDevice.Body;
			PortNumber = vEmailDevice.Port.ToString();
			UserName = vEmailDevice.UserName;
			vMessageBoxService = messageBoxService;
			FromName = vEmailDevice.FromName;
			Assert.IsNotNull(messageBoxService, LoggingConstants.ArgumentNull);
			RetrySendingText = vEmailDevice.RetrySending.ToString();
			Subject = vEmailDevice.Subject;
			// If the device's auth mode is the zero value, this clears UserName, which was loaded
			// above, while Password and RetypePassword are loaded later and keep the device's
			// values.
			SelectedSMTPAuthMode = vEmailDevice.AuthMode;
			FromEmailAddress = vEmailDevice.FromEmailAddress;
			// This replaces the IsAdvancedEncryption value loaded from the device with one derived
			// from the SSL mode.
			SelectedmSslEncryptionMode = vEmailDevice.SslEncryptionMode;
			CodePage = vEmailDevice.CodePage.ToString();
			// Both password fields start equal, so TextMatch passes until the user edits one of
			// them.
			Password = RetypePassword = vEmailDevice.Password;
			TimeIntervalText = vEmailDevice.TimeInterval.ToString();
		}

		#region Public Properties
		/// <summary>
		/// Every string property returns empty instead of null, so validation and the device writes
		/// never get null from these getters.
		/// </summary>
		public string FromEmailAddress
		{
			get
			{
				return vFromEmailAddress ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => FromEmailAddress, ref vFromEmailAddress, value);
			}
		}

		public string FromName
		{
			get
			{
				return vFromName ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => FromName, ref vFromName, value);
			}
		}

		public string UserName
		{
			get
			{
				return vUserName ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => UserName, ref vUserName, value);
			}
		}

		public string Password
		{
			get
			{
					return vPassword ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => Password, ref vPassword, value);
			}
		}

		public string RetypePassword
		{
			get
			{
				return vRetypePassword ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => RetypePassword, ref vRetypePassword, value);
			}
		}

		public string SMTPServerName
		{
			get
			{
				return vSMTPServerName ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => SMTPServerName, ref vSMTPServerName, value);
			}
		}

		public string PortNumber
		{
			get
			{
				return vPortNumber ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => PortNumber, ref vPortNumber, value);
			}
		}

		public string CodePage
		{
			get
			{
				return vCodePage ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => CodePage, ref vCodePage, value);
			}
		}

		public string Subject
		{
			get
			{
				return vSubject ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => Subject, ref vSubject, value);
			}
		}

		public string BodyText
		{
			get
			{
				return vBodyText ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => BodyText, ref vBodyText, value);
			}
		}

		public string RetrySendingText
		{
            get
            {
                return vRetrySendingText ?? string.Empty;
            }
            set
			{
				SetAndFirePropertyChanged(() => RetrySendingText, ref vRetrySendingText, value);
			}
		}

		public string TimeIntervalText
		{
			get
			{
				return vTimeIntervalText ?? string.Empty;
			}
			set
			{
				SetAndFirePropertyChanged(() => TimeIntervalText, ref vTimeIntervalText, value);
			}
		}

		public bool IsAdvancedEncryption
		{
			get
			{
				return vIsAdvancedEncryption;
			}
			set
			{
				SetAndFirePropertyChanged(() => IsAdvancedEncryption, ref vIsAdvancedEncryption, value);
			}
		}

		public bool IsPasswordEnabled
		{
			get
			{
				return vIsPasswordEnabled;
			}
			set
			{
			    // The fields are cleared before the change is raised, so bound controls are
			    // already empty when IsPasswordEnabled turns false; clearing also happens when the
			    // value was already false.
			    if (!value)
			    {
			        UserName = Password = RetypePassword = string.Empty;
			    }
                SetAndFirePropertyChanged(() => IsPasswordEnabled, ref vIsPasswordEnabled, value);
			}
		}

		public SMTPAuthMode SelectedSMTPAuthMode
		{
			get
			{
				return vSelectedSMTPAuthMode;
			}
			set
			{
				SetAndFirePropertyChanged(() => SelectedSMTPAuthMode, ref vSelectedSMTPAuthMode, value);
                // The uint cast means any nonzero mode enables credentials, and the zero mode
                // disables them and clears the user name and both passwords.
                IsPasswordEnabled = (uint)SelectedSMTPAuthMode > 0;
			}
		}

		public SslEncryptionMode SelectedmSslEncryptionMode
		{
			get
			{
				return vSelectedmSslEncryptionMode;
			}
			set
			{
				SetAndFirePropertyChanged(() => SelectedmSslEncryptionMode,
				                          ref vSelectedmSslEncryptionMode, value);
                // Any nonzero SSL mode sets IsAdvancedEncryption to true, and the zero mode sets
                // it to false, so the flag follows every mode change.
                IsAdvancedEncryption = (uint)SelectedmSslEncryptionMode > 0;
            }
		}

		#endregion

        #region Methods

        public bool Validate()
        {
            return ValidateInput();
        }

        /// <summary>
        /// Checks run in this order: retry count, time interval, port, code page, password pair.
        /// The first failure returns false and leaves the device untouched.
        /// </summary>
        private bool ValidateInput()
        {
            // Returns false without showing a message.
            if (vEmailDevice == null)
            {
                return false;
            }

            if(!ValidateOutputTime(RetrySendingText, TextsIde.EmailPropertyPage_RetrySendingLabel))
            {
                return false;
            }

            if (!ValidateOutputTime(TimeIntervalText, TextsIde.EmailPropertyPage_TimeIntervalLabel))
            {
                return false;
            }

            int port;
            if (!ValidatePort(out port))
            {
                return false;
            }

            int codePage;
            if (!CodepageCheck(out codePage))
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive, so "abc" and "ABC" do not match.
            if (!TextMatch(Password, RetypePassword))
            {
                return false;
            }

            // Reached only when every check has passed; port and codePage come from the out values
            // of those checks.
            vEmailDevice.Port = port;
            vEmailDevice.FromEmailAddress = FromEmailAddress;

            // ValidateOutputTime has already parsed this text, so this gives the same non-negative
            // value.
            int.TryParse(TimeIntervalText, out var timeIntervalOut);
            vEmailDevice.TimeInterval = timeIntervalOut;

            vEmailDevice.AuthMode = SelectedSMTPAuthMode;
            vEmailDevice.AdvancedEncryption = IsAdvancedEncryption;
            vEmailDevice.SMTPServer = SMTPServerName;
            vEmailDevice.SslEncryptionMode = SelectedmSslEncryptionMode;
            vEmailDevice.FromName = FromName;

            // RetrySendingText was also checked above, so retrySending is the validated number.
            int.TryParse(RetrySendingText, out var retrySending);

            vEmailDevice.CodePage = codePage;
            vEmailDevice.Subject = Subject;
            vEmailDevice.UserName = UserName;
            vEmailDevice.Password = Password;
            vEmailDevice.Body = BodyText;
            vEmailDevice.RetrySending = retrySending;

            return true;
        }

        private bool ValidatePort(out int port)
        {
            // Non-numeric or overflowing text fails, and so does any negative number; "0" and "25"
            // are accepted.
            if (!int.TryParse(PortNumber, out port) || port < 0)
            {
                vMessageBoxService?.Value.Show(TextsIde.ThePortNumberMustBeAPositiveInteger, TextsIde.PortNumberError, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Warning, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Ok);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the text parses and Encoding.GetEncoding accepts the number.
        /// Otherwise codePage falls back to the UTF-8 code page (65001) and the method returns
        /// false without a message.
        /// </summary>
        private bool CodepageCheck(out int codePage)
        {
            try
            {
                if (int.TryParse(CodePage, out codePage))
                {
                    // The result is discarded; the call is made only so that an unsupported or
                    // out-of-range number throws into the catch.
                    Encoding.GetEncoding(codePage);
                }
                else
                {
                    codePage = Encoding.UTF8.CodePage;
                    return false;
                }
            }
            catch (Exception)
            {
                codePage = Encoding.UTF8.CodePage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// value is the field's label and appears in the error text. For example, "abc" makes
        /// int.Parse throw, "-5" parses below zero, and both show the error, while "0" passes.
        /// </summary>
        private bool ValidateOutputTime(string outTime, string value)
        {
            try
            {
                if (int.Parse(outTime) < 0)
                {
                    return ShowOutputTimeError(outTime, value);
                }
            }
            catch
            {
                // Catches format and overflow failures, for example "99999999999", which does not
                // fit in an int.
                return ShowOutputTimeError(outTime, value);
            }
            return true;
        }

        private bool ShowOutputTimeError(string outTime, string value)
        {
            // With no message box service the check still fails, just without showing anything.
            if (vMessageBoxService == null)
            {
                return false;
            }

            // The dialog title is the label followed by TextsIde.Error.
            vMessageBoxService.Value.Show(
                string.Format(TextsIde.TheInputValueMustBeAPositiveInteger, value), value + TextsIde.Error,
                PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Error, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Ok);

            return false;
        }

        private bool TextMatch(string text, string retypeText)
        {
            // Both getters return empty instead of null, so two untouched empty fields count as
            // matching.
            if (!string.Equals(text, retypeText))
            {
                ShowError(TextsIde.EmailPropertyPage_PasswordDoNotMatch);
                return false;
            }

            return true;
        }

        private void ShowError(string text)
        {
            // Shows the error with an Ok button, and the result is ignored; the caller returns
            // false on its own.
            vMessageBoxService.Value.Show(text, TextsIde.Error, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Cancel);
        }

        #endregion
    }
}
