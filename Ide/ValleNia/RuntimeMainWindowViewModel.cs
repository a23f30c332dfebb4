/*
 * Runs a shorter install wizard over the same bootstrapper flow. Detection starts in the
 * constructor, and its completion picks pages by launch action, resume state, Windows version and
 * package state. The install set has a start page with licence and security panels whose Install
 * button plans the install directly, followed by execute, completion and failure pages. The
 * install command is enabled only once detection is complete and the licence terms are agreed. On
 * Windows 8.1 a missing hotfix leaves the user on the check page.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValleNia.Localization;
using ValleNia.Wizard;

namespace ValleNia
{
	public class RuntimeMainWindowViewModel : MainWindowBaseViewModel
	{
		public RuntimeMainWindowViewModel(ValleNiaApplication ba)
			: base(ba)
		{
			// Unlike the other view model's install command, this one carries a predicate, so
			// bound buttons follow CanExecuteInstallCommand.
			m_ExecuteInstallCommand = new RelayCommand(_ => OnExecuteInstallCommand(), _ => CanExecuteInstallCommand);
			BootstrapperApplication.Engine.Detect();
		}

		/// <summary>
		/// Uses the same branch order as the other view model, but the resume and default paths
		/// build LoadInstallSet's pages.
		/// </summary>
		protected override void BootstrapperDetectComplete(DetectCompleteEventArgs args, PackageState peldevioPackageState)
		{
			if (BootstrapperApplication.Command.Action == LaunchAction.Uninstall)
				LoadUninstallSet();
			else if (BootstrapperApplication.Command.Action == LaunchAction.Repair)
				LoadRepairSet();
			else if (BootstrapperApplication.Command.Resume == ResumeType.RebootPending ||
			         BootstrapperApplication.Command.Resume == ResumeType.Suspend)
			{
				//Fix for NC2-3419. Part 2
				BootstrapperApplication.Engine.Log(LogLevel.Verbose, "[Peldevio internal] Resuming installation after forced reboot");
				LoadInstallSet(); //Wizard pages must be set before the next method is called
				WizardInstallExecuteViewModel vm = WizardContent.FirstOrDefault(vm0 => vm0 is WizardInstallExecuteViewModel) as WizardInstallExecuteViewModel;
				GoToView(vm);
				BootstrapperApplication.Engine.Plan(LaunchAction.Install); // Don't call back otherwise we'll Detect after Plan and go back to prereq page
				ValleNiaApplication.IsInstallingBundle = true;
			}
			else if (IsWindows81 && !IsPackageStateObsoleteOrPresent)
			{
				LoadWin81VerifyHotfix();
			}
			else if ((IsWindows81OrLater || IsWindows10) && !IsPackageStateObsoleteOrPresent)
			{
				LoadPreInstallCheck();
			}
			else
			{
				LoadInstallSet();
			}

			base.BootstrapperDetectComplete(args, peldevioPackageState);
		}

		/// <summary>
		/// Moves back to the start page; this set has no properties page to reset.
		/// </summary>
		protected override void OnStartInstallCommand()
		{
			WizardStartViewModel vm = WizardContent.FirstOrDefault(vm0 => vm0 is WizardStartViewModel) as WizardStartViewModel;
			if (vm != null)
			{
				ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
				if (view != null)
					view.MoveCurrentTo(vm);
			}
		}

		/// <summary>
		/// Only a found hotfix leads on: the continuation appends the install set through the
		/// dispatcher, while a missing hotfix adds nothing and leaves the check page with only its
		/// Close button.
		/// </summary>
		private void LoadWin81VerifyHotfix()
		{
			var vm = new WizardWin81VerifyHotfixInstalledViewModel();
			vm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close, CloseWindowCommand));
			WizardContent.Add(vm);
			Task<bool> hotfixExistTask = vm.VerifyHotfixIsInstalledAsync(Windows81HotfixPrerequisitKb);
			hotfixExistTask.ContinueWith(hotfixInstalled =>
				{
					var isInstalled = hotfixInstalled.Result;
					if (isInstalled)
					    UIThreadLoadPreInstallCheck();
				}
				);
			hotfixExistTask.Start();
		}

        /// <summary>
        /// Call this method after Windows version verification
        /// </summary>
        private void LoadPreInstallCheck()
        {
            if (m_PeldevioPackageState == PackageState.Present)
                return;
            LoadInstallSet();
            // Runs VerifyInstallEnabled on the UI dispatcher and waits for it before returning.
            ValleNiaApplication.Dispatcher.Invoke(new Action(VerifyInstallEnabled));
        }

		private void LoadInstallSet()
		{
			// The start page also carries a security info panel, and its Install button goes
			// straight to execution, so no install properties are collected.
			var vm = new WizardStartViewModel(this, ApplicationTexts.Install){LicensePanel = new EulaConfirmViewModel(this), SecurityInfo = new SecurityInfoViewModel()};
			vm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Install, m_ExecuteInstallCommand));
			WizardContent.Add(vm);
			WizardInstallExecuteViewModel exec = new WizardInstallExecuteViewModel(BootstrapperApplication, null);
			WizardContent.Add(exec);

			// The Close button is passed through the constructor here rather than added
			// afterwards, and the launch option is hidden.
			var completedVm = new WizardCompleteViewModel(BootstrapperApplication, new Collection<WizardCommandViewModel>
				{
					new WizardCommandViewModel(ApplicationTexts.Close, CloseWindowCommand)
				});
			completedVm.IsLaunchVisible = false;
			WizardContent.Add(completedVm);

			var failureVm = new WizardInstallFailureViewModel(BootstrapperApplication, null);
			failureVm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close, CloseWindowCommand));
			WizardContent.Add(failureVm);
		}

		/// <summary>
		/// This set has no properties page, so nothing is applied before Plan is requested.
		/// </summary>
		private void OnExecuteInstallCommand()
		{
			WizardInstallExecuteViewModel vm = WizardContent.FirstOrDefault(vm0 => vm0 is WizardInstallExecuteViewModel) as WizardInstallExecuteViewModel;
			GoToView(vm);
			BootstrapperApplication.Engine.Plan(LaunchAction.Install); // Don't call back otherwise we'll Detect after Plan and go back to prereq page
			ValleNiaApplication.IsInstallingBundle = true;
		}

        private void UIThreadLoadPreInstallCheck()
        {
            ValleNiaApplication.Dispatcher.Invoke(new Action(LoadPreInstallCheck));
        }

		private bool CanExecuteInstallCommand
		{
			get
			{
				// For example, ticking the licence box before DetectComplete is set still leaves
				// Install disabled; both must be true.
				return DetectComplete && IsLicenseTermsAgreed;
			}
		}

		readonly RelayCommand m_ExecuteInstallCommand;
	}
}
