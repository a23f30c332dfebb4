/*
 * Drives the installer wizard for a WiX bootstrapper. The constructor starts detection, and when
 * detection completes, the launch action, resume state, Windows version and package state decide
 * which pages go into WizardContent. The main path adds start, properties, execute, completion and
 * failure pages in that order. Pages are switched by moving the current item of WizardContent's
 * default collection view or by calling GoToView. On Windows 8.1 a hotfix check runs as a task
 * first, and its continuation sends page changes back through the UI dispatcher.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValleNia.Wizard;
using ValleNia.Localization;

namespace ValleNia
{
	public class MainWindowViewModel : MainWindowBaseViewModel
	{
		public MainWindowViewModel(BootstrapperApplication ba)
			: base(ba)
		{
			// Has no can-execute predicate, so it is always enabled; it is set before Detect is
			// called, so it exists by the time detection completion builds the pages that
			// reference it.
			m_ExecuteInstallCommand = new RelayCommand(_ => OnExecuteInstallCommand());
			// Only RebootPending is tagged "Resume" in the log; a Suspend resume is logged as N/A,
			// although BootstrapperDetectComplete still treats it as a resume.
			BootstrapperApplication.Engine.Log(LogLevel.Verbose, $"Command.Resume = {BootstrapperApplication.Command.Resume} [{((BootstrapperApplication.Command.Resume == ResumeType.RebootPending) ? "Resume" : "N/A")}]");
			BootstrapperApplication.DetectBegin += (o, e) => DebugMessage = "Detect begin";
			BootstrapperApplication.Engine.Detect();
		}

		/// <summary>
		/// Branches are tested in order, so an explicit Uninstall or Repair action wins over a
		/// pending resume, and a resume wins over the Windows version checks; all page loading
		/// finishes before the base handler runs.
		/// </summary>
		protected override void BootstrapperDetectComplete(DetectCompleteEventArgs args, PackageState peldevioPackageState)
		{
			if (BootstrapperApplication.Command.Action == LaunchAction.Uninstall)
				LoadUninstallSet();
			else if (BootstrapperApplication.Command.Action == LaunchAction.Repair)
			{
				LoadRepairSet();
			}
			else if (BootstrapperApplication.Command.Resume == ResumeType.RebootPending ||
			         BootstrapperApplication.Command.Resume == ResumeType.Suspend)
			{
				//Fix for NC2-3419. Part 1
				BootstrapperApplication.Engine.Log(LogLevel.Verbose, "[Peldevio internal] Resuming installation after forced reboot");
				LoadPeldevioMainInstallWorkflow();//Wizard pages must be set before the next method is called
				WizardInstallExecuteViewModel vm = WizardContent.FirstOrDefault(vm0 => vm0 is WizardInstallExecuteViewModel) as WizardInstallExecuteViewModel;
				GoToView(vm);
				BootstrapperApplication.Engine.Plan(LaunchAction.Install); // Don't call back otherwise we'll Detect after Plan and go back to prereq page
				ValleNiaApplication.IsInstallingBundle = true;
			}
			else if (IsWindows81 && !IsPackageStateObsoleteOrPresent)
			{
				// Windows 8.1 with the package neither obsolete nor present must pass the hotfix
				// check before any install pages are appended.
				LoadWin81VerifyHotfix();
			}
			else if ((IsWindows81OrLater || IsWindows10) && !IsPackageStateObsoleteOrPresent)
			{
				// Other 8.1-or-later and Windows 10 systems skip the hotfix check but still go
				// through LoadPreInstallCheck, which also runs VerifyInstallEnabled.
				LoadPreInstallCheck();
			}
			else
			{
				// Everything else, including a package already obsolete or present, gets the main
				// workflow with no pre-check.
				LoadPeldevioMainInstallWorkflow();
			}

			base.BootstrapperDetectComplete(args, peldevioPackageState);
		}

		/// <summary>
		/// The hotfix page starts out as the only page; when the check finishes, the continuation
		/// either appends a failure page and advances to it, or appends the install workflow after
		/// the hotfix page.
		/// </summary>
		private void LoadWin81VerifyHotfix()
		{
			var vm = new WizardWin81VerifyHotfixInstalledViewModel();
			vm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close, CloseWindowCommand));
			WizardContent.Add(vm);
			// The task is started explicitly below, after the continuation has been attached.
			Task<bool> hotfixExistTask = vm.VerifyHotfixIsInstalledAsync(Windows81HotfixPrerequisitKb);
			// The continuation may run off the UI thread, so every wizard change it makes goes
			// through the dispatcher helpers.
			hotfixExistTask.ContinueWith(hotfixInstalled =>
				{
					var isInstalled = hotfixInstalled.Result;
					if (!isInstalled)
					{
						// The failure page is appended first so that going to the next page lands
						// on it, with the hotfix page's WizardInfo as the error text.
						UIThreadLoadInstallFailure(vm.WizardInfo);
						UIThreadGoToNext();
					}
					else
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
			//This is called idependently, so we need to avoid a new evaluation
			if (m_PeldevioPackageState == PackageState.Present)
				return;
			LoadPeldevioMainInstallWorkflow();
			// Dispatcher.Invoke blocks until VerifyInstallEnabled has run, and runs it directly
			// when the caller is already on the UI thread.
			ValleNiaApplication.Dispatcher.Invoke(new Action(VerifyInstallEnabled));
		}

		private void LoadInstallFailure(string errorMessage)
		{
			// Builds a standalone failure page carrying the given message, for the hotfix path,
			// where the main workflow's own failure page is never added.
			var vm = new WizardInstallFailureViewModel(BootstrapperApplication, null);
			vm.ErrorMessage = errorMessage;
			vm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close, CloseWindowCommand));
			WizardContent.Add(vm);
		}

		private void UIThreadLoadInstallFailure(string errorMessage)
		{
			ValleNiaApplication.Dispatcher.Invoke(new Action<string>(LoadInstallFailure), errorMessage);
		}

		private void UIThreadLoadPreInstallCheck()
		{
			ValleNiaApplication.Dispatcher.Invoke(new Action(LoadPreInstallCheck));
		}

		/// <summary>
		/// The start page's Next button runs the base class's m_StartInstallCommand, and the
		/// properties page's Install button runs m_ExecuteInstallCommand.
		/// </summary>
		private void LoadPeldevioMainInstallWorkflow()
		{
			var vm = new WizardStartViewModel(this, ApplicationTexts.Install){LicensePanel = new EulaConfirmViewModel(this)};
			vm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Next, m_StartInstallCommand));
			WizardContent.Add(vm);
			var propertiesVm = new WizardInstallPropertiesViewModel(BootstrapperApplication);
			propertiesVm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Previous, PreviousCommand));
			propertiesVm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Install, m_ExecuteInstallCommand));
			WizardContent.Add(propertiesVm);
			// The execute page has no buttons; it is reached only through GoToView once an install
			// is planned.
			WizardInstallExecuteViewModel exec = new WizardInstallExecuteViewModel(BootstrapperApplication, null);
			WizardContent.Add(exec);

			var completedVm = new WizardCompleteViewModel(BootstrapperApplication, null);
			// Here the completion page shows its launch option, unlike the runtime view model's
			// completion page.
			completedVm.IsLaunchVisible = true;
			completedVm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close, CloseWindowCommand));
			WizardContent.Add(completedVm);

			var failureVm = new WizardInstallFailureViewModel(BootstrapperApplication, null);
			failureVm.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close, CloseWindowCommand));
			WizardContent.Add(failureVm);
		}

		/// <summary>
		/// Resets the properties page to its defaults, then shows it; if no properties page was
		/// added, nothing happens.
		/// </summary>
		protected override void OnStartInstallCommand()
		{
			WizardInstallPropertiesViewModel vm = WizardContent.FirstOrDefault(vm0 => vm0 is WizardInstallPropertiesViewModel) as WizardInstallPropertiesViewModel;
			if (vm != null)
			{
				vm.LoadDefaultProperties();
				// Switches pages by moving the current item of WizardContent's default collection
				// view.
				ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
				if (view != null)
					view.MoveCurrentTo(vm);
			}
		}

		/// <summary>
		/// The user's properties are applied before Plan is requested; then the execute page is
		/// shown and an install is planned.
		/// </summary>
		private void OnExecuteInstallCommand()
		{
			WizardInstallPropertiesViewModel propsVm = WizardContent.FirstOrDefault(vm0 => vm0 is WizardInstallPropertiesViewModel) as WizardInstallPropertiesViewModel;
			if (propsVm != null)
				propsVm.ApplyProperties();
			WizardInstallExecuteViewModel vm = WizardContent.FirstOrDefault(vm0 => vm0 is WizardInstallExecuteViewModel) as WizardInstallExecuteViewModel;
			GoToView(vm);
			BootstrapperApplication.Engine.Plan(LaunchAction.Install); // Don't call back otherwise we'll Detect after Plan and go back to prereq page
			ValleNiaApplication.IsInstallingBundle = true;
		}
		
		/// <summary>
		/// Created in the constructor without a can-execute predicate.
		/// </summary>
		readonly RelayCommand m_ExecuteInstallCommand;
	}
}
