/*
 * Holds the current project's transfer settings for a property page. The constructor copies the
 * overwrite mode, target password and zip password settings from the project, and the bound
 * properties let the page edit them. Validate checks each password pair, and ApplyChanges writes
 * the values back without checking anything itself, so Validate has to run first for the stored
 * values to have been checked. Turning a password option off clears its password and retype
 * fields. While an option is on, its pair must match and must not be both empty.
 */
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Transfer.Feature;
using TransferGUI.Utilities.Enums;

namespace Peldevio.ApplicationFramework.Transfer
{
    public class ProjectTransferPropertyPageViewModel : NotifyPropertyChanged
    {
        #region Private fields

        private readonly ILazy<ISystemGenerationService> m_SystemGenerationService;
        private readonly ILazy<IMessageBoxServiceIde> m_MessageBoxServiceIde;
        private readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityServiceIde;
        private OverwriteFilesEnum m_OverwriteFilesSetting;
        private bool m_IsPasswordEnabled;
        private bool m_IsRememberZipPasswordEnabled;
        private bool m_IsPasswordValid;
        private bool m_IsZipPasswordValid;
        private string m_Password;
        private string m_RetypePassword;
        private string m_ZipPassword;
        private string m_RetypeZipPassword;
        private IProject m_Project;

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves every dependency from the service container. The project manager is taken
        /// directly because the constructor reads its project at once, while the other services
        /// stay lazy until first used.
        /// </summary>
        public ProjectTransferPropertyPageViewModel()
            : this(ServiceContainerCF.GetService<IProjectManager>(),
                   ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(),
                   ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                   ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public ProjectTransferPropertyPageViewModel(IProjectManager projectManager, ILazy<ISystemGenerationService> systemGenerationService, ILazy<IMessageBoxServiceIde> messageBoxService, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            Assert.IsNotNull(systemGenerationService, "The value cannot be null");
            Assert.IsNotNull(messageBoxService, "The value cannot be null");

            m_SystemGenerationService = systemGenerationService;
            // The enable flags are set before the passwords. When a flag is false, its setter
            // blanks the matching pair, and the following lines then load the stored passwords, so
            // the stored values are shown either way.
            m_Project = projectManager.Project;
            IsPasswordEnabled = m_Project.IsPasswordEnableOnTarget;
            IsRememberZipPasswordEnabled = m_Project.IsRememberZipPasswordEnable;
            // The chained assignment puts the same stored value into both fields, so an untouched
            // page passes the match check.
            RetypePassword = Password = m_Project.TargetPasswordForTransfer;
            RetypeZipPassword = ZipPassword = m_Project.PasswordForZip;
            OverwriteFilesSetting = m_Project.OverwriteFilesOnTarget;
            m_MessageBoxServiceIde = messageBoxService;
            m_FeatureSecurityServiceIde = featureSecurityServiceIde;
        }

        #endregion

        #region Public properties

        public OverwriteFilesEnum OverwriteFilesSetting
        {
            get { return m_OverwriteFilesSetting; }
            set { SetAndFirePropertyChanged(() => OverwriteFilesSetting, ref m_OverwriteFilesSetting, value); }
        }

        public bool IsPasswordEnabled
        {
            get { return m_IsPasswordEnabled; }
            // The passwords are cleared before the flag itself changes, so listeners see the
            // emptied passwords first. Enabling leaves the existing text alone.
            set
            {
                if (!value)
                    Password = RetypePassword = string.Empty;

                SetAndFirePropertyChanged(() => IsPasswordEnabled, ref m_IsPasswordEnabled, value);
            }
        }

        public bool IsRememberZipPasswordEnabled
        {
            get { return m_IsRememberZipPasswordEnabled; }
            set
            {
                if (!value)
                    ZipPassword = RetypeZipPassword = string.Empty;

                SetAndFirePropertyChanged(() => IsRememberZipPasswordEnabled, ref m_IsRememberZipPasswordEnabled, value);
            }
        }

        public string Password
        {
            // The getter shows null as empty, but the validity checks and ApplyChanges read the
            // raw field, so a null value stays null there.
            get { return m_Password ?? string.Empty; }
            set { SetAndFirePropertyChanged(() => Password, ref m_Password, value); }
        }

        public string RetypePassword
        {
            get { return m_RetypePassword ?? string.Empty; }
            set { SetAndFirePropertyChanged(() => RetypePassword, ref m_RetypePassword, value); }
        }

        public string ZipPassword
        {
            get { return m_ZipPassword ?? string.Empty; }
            set { SetAndFirePropertyChanged(() => ZipPassword, ref m_ZipPassword, value); }
        }

        public string RetypeZipPassword
        {
            get { return m_RetypeZipPassword ?? string.Empty; }
            set { SetAndFirePropertyChanged(() => RetypeZipPassword, ref m_RetypeZipPassword, value); }
        }

        /// <summary>
        /// Recomputed from the raw fields on every read and cached in the field. The setter only
        /// raises a change notification with the given value, which the next read overwrites.
        /// string.Equals treats null and "" as different, so a null password against an empty
        /// retype counts as a mismatch.
        /// </summary>
        public bool IsPasswordValid
        {
            get
            {
                m_IsPasswordValid = string.Equals(m_Password, m_RetypePassword);
                return m_IsPasswordValid;
            }
            set { SetAndFirePropertyChanged(() => IsPasswordValid, ref m_IsPasswordValid, value); }
        }

        public bool IsZipPasswordValid
        {
            get
            {
                m_IsZipPasswordValid = string.Equals(m_ZipPassword, m_RetypeZipPassword);
                return m_IsZipPasswordValid;
            }
            set { SetAndFirePropertyChanged(() => IsZipPasswordValid, ref m_IsZipPasswordValid, value); }
        }

        [VNextGap(true, true)]
        public bool IsOverwriteChoiceSupported
        {
            // Passes this property's own PropertyInfo, which carries the VNextGap attribute, to
            // the system generation service. The overwrite choice counts as supported when that
            // service does not consider it a gap.
            get { return !m_SystemGenerationService.Value.IsSubjectConsideredGap(GetType().GetProperty(nameof(IsOverwriteChoiceSupported))); }
        }

        public bool IsTargetPasswordSupported
        {
            // Compares two fixed, different strings, so this is always true.
            get { return !"iX".Equals("vNext"); }
        }

        public bool IsRememberZipPassword
        {
            // The second operand compares two fixed, different strings and is always true, so the
            // result depends only on whether RememberZipPasswordFeature is activated.
            get { return m_FeatureSecurityServiceIde.Value.IsActivated<RememberZipPasswordFeature>() && !"iX".Equals("vNext"); }
        }

        #endregion

        #region Business logic

        /// <summary>
        /// Runs the target-password check first and stops if it fails, so at most one error box is
        /// shown per call.
        /// </summary>
        public bool Validate()
        {
            return ValidateAccidentalTransfer() && ValidateRememberZip();
        }

        public void ApplyChanges()
        {
            // Without a project nothing is written.
            if (m_Project == null)
                return;

            // Writes the raw fields, so a password that was never set goes back as null rather
            // than empty.
            m_Project.OverwriteFilesOnTarget = OverwriteFilesSetting;
            m_Project.IsPasswordEnableOnTarget = m_IsPasswordEnabled;
            m_Project.TargetPasswordForTransfer = m_Password;
            m_Project.IsRememberZipPasswordEnable = m_IsRememberZipPasswordEnabled;
            m_Project.PasswordForZip = m_ZipPassword;
        }

        private bool ValidateAccidentalTransfer()
        {
            // A mismatch is reported before emptiness. The empty check only fires when both fields
            // are empty, which also makes them match. Example: "" against "abc" gives the mismatch
            // message, while "" against "" gives the enter-password message.
            if (IsPasswordEnabled && !IsPasswordValid)
            {
                m_MessageBoxServiceIde.Value.Show(TextsIde.ProjectTransfer_PasswordDoNotMatch, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Abort);
                return false;
            }

            if (IsPasswordEnabled && string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(RetypePassword))
            {
                m_MessageBoxServiceIde.Value.Show(TextsIde.ProjectTransfer_EnterPassword, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Abort);
                return false;
            }

            return true;
        }

        private bool ValidateRememberZip()
        {
            // Same order as the target-password check: mismatch first, then both empty, each with
            // its own zip message.
            if (IsRememberZipPasswordEnabled && !IsZipPasswordValid)
            {
                m_MessageBoxServiceIde.Value.Show(TextsIde.ProjectTransfer_ZipPasswordDoNotMatch, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Abort);
                return false;
            }

            if (IsRememberZipPasswordEnabled && string.IsNullOrEmpty(ZipPassword) && string.IsNullOrEmpty(RetypeZipPassword))
            {
                m_MessageBoxServiceIde.Value.Show(TextsIde.ProjectTransfer_EnterZipPassword, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Abort);
                return false;
            }

            return true;
        }

        #endregion
    }
}
