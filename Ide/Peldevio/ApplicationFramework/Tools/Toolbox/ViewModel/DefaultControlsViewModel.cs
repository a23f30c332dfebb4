/*
 * Fills the default toolbox page with controls from three sources: the control browser's directory
 * scan, DLLs in the third-party folder, and any assembly the user picks with the browse command.
 * Loading happens in InitializeControls, and every batch of types goes to the base class through
 * AddControls. Browsing is enabled only while IsExternalControlsSupported is true, which depends
 * on the system generation service and the TargetsNetCore flag. The excluded directory list is
 * fixed at construction from the current target platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Toolbox.Model;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.ViewModel
{
	public class DefaultControlsViewModel : ControlsViewModel
	{
		/// <summary>
		/// Passes null as the selected control types to the main constructor.
		/// </summary>
		public DefaultControlsViewModel(
			string title, 
			ControlBrowser controlBrowser,
			ITargetService targetService, 
			ILazy<ISystemGenerationService> systemGenerationService,
			bool TargetsNetCore)
			: this(title, null, controlBrowser, targetService, systemGenerationService, TargetsNetCore)
		{
		}

		public DefaultControlsViewModel(
			string title, 
			List<Type> selectedControlTypes,
			IControlBrowser controlBrowser,
			ITargetService targetService,
			ILazy<ISystemGenerationService> systemGenerationService,
			bool targetsNetCore)
			: base(title, selectedControlTypes, controlBrowser)
		{
			this.systemGenerationService = systemGenerationService;
			this.TargetsNetCore = targetsNetCore;
			// systemGenerationService is assigned before the command is built, because CanExecute
			// reads it through IsExternalControlsSupported.
			m_BrowseAssemblyCommand = new DelegateCommand(BrowseAssemblyCommand_Execute, BrowseAssemblyCommand_CanExecute);
			InitializeExcludedDirectories(targetService);
		}

		#region Properties

		[VNextGap(true, true)]
		public bool IsExternalControlsSupported
		{
			get
			{
				// Asks the service whether the TargetsNetCore property, looked up by reflection on
				// the runtime type, counts as a gap; external controls are supported only when it
				// does not.
				return systemGenerationService.Value.IsSubjectConsideredGap(GetType().GetProperty("TargetsNetCore")) == false;
			}
		}

		public ITypeListService TypeListService
		{
			get
			{
				// Resolved from the service container on first read; if that gives null, the
				// lookup is retried on the next read.
				if (typeListService == null)
				{
					typeListService = ServiceContainerCF.GetServiceSafe<ITypeListService>();
				}
				return typeListService;
			}
			set { typeListService = value; }
		}

		public FileService FileService
		{
			get { return fileService ?? (fileService = new FileService()); }
			set { fileService = value; }
		}

		public DirectoryHelper DirectoryHelper
		{
			get { return directoryHelper ?? (directoryHelper = new DirectoryHelper()); }
			set { directoryHelper = value; }
		}

		public DelegateCommand BrowseAssemblyCommand
		{
			get { return m_BrowseAssemblyCommand; }
		}

		public bool TargetsNet48
		{
			get
			{
				return TargetsNetCore == false;
			}
		}

		public bool TargetsNetCore { get; }

		#endregion

		private void BrowseAssemblyCommand_Execute()
		{
			var openDialogResult = FileService.OpenFileDialog(TextsIde.ControlBrowser_SelectExternalAssemblyFile);
			if (string.IsNullOrEmpty(openDialogResult))
			{
				return;
			}
			IEnumerable<IRemoteType> externalAssemblyTypes = null;
			// Any exception while reading the assembly name or listing its controls ends in an
			// error box, and nothing is added.
			try
			{
				AssemblyName assemblyName = AssemblyName.GetAssemblyName(openDialogResult);
				externalAssemblyTypes = m_ControlBrowser.GetControlsInAssembly(assemblyName);
			}
			catch (Exception)
			{
				ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.ControlBrowser_NoValidControls, TextsIde.Error, PeldevioMessageBoxButtons.OK, 
					PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
				return;
			}
			// An assembly that loads but yields no placeable types gets an information message
			// naming the chosen file instead of an empty addition.
			if (externalAssemblyTypes.Count() == 0)
			{
				var message = string.Format(TextsIde.ThereAreNoComponentsThatCanBePlacedOnTheToolbox, openDialogResult) + "\n" + TextsIde.RecommendedUpgradeToLaterVersionOfNetFramework;
				ServiceContainerCF.GetService<Interfaces.IMessageBoxServiceIde>().Show(message, TextsIde.Information, 
					PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
				return;
			}
			AddControls(externalAssemblyTypes);
		}

		private void InitializeExcludedDirectories(ITargetService targetService)
		{
			// A .NET Core target excludes only x64; any other target, or a null service, also
			// excludes ar and cs.
			if (targetService != null && targetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.NetCore)
			{
				excludedDirectories = new List<string>() { "x64" };
			}
			else
			{
				excludedDirectories = new List<string>() { "x64", "ar", "cs" };
			}
		}

		protected override void InitializeControls(CancellationToken cancellationToken)
		{
			// Scanned assemblies come first, one AddControls call per assembly; this loop itself
			// does not check the token, it only passes it to the browser.
			foreach (IEnumerable<IRemoteType> assemblyTypes in m_ControlBrowser.GetControlsInAssemblies(excludedDirectories, cancellationToken))
			{
				AddControls(assemblyTypes);
			}

			// Without a type list service the third-party folder is not scanned at all.
			if (TypeListService != null)
			{
				var externalComponents = DirectoryHelper.GetFiles(TypeListService.ThirdPartyFolderPath, "*.dll");
				for (var i = 0; i < externalComponents.Length; ++i)
				{
					var externalComponent = externalComponents[i];
					// Checked before each file, so cancellation stops the scan between files,
					// never partway through one.
					if (cancellationToken.IsCancellationRequested)
						return;
					// A file here that is not a managed assembly is skipped and the loop goes on.
					try
					{
						var controlsToAdd = GetControls(externalComponent);
						AddControls(controlsToAdd);
					}
					catch (BadImageFormatException)
					{
					}
				}
			}
		}

		private IEnumerable<IRemoteType> GetControls(string assemblyPath)
		{
			AssemblyName assemblyName = AssemblyName.GetAssemblyName(assemblyPath);
			return m_ControlBrowser.GetControlsInAssembly(assemblyName);
		}

		#region Commands

		private bool BrowseAssemblyCommand_CanExecute()
		{
			return IsExternalControlsSupported;
		}

		#endregion


		private ITypeListService typeListService;

		private FileService fileService;

		private DirectoryHelper directoryHelper;

		private readonly DelegateCommand m_BrowseAssemblyCommand;

		private List<string> excludedDirectories;

		private readonly ILazy<ISystemGenerationService> systemGenerationService;
	}
}
