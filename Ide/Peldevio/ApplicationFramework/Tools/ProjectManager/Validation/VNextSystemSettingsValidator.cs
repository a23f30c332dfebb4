/*
 * A project validator exported through MEF that shows a dialog saying system settings are no
 * longer supported. The dialog's DialogResult follows the view model's ResultState through a
 * PropertyChanged handler. If the user did not suppress the build error, a compiler error is added
 * to the error list. Otherwise the project's DoShowErrorUnsupportedSystemSettings flag is cleared
 * and the project root is marked dirty.
 */
using System;
using System.ComponentModel.Composition;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    [Export(typeof(IProjectValidator))]
    internal sealed class VNextSystemSettingsValidator : ProjectValidatorBase
    {
        private readonly ILazy<IProjectManager> projectManagerLazy;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxServiceIdeLazy;
        private readonly ILazy<IErrorListService> errorListServiceLazy;


        /// <summary>
        /// The services are resolved lazily from ServiceContainerCF, so none of them is fetched
        /// until validation uses it.
        /// </summary>
        public VNextSystemSettingsValidator()
            : this(
                ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>())
        { }

        public VNextSystemSettingsValidator(
            ILazy<IProjectManager> projectManagerLazy,
            ILazy<IMessageBoxServiceIde> messageBoxServiceIdeLazy,
            ILazy<IErrorListService> errorListServiceLazy)
        {
            Assert.IsNotNull(projectManagerLazy, nameof(projectManagerLazy));
            Assert.IsNotNull(messageBoxServiceIdeLazy, nameof(messageBoxServiceIdeLazy));
            Assert.IsNotNull(errorListServiceLazy,nameof(errorListServiceLazy));

            this.projectManagerLazy = projectManagerLazy;
            this.messageBoxServiceIdeLazy = messageBoxServiceIdeLazy;
            this.errorListServiceLazy = errorListServiceLazy;
        }

        public override bool Validate()
        {
            // The result of DoLightValidation is ignored, so Validate returns true whatever the
            // user chose.
            DoLightValidation();
            return true;
        }

   

        private static void ExtractDialogResultBasedOnButtonClicked(PropertyChangedEventArgs e, SettingNoLongerSupportedDialogViewModel settingNoLongerSupportedDialogViewModel, SettingNoLongerSupportedDialog settingNoLongerSupportedDialog)
        {
            // Only ResultState changes are copied. In WPF, setting DialogResult closes a window
            // that was opened with ShowDialog.
            if (string.Equals(e.PropertyName, nameof(SettingNoLongerSupportedDialogViewModel.ResultState)))
            {
                settingNoLongerSupportedDialog.DialogResult = settingNoLongerSupportedDialogViewModel.ResultState;
            }
        }

        private bool DoLightValidation()
        {
            SettingNoLongerSupportedDialogViewModel settingNoLongerSupportedDialogViewModel
                = CreateSettingNoLongerSupportedDialogViewModel();
            SettingNoLongerSupportedDialog settingNoLongerSupportedDialog = new SettingNoLongerSupportedDialog
            {
                DataContext = settingNoLongerSupportedDialogViewModel
            };

            ((INotifyPropertyChanged)settingNoLongerSupportedDialogViewModel).PropertyChanged
                += (s, e)
                    => ExtractDialogResultBasedOnButtonClicked(e, settingNoLongerSupportedDialogViewModel, settingNoLongerSupportedDialog);
            messageBoxServiceIdeLazy.Value.ShowWpfDialog(settingNoLongerSupportedDialog);

            // The view model is read after ShowWpfDialog returns, so this relies on the dialog
            // having been answered by then.
            if (!settingNoLongerSupportedDialogViewModel.IsBuildErrorSuppressed)
            {

                errorListServiceLazy.Value.AddNewCompilerError(TextsIde.SystemSettingsNoLongerSupported, false);
                return false;
            }
            // Clearing this flag and then marking the project root dirty records the suppression
            // in the project.
            projectManagerLazy.Value.Project.DoShowErrorUnsupportedSystemSettings = false;

            projectManagerLazy.Value.Project.SetProjectRootDirty();

            return true;

        }



        /// <summary>
        /// Builds the dialog's view model from six fixed resource texts.
        /// </summary>
        private static SettingNoLongerSupportedDialogViewModel CreateSettingNoLongerSupportedDialogViewModel()
        {
            return new SettingNoLongerSupportedDialogViewModel(
                TextsIde.UnsupportedSystemSettings,
                TextsIde.SystemSettingsNoLongerSupportedInThisVersion,
                TextsIde.ForMoreInformationPleaseClickInTheLinkBelow,
                TextsIde.SystemSettings,
                TextsIde.TopicB9C46624ADF8F5B8,
                TextsIde.ShowBuildErrorAboutUnsupportedSystemSettings
            );
        }
    }
}
