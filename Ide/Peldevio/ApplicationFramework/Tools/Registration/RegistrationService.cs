/*
 * Decides at startup whether the product may run, and answers licensing queries for the rest of
 * the IDE. A product counts as registered when the offline key stored in the registry passes
 * KeyValidator, or else when the license system reports the brand's product feature as activated.
 * Demo status and the trial clock come from the registry handler. Once registered as a tool, the
 * service publishes itself as IRegistrationService and runs the startup check, which exits an
 * expired demo and opens the registration window for an unregistered full install. Registry values
 * are read again on every property access.
 */
using System;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Windows;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.MessageBox;

using Peldevio.ApplicationFramework.License.Api;
using LicenseResult = Peldevio.ApplicationFramework.Interfaces.LicenseResult;
using LicenseResultCommon = Peldevio.ApplicationFramework.License.Api.LicenseResult;

namespace Peldevio.ApplicationFramework.Tools.Registration
{
    /// <summary>
    /// This is the primary class for interacting with the registration.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(MessageBoxToolIde), typeof(UpdateManager.UpdateManager))]
    public partial class RegistrationService : ToolBaseIde, IRegistrationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RegistrationService));

        /// <summary>
        /// Length of the trial in whole days, counted from the start date the registry handler
        /// reports.
        /// </summary>
        private const int TRIAL_DAYS = 30;

        private readonly ILazy<IBrandServiceIde> _brandServiceIde;
        private readonly IRegistryKeyLicenseHandler _registryKeyLicenseHandler;

        private readonly ILicenseSystemHandler _licenseSystemHandler;

        #region Construction and Initialization

        /// <summary>
        /// Default wiring. The brand service is resolved lazily, so it is first needed only when
        /// the product feature id is read.
        /// </summary>
        public RegistrationService()
            : this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>(), new LicenseSystemFactory().Create(), new RegistryKeyLicenseHandler())
        { }

        public RegistrationService(ILazy<IBrandServiceIde> brandServiceIde, ILicenseSystemHandler licenseSystemHandler, IRegistryKeyLicenseHandler registryKeyLicenseHandler)
        {
            Name = "RegistrationService";

            _licenseSystemHandler = licenseSystemHandler;
            _brandServiceIde = brandServiceIde;
            // From construction on, messages raised by the license system go into this class's
            // log.
            _licenseSystemHandler.LogEvent += HandleLogEvent;

            _registryKeyLicenseHandler = registryKeyLicenseHandler;
        }


        /// <summary>
        /// Entries that carry an exception are logged as errors together with it; all others are
        /// logged as warnings.
        /// </summary>
        private void HandleLogEvent(object sender, LogEventArgs args)
        {
            if (args.Exception != null)
            {
                Log.Error(args.Message, args.Exception);
            }
            else
            {
                Log.Warn(args.Message);
            }
        }


        protected override void RegisterServices()
        {
            // The service is published first, so it is already in the container while the startup
            // check runs and while its modal window is open.
            base.RegisterService<IRegistrationService>(this);

            RegisterInstance();
        }

        /// <summary>
        /// Outcomes: a demo key whose trial is used up shows a message and ends the process. A
        /// non-demo install without a valid offline key or activation gets the modal registration
        /// window. A demo still in its trial, or a registered install, continues without
        /// interruption.
        /// </summary>
        private void RegisterInstance()
        {
            InitializeState();

            if (IsDemo && TrialExpired)
            {
                ForceTrialExpired();
                return;
            }

            if (!IsDemo && !IsProductRegistered)
            {
                ShowRegistrationWindow();
            }
        }

        private void ForceTrialExpired()
        {
            Log.Info("Force trial expired");

            // The message box service may be absent; in that case the process exits without
            // showing a message.
            var messageBoxService = GetServiceSafe<IMessageBoxServiceIde>();
            if (messageBoxService != null)
                messageBoxService.Show(string.Empty, TextsIde.RegistrationService_TrialExpired, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.Cancel);
            // Ends the process with exit code 0 whether or not a message could be shown.
            Environment.Exit(0);
        }

        #endregion

        #region IRegistrationService Public API

        /// <summary>
        /// Whole days left: a start date in the future gives 0. Otherwise the result is 30 minus
        /// the elapsed days truncated, clamped at 0. For example, a start 10.7 days ago gives
        /// (int)10.7 = 10, so 20 days remain; 30 or more days gives 0.
        /// </summary>
        protected virtual int TrialDaysRemaining
        {
            get
            {
                var trialStart = _registryKeyLicenseHandler.GetTrialStart();
                var today = DateTime.Now;
                if (trialStart > today)
                {
                    return 0;
                }

                var timeSpan = today - trialStart;
                var daysRemaining = TRIAL_DAYS - (int)timeSpan.TotalDays;
                if (daysRemaining <= 0)
                {
                    return 0;
                }

                return daysRemaining;
            }
        }

        /// <summary>
        /// True only when the stored key passes the demo validator, whose seed has "demokey"
        /// appended.
        /// </summary>
        protected virtual bool IsDemo
        {
            get
            {
                var key = _registryKeyLicenseHandler.LoadKey();
                return _registryKeyLicenseHandler.IsValidDemoKey(key);
            }
        }

        protected virtual bool IsProductRegistered
        {
            get
            {
                return ProductLicenseStatus == LicenseResult.ProductKeyAndActivationOK;
            }
        }

        /// <summary>
        /// The product's basic license status.
        /// </summary>
        private LicenseResult ProductLicenseStatus
        {
            // The stored offline key is checked first. Only when it fails is the license system
            // queried for the brand's product feature, so the status can be any of that system's
            // mapped results.
            get
            {
                if (IsRegistrationKeyValid())
                    return LicenseResult.ProductKeyAndActivationOK;
                else
                    return GetServiceLicenseStatus();
            }
        }

        private IImportProductSettings Settings
        {
            get { return Tools.Settings.ImportProductSettings.Instance; }
        }

        private LicenseResult GetServiceLicenseStatus()
        {
            return GetLicenseResult(_brandServiceIde.Value.ProductFeatureId);
        }

        /// <summary>
        /// Asks the license system only; the offline key plays no part in per-feature checks.
        /// </summary>
        private bool IsRegistered(int featureId)
        {
            return GetLicenseResult(featureId) == LicenseResult.ProductKeyAndActivationOK;
        }

        private LicenseResult GetLicenseResult(int featureId)
        {
            var licenseResult = _licenseSystemHandler.IsRegistered(featureId);
            return ConvertResult(licenseResult);
        }

        private bool IsRegistrationKeyValid()
        {
            var key = _registryKeyLicenseHandler.LoadKey();
            return _registryKeyLicenseHandler.IsValidKey(key);
        }

        /// <summary>
        /// Formatted license information.
        /// </summary>
        protected virtual string LicenseInformation
        {
            get
            {
                var key = _registryKeyLicenseHandler.LoadKey();
                // Uses the same two sources as ProductLicenseStatus, in the same order. An
                // unlicensed install then reports either expiry or the days left, formatted into
                // the localized text.
                if (_registryKeyLicenseHandler.IsValidKey(key) || (GetServiceLicenseStatus() == LicenseResult.ProductKeyAndActivationOK))
                {
                    return TextsIde.RegistrationService_ProperlyLicensed;
                }
                if (TrialExpired)
                {
                    return TextsIde.RegistrationService_TrialExpired;
                }
                return string.Format(TextsIde.RegistrationService_TrialDaysLeft, TrialDaysRemaining);
            }
        }

        /// <summary>
        /// Shows the registration window.
        /// </summary>
        protected virtual void ShowRegistrationWindow()
        {
            // Saved so it can be put back once the dialog has closed.
            var oldShutdownMode = Application.Current.ShutdownMode;

            // Setting the shutdown mode will make sure the registration window does not kill the app
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            var registrationWindow = new LicenseRegistrationWindow();
            // Blocks until the user closes the window.
            registrationWindow.ShowDialog();

            // If restoring the mode throws InvalidOperationException, the error is logged and the
            // method returns normally.
            try
            {
                Application.Current.ShutdownMode = oldShutdownMode;
            }
            catch (InvalidOperationException ioe)
            {
                Log.Error(ioe.Message, ioe);
            }
        }

        /// <summary>
        /// Registers the product with either an offline or online registration key.
        /// </summary>
        protected virtual LicenseResult RegisterProduct(string key)
        {
            // A key that passes offline validation is stored in the current user's registry and
            // succeeds without contacting any server.
            if (_registryKeyLicenseHandler.IsValidKey(key))
            {
                _registryKeyLicenseHandler.SaveKey(key);
                return LicenseResult.ProductKeyAndActivationOK;
            }

            // Else try to register with online key server
            var licenseResult = _licenseSystemHandler.ActivateOnLicenseServer(key);
            // The license system's result is mapped onto this assembly's LicenseResult; a value
            // with no mapping throws ArgumentException.
            return ConvertResult(licenseResult);
        }

        /// <summary>
        /// Returns true if the trial has expired.
        /// </summary>
        protected virtual bool TrialExpired
        {
            get { return (TrialDaysRemaining <= 0); }
        }

        protected virtual bool IsBuildEnabled
        {
            // Building is always allowed during the trial; after it expires, only a registered
            // product may build.
            get { return TrialExpired ? IsProductRegistered : true; }
        }
        #endregion

        /// <summary>
        /// Maps each license-system result to the interface value of the same name. Any value added
        /// to the license system's enum needs a case here, or the default branch throws.
        /// </summary>
        private static LicenseResult ConvertResult(LicenseResultCommon result)
        {
            LicenseResult newResult;
            switch (result)
            {
                case LicenseResultCommon.ProductKeyAndActivationOK:
                    newResult = LicenseResult.ProductKeyAndActivationOK;
                    break;
                case LicenseResultCommon.ProductKeyOkAndActivationPending:
                    newResult = LicenseResult.ProductKeyOkAndActivationPending;
                    break;
                case LicenseResultCommon.ProductKeyOkAndNoActivation:
                    newResult = LicenseResult.ProductKeyOkAndNoActivation;
                    break;
                case LicenseResultCommon.SerialAndActivationPending:
                    newResult = LicenseResult.SerialAndActivationPending;
                    break;
                case LicenseResultCommon.SerialNeedsToBeReactivating:
                    newResult = LicenseResult.SerialNeedsToBeReactivating;
                    break;
                case LicenseResultCommon.SerialOkAndNoActivation:
                    newResult = LicenseResult.SerialOkAndNoActivation;
                    break;
                case LicenseResultCommon.SerialAndForceUpgradeActivationPending:
                    newResult = LicenseResult.SerialAndForceUpgradeActivationPending;
                    break;
                case LicenseResultCommon.InvalidSerial:
                    newResult = LicenseResult.InvalidSerial;
                    break;
                case LicenseResultCommon.LicenseServerNotFound:
                    newResult = LicenseResult.LicenseServerNotFound;
                    break;
                case LicenseResultCommon.LicenseServerAccessFailed:
                    newResult = LicenseResult.LicenseServerAccessFailed;
                    break;
                case LicenseResultCommon.MissingRegistrationKey:
                    newResult = LicenseResult.MissingRegistrationKey;
                    break;
                default:
                    throw new ArgumentException(string.Format("Unknown LicenseResult value: {0}", result), "result");
            }
            return newResult;
        }

        #region IRegistrationService Member

        /// <summary>
        /// The explicit interface members forward to the protected virtual ones, so overrides in a
        /// subclass also change what interface callers see.
        /// </summary>
        void IRegistrationService.ShowRegistrationWindow()
        {
            this.ShowRegistrationWindow();
        }

        bool IRegistrationService.IsProductRegistered
        {
            get { return this.IsProductRegistered; }
        }

        bool IRegistrationService.IsRegistered(int featureId)
        {
            return IsRegistered(featureId);
        }

        ApplicationFramework.Interfaces.LicenseResult IRegistrationService.ProductLicenseStatus
        {
            get { return ProductLicenseStatus; }
        }

        ApplicationFramework.Interfaces.LicenseResult IRegistrationService.RegisterProduct(string key)
        {
            return RegisterProduct(key);
        }

        int IRegistrationService.TrialDaysRemaining
        {
            get { return TrialDaysRemaining; }
        }

        bool IRegistrationService.TrialExpired
        {
            get { return TrialExpired; }
        }

        string IRegistrationService.LicenseInformation
        {
            get { return LicenseInformation; }
        }

        bool IRegistrationService.IsDemo
        {
            get { return IsDemo; }
        }

        bool IRegistrationService.IsBuildEnabled
        {
            get { return IsBuildEnabled; }
        }

        #endregion
    }
}
