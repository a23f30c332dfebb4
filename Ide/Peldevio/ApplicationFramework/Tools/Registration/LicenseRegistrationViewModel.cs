/*
 * Drives the license registration dialog, where the user either enters a key to register the
 * product or, when the brand allows it, continues the trial. On load it reports any license status
 * other than KeyAdded or NonProductActivationKey. Continue trims the key and registers it through
 * the registration service, while a progress task stays open for at least two seconds; failing
 * LicenseResult values are mapped to message boxes. Closing goes through IsClosed, and _cancelExit
 * tells OnClosed whether the close was accepted or should shut the application down.
 * ProductFeature describes the product as a secured feature whose id and name come from the brand
 * service.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Diagnostics;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Registration
{
    internal sealed class LicenseRegistrationViewModel : NotifyPropertyChanged
    {
        private const int TickTimeInMs = 7358;
        private readonly IRegistrationService _registrationService;
        private readonly IMessageBoxServiceIde _messageBoxService;
        private readonly IInformationProgressService _informationProgressService;
        private readonly IBrandServiceIde _brand;
        private bool _isClosed;
        private readonly ICommand _trialTextLoadedCommand;
        private readonly ICommand _okCommand;
        private readonly ICommand _onLoadedCommand;
        private readonly ICommand _cancelCommand;
        private bool _registerProduct;
        private string _registrationCode;
        /// <summary>
        /// Lower bound for how long the activation progress task stays open, even when
        /// RegisterProduct returns sooner.
        /// </summary>
        private const int BlockingWindowMinTimeInMs = 2000;
        /// <summary>
        /// Set before any intended close so that OnClosed does not treat the window closing as a
        /// cancel and shut the application down.
        /// </summary>
        private bool _cancelExit;
        private readonly ICommand _closedCommand;

        public LicenseRegistrationViewModel() : this(ServiceContainerCF.GetService<IRegistrationService>(), ServiceContainerCF.GetService<IMessageBoxServiceIde>(), ServiceContainerCF.GetService<IInformationProgressService>(), ServiceContainerCF.GetService<IBrandServiceIde>())
        {
        }

        public LicenseRegistrationViewModel(IRegistrationService registrationService, IMessageBoxServiceIde messageBoxService, IInformationProgressService informationProgressService, IBrandServiceIde brand)
        {
            _registrationService = registrationService;
            _messageBoxService = messageBoxService;
            _informationProgressService = informationProgressService;
            _brand = brand;

            _trialTextLoadedCommand = new AutoDelegateCommand(OnTrialTextLoaded, ()=>true);
            _okCommand = new AutoDelegateCommand(Ok, CanOk);
            _onLoadedCommand = new DelegateCommand(OnLoaded, ()=>true);
            _cancelCommand = new DelegateCommand(OnCancel, ()=>true);
            _closedCommand = new DelegateCommand(OnClosed, ()=>true);

            // Registering is the default choice; ContinueTrial is derived as its inverse, so only
            // this one field is stored.
            RegisterProduct = true;
        }

        private void OnTrialTextLoaded()
        {
            // The same text decides RegistrationLinkVisible and is the target started here; with
            // no link configured nothing is started.
            var registrationUrl = TextsIde.RegistrationJumpLink;
            if (string.IsNullOrEmpty(registrationUrl))
                return;

            Process.Start(registrationUrl);
        }

        private void OnLoaded()
        {
            // Any status other than an added key or a key for another product is reported with the
            // invalid-license caption; for ErrorInSystemTime, ShowResult also cancels, which ends
            // the application.
            var licenseResult = _registrationService.ProductLicenseStatus;
            switch (licenseResult)
            {
                case LicenseResult.KeyAdded:
                case LicenseResult.NonProductActivationKey:
                    break;
                default:
                    ShowResult(licenseResult, TextsIde.Registration_InvalidLicenseCaption);
                    break;
            }
        }

        public bool RegistrationLinkVisible
        {
            get { return !String.IsNullOrEmpty(TextsIde.RegistrationJumpLink); }
        }
        public bool TrialRadioButtonVisible
        {
            get { return _brand.AllowTrialMode; }
        }

        public bool ContinueTrial
        {
            get { return !RegisterProduct; }
            set
            {
                // Setting the value it already has changes nothing; otherwise the change is stored
                // through RegisterProduct so both properties stay inverses.
                if (value == !RegisterProduct)
                    return;

                RegisterProduct = !value;
            }
        }

        public bool RegisterProduct
        {
            get { return _registerProduct; }
            set
            {
                SetAndFirePropertyChanged(() => RegisterProduct, ref _registerProduct, value);
            }
        }

        public string RegistrationKey
        {
            get { return _registrationCode; }
            set { SetAndFirePropertyChanged(() => RegistrationKey, ref _registrationCode, value); }
        }

        private void Ok()
        {
            // Trimmed before use so that surrounding whitespace is neither sent to the
            // registration service nor counted by CanOk.
            RegistrationKey = RegistrationKey?.Trim();
            if (RegisterProduct)
            {
                var ok = TryRegisterProduct();
                // A failed registration has already shown its message box; returning keeps the
                // dialog open for another attempt.
                if (!ok)
                    return;
            }

            // Choosing the trial closes the dialog only while the service does not report the
            // product as registered; otherwise the dialog stays open.
            if (ContinueTrial && _registrationService.IsProductRegistered)
                return;

            // The flag goes first so that the close raised through IsClosed is taken as accepted
            // rather than cancelled.
            _cancelExit = true;
            IsClosed = true;
        }

        private bool TryRegisterProduct()
        {
            LicenseResult licenseResult;
            var start = DateTime.Now;
            TimeSpan dt;
            using (var task = _informationProgressService.BeginTask(TextsIde.Registration_ActivatingProduct, false, isCancelable: true))
            {
                licenseResult = _registrationService.RegisterProduct(RegistrationKey);
                dt = DateTime.Now.Subtract(start);
                // Pads the time spent in the progress task to BlockingWindowMinTimeInMs: if
                // registration took 500 ms, the thread sleeps about 1500 ms more. dt is measured
                // again just before sleeping, and Math.Max keeps the sleep from going negative.
                if (dt.TotalMilliseconds < BlockingWindowMinTimeInMs)
                {
                    var millis = BlockingWindowMinTimeInMs;
                    dt = DateTime.Now.Subtract(start);
                    System.Threading.Thread.Sleep((int)Math.Max(0, millis - dt.TotalMilliseconds));
                }
            }

            // Success needs both an added key and the service then reporting the product as
            // registered; in the second failure case the current ProductLicenseStatus is shown
            // instead of the key result.
            if (licenseResult != LicenseResult.KeyAdded)
            {
                ShowResult(licenseResult, TextsIde.RegistrationFailedCaption);
                return false;
            }

            if (!_registrationService.IsProductRegistered)
            {
                var productLicenseStatus = _registrationService.ProductLicenseStatus;
                ShowResult(productLicenseStatus, TextsIde.RegistrationFailedCaption);
                return false;
            }
            return true;
        }

        private void ShowResult(LicenseResult keyResult, string errorCaption)
        {
            // Falls back to the generic validation error for KeyAdded and any other result not
            // listed below.
            var status = TextsIde.Registration_LicenseValidationError;

            switch (keyResult)
            {
                case LicenseResult.WrongKeyVersion:
                    status = TextsIde.Registration_ErrorDueToInvalidKey;
                    break;
                case LicenseResult.ErrorInSystemTime:
                    status = TextsIde.Registration_ErrorDueToTamperedSystemTime;
                    break;
                case LicenseResult.FingerprintFailed:
                    status = TextsIde.Registration_FingerprintFailed;
                    break;
                case LicenseResult.HardwareMismatch:
                    status = TextsIde.Registration_ErrorDueToHardwareMismatch;
                    break;
                case LicenseResult.FailedToConnectToTheLogOrLicenseServer:
                    status = TextsIde.Registration_ErrorDueToRemoteConnection;
                    break;
                case LicenseResult.ErrorInLicense:
                    status = TextsIde.Registration_ProductKeyActivationError;
                    break;
                case LicenseResult.LicenseServerError:
                    status = TextsIde.Registration_LicenseServerError;
                    break;
                case LicenseResult.NonProductActivationKey:
                    status = TextsIde.Registration_ErrorDueToValidKeyForUnknownProduct;
                    break;
            }
            _messageBoxService.Show(status, errorCaption);
            // A tampered system time cannot be resolved in the dialog: after the message, the
            // cancel command shuts the application down.
            if (keyResult == LicenseResult.ErrorInSystemTime)
                _cancelCommand.Execute(null);

        }

        public string TrialText
        {
            // Formats the remaining trial days into the TextsIde format text, reading them from
            // the service on each access.
            get { return string.Format(TextsIde.Registration_TrialText, _registrationService.TrialDaysRemaining); }
        }

        public ICommand RegistrationLinkCommand
        {
            get { return _trialTextLoadedCommand; }
        }

        public ICommand ContinueCommand
        {
            get { return _okCommand; }
        }

        public ICommand OnLoadedCommand
        {
            get { return _onLoadedCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand CloseCommand
        {
            get { return _closedCommand; }
        }

        public bool IsClosed
        {
            get { return _isClosed; }
            set
            {
                SetAndFirePropertyChanged(() => IsClosed, ref _isClosed, value);
            }
        }

        /// <summary>
        /// Continue is enabled when the trial was not chosen or has not expired, and then only if
        /// the trial is chosen or a non-empty key is entered. Example: trial chosen and expired
        /// gives false; registering with key "ABC" gives true; registering with an empty key gives
        /// false.
        /// </summary>
        private bool CanOk()
        {
            if (!ContinueTrial || !_registrationService.TrialExpired)
            {
                if (!RegisterProduct)
                    return true;
                if (!string.IsNullOrEmpty(RegistrationKey))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs when the window closes; any close not preceded by Ok or OnCancel setting
        /// _cancelExit is handled as a cancel.
        /// </summary>
        private void OnClosed()
        {
            if (!_cancelExit)
                OnCancel();
        }

        private void OnCancel()
        {
            _cancelExit = true;
            // Ends the whole application with exit code -123 rather than just closing the dialog.
            Application.Current.Shutdown(-123);
        }
    }

    /// <summary>
    /// The brand service is resolved lazily and read again on each access to ExternalId and
    /// FriendlyName.
    /// </summary>
    public class ProductFeature : SecuredFeature
    {
        private readonly ILazy<IBrandServiceIde> _brandService;

        public ProductFeature(ILazy<IBrandServiceIde> brandServiceIde) : base(false, true)
        {
            _brandService = brandServiceIde;
        }

        public ProductFeature()
            : this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
        {
        }

        protected override Guid InternalId => Guid.Empty;

        protected override int ExternalId => _brandService.Value.ProductFeatureId;

        protected override Core.Api.Feature.SecurityLevel RequiredSecurityLevel => Core.Api.Feature.SecurityLevel.False;

        protected override string FriendlyName => _brandService.Value.DetailedProductName;

        protected override string Description => string.Empty;

        protected override bool IsEssential => false;
    }
}
