/*
 * Lets the user pick third-party controls in a browser dialog and updates the toolbox to match,
 * copying the DLLs those controls need into the third-party folder. The browser runs against a
 * separate AppDomain that is unloaded afterwards; deselected types are removed before selected
 * ones are added. A DLL that cannot be overwritten because it is in use and out of date is queued
 * in the persisted settings. The constructor copies those queued files on the next start. After a
 * completed edit the user is told a restart is needed, and on OK the project is closed and
 * reopened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.Tools.Toolbox;

namespace Peldevio.ApplicationFramework.Tools.ImportThirdPartyControls
{
	public class ImportThirdPartyControlsService : IImportThirdPartyControlsService
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ImportThirdPartyControlsService));
		private readonly Lazy<IWelcomeScreenService> welcomeScreenService;
		private readonly Lazy<IGlobalCommandService> globalCommandService;
		private readonly Lazy<IMessageBoxServiceIde> messageBoxService;
		private readonly Lazy<IProjectManager> projectManager;
		/// <summary>
		/// Holds the persisted queue of DLL paths still to copy, shared by the constructor's retry
		/// and TargetIsOlderThanSource.
		/// </summary>
		private ImportThirdPartyControlsSettings importThirdPartyControlsSettings;
		private ITypeListService typeListService;
		private IReflectionOnlyService reflectionOnlyService;

		internal ImportThirdPartyControlsService(Lazy<IWelcomeScreenService> welcomeScreenService, Lazy<IGlobalCommandService> globalCommandService, Lazy<IMessageBoxServiceIde> messageBoxService, Lazy<IProjectManager> projectManager)
		{
			this.welcomeScreenService = welcomeScreenService;
			this.globalCommandService = globalCommandService;
			this.messageBoxService = messageBoxService;
			this.projectManager = projectManager;

			// Runs at construction so that DLLs queued in an earlier session are copied before
			// anything loads them from the third-party folder.
			LoadImportThirdPartyControlsSettings();
		}

		/// <summary>
		/// The new domain reuses the current base and probing paths, so it resolves assemblies the
		/// same way, and it can be unloaded as a whole after browsing.
		/// </summary>
		private AppDomain CreateIsolatedAppDomain()
		{
			AppDomainSetup appDomainSetup = new AppDomainSetup();
			appDomainSetup.ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			appDomainSetup.PrivateBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
			appDomainSetup.LoaderOptimization = LoaderOptimization.MultiDomainHost;

			return AppDomain.CreateDomain("ThirdPartyControlIsolatedAppDomain", null, appDomainSetup);
		}

		protected virtual void ConfigureControls()
		{
			// Owned by this method; the browser only borrows it and the finally block below
			// unloads it.
			AppDomain appDomain = CreateIsolatedAppDomain();

			try
			{
				using (var form = new ControlBrowserView(GetCurrentThirdPartyControls(), appDomain))
				{
					form.MakeMainWindowOwner();

					// A cancelled dialog returns here, so the finally still runs but the toolbox
					// refresh and restart prompt below are skipped.
					if (form.ShowDialog() != true)
					{
						return;
					}

					try
					{
						// Removal happens before adding, so a type that is deselected and then
						// re-added in the same session ends up present.
						RemoveControls(form.DeselectedControlTypes);
						AddControls(form.SelectedControlTypes, appDomain);
					}
					catch (ApplicationException ex)
					{
						ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(ex.Message, TextsIde.ImportControls);
					}
				}
			}
			finally
			{
				// Unloaded on every path, including a cancelled dialog, once the browser is disposed.
				AppDomain.Unload(appDomain);
			}

			ToolboxTool.UpdateThirdPartyToolboxItems();
			OnConfigureControlsFinished();
		}

		private void OnConfigureControlsFinished()
		{
			// Anything other than OK leaves the project open and skips the reopen.
			if (messageBoxService.Value.ShowContent(TextsIde.EditThirdPartyControlsRestartNeededDialogMessage, TextsIde.EditThirdPartyControlsRestartNeededDialogCaption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information) != PeldevioDialogResult.OK)
			{
				return;
			}
			
			// Read before the close runs, because after WaitForWelcomeScreenToBeActive closes the
			// project this path is needed to reopen it.
			var projectToOpen = projectManager.Value.Project.FilePath;
			// Runs off the UI thread so the wait of up to three seconds does not block the
			// dispatcher that has to process the close. The reopen only happens if the welcome
			// screen signalled in time.
			Task.Factory.StartNew(WaitForWelcomeScreenToBeActive).ContinueWith(t =>
			{
				if (t.Result)
				{
					Task.Factory.StartNew(() => OpenProject(projectToOpen));
				}			
			});
		}

		private void OpenProject(string projectPath)
		{
			IWelcomeScreenService welcomeScreen = welcomeScreenService.Value;
			PeldevioApplication.InvokeSynchronized(() => welcomeScreen.OpenProject(projectPath));
		}

		private bool WaitForWelcomeScreenToBeActive()
		{
			// Initially unset; only the WelcomeScreenActive handler sets it.
			ManualResetEvent resetEvent = new ManualResetEvent(false);
			try
			{
				IGlobalCommandService commandService = globalCommandService.Value;

				EventHandler welcomeScreenActiveHandler = (s, e) =>
				{
					resetEvent.Set();
				};

				// Subscribed before the close is executed, so an event raised during the close is
				// not missed.
				welcomeScreenService.Value.WelcomeScreenActive += welcomeScreenActiveHandler;

				PeldevioApplication.InvokeSynchronized(() => commandService.Execute(ApplicationCommands.Close));

				// Returns false after 3000 ms without the event, in which case the caller does not
				// reopen the project.
				return resetEvent.WaitOne(3000);
			}
			catch (NotImplementedException)
			{
				return false;
			}
		}

		private List<Type> GetCurrentThirdPartyControls()
		{
			// Loads each toolbox control's type by full name and assembly path through the
			// reflection-only service, keeps those it reports as supported, and returns the
			// original Type objects as the browser's current set.
			return ToolboxTool.GetThirdPartyControls()
				.Select(c => new
				{
					IControlInfo = c,
					IRemoteType = ReflectionOnlyService.GetType(c.Type.FullName, c.Type.Assembly.Location)
				})
				.Where(c => ReflectionOnlyService.IsControlTypeSupported(c.IRemoteType))
				.Select(c => c.IControlInfo.Type)
				.ToList();
		}

		private IEnumerable<IAssemblyReferenceInfo> GetReferencedAssemblies(IEnumerable<IRemoteType> controlTypes, AppDomain appDomain)
		{
			List<IAssemblyReferenceInfo> referencedAssemblies = new List<IAssemblyReferenceInfo>();

			foreach (IRemoteType controlType in controlTypes)
			{
				IEnumerable<IAssemblyReferenceInfo> assemblyReferenceInfos = ReflectionOnlyService.GetReferences(controlType, appDomain);
				referencedAssemblies.AddRange(assemblyReferenceInfos);
			}

			// Several controls often share dependencies; Distinct drops repeats as judged by
			// IAssemblyReferenceInfo's equality.
			return referencedAssemblies.Distinct();
		}

		private void RemoveControls(IEnumerable<IRemoteType> controlTypes)
		{
			ServiceContainerCF.GetService<IToolboxService>();
			ToolboxTool.RemoveThirdPartyControls(controlTypes);
		}

		private void AddControls(IEnumerable<IRemoteType> addedControlTypes, AppDomain appDomain)
		{
			// Maps assembly full name to the path the toolbox should load it from; Add throws on a
			// repeated full name, so each name must arrive once.
			Dictionary<string, string> assemblyFullNamesAndLocations = new Dictionary<string, string>();

			foreach (IAssemblyReferenceInfo assemblyReferenceInfo in GetReferencedAssemblies(addedControlTypes, appDomain))
			{
				string assemblyLocation = assemblyReferenceInfo.Location;

				// GAC assemblies keep their location. Others move: C:\libs\Foo.dll becomes
				// ThirdPartyFolderPath\Foo.dll.
				if (!assemblyReferenceInfo.GlobalAssemblyCache)
				{
					assemblyLocation = TryCopyDllToThirdPartyFolder(assemblyLocation);
				}

				assemblyFullNamesAndLocations.Add(assemblyReferenceInfo.FullName, assemblyLocation);
			}

			SetNewAssemblyLocationsForTypes(addedControlTypes, assemblyFullNamesAndLocations);
		}
		
		private ITypeListService ToolboxTool
		{
			get
			{
				// Resolved on first use and cached; GetServiceSafe can give null, in which case
				// the lookup is repeated on the next access.
				if (typeListService == null)
				{
					typeListService = ServiceContainerCF.GetServiceSafe<ITypeListService>();
				}

				return typeListService;
			}
		}

		private IReflectionOnlyService ReflectionOnlyService
		{
			get
			{
				if (reflectionOnlyService == null)
				{
					reflectionOnlyService = ServiceContainerCF.GetService<IReflectionOnlyService>();
				}

				return reflectionOnlyService;
			}
		}

		private string TryCopyDllToThirdPartyFolder(string path)
		{
			// Case-insensitive comparison: a DLL already in the third-party folder is used in
			// place and not copied onto itself.
			if (Path.GetDirectoryName(path).ToLower() == ToolboxTool.ThirdPartyFolderPath.ToLower())
			{
				return path;
			}

			string targetFileName = Path.Combine(ToolboxTool.ThirdPartyFolderPath, Path.GetFileName(path));

			if (!Directory.Exists(ToolboxTool.ThirdPartyFolderPath))
			{
				Directory.CreateDirectory(ToolboxTool.ThirdPartyFolderPath);
			}

			// The target path is returned even if the copy fails, leaving whatever file already
			// sits there to be used.
			TryCopyFile(path, targetFileName);

			return targetFileName;
		}

		private void TryCopyFile(string sourceFileName, string destFileName)
		{
			try
			{
				// Overwrites an existing copy. On IOException the error is only logged when the
				// existing target is stale. A target of the same age or newer is kept silently.
				File.Copy(sourceFileName, destFileName, true);
			}
			catch (IOException e)
			{
				if (TargetIsOlderThanSource(sourceFileName, destFileName))
				{
					log.Error($"Could not copy the third party dll at {sourceFileName} to the Third Party Folder", e);
				}
			}
		}

		/// <summary>
		/// Besides answering, queues the source for copying at the next start when it is newer.
		/// Example: source written at 10:05 and target at 10:00 gives true and adds the source path
		/// to FilesToImport.
		/// </summary>
		private bool TargetIsOlderThanSource(string sourceFileName, string destFileName)
		{
			FileInfo destFileInfo = new FileInfo(destFileName);
			FileInfo sourceFileInfo = new FileInfo(sourceFileName);
			if (destFileInfo.Exists && sourceFileInfo.Exists && sourceFileInfo.LastWriteTimeUtc > destFileInfo.LastWriteTimeUtc)
			{
				importThirdPartyControlsSettings.FilesToImport.Add(sourceFileName);
				importThirdPartyControlsSettings.Save();
				return true;
			}

			return false;
		}

		private void SetNewAssemblyLocationsForTypes(IEnumerable<IRemoteType> addedControlTypes, Dictionary<string, string> assemblyFullNamesAndLocations)
		{
			ServiceContainerCF.GetService<IToolboxService>();

			foreach (IRemoteType controlType in addedControlTypes)
			{
				// Each type's own assembly must be among the collected references, or the indexer
				// throws KeyNotFoundException.
				controlType.Assembly.Location = assemblyFullNamesAndLocations[controlType.Assembly.FullName];
			}

			ToolboxTool.AddThirdPartyControls(addedControlTypes);
		}

		private void LoadImportThirdPartyControlsSettings()
		{
			importThirdPartyControlsSettings = ImportThirdPartyControlsSettings.Load();

			// Walks backwards so removing a copied entry does not shift indices still to be
			// visited. Entries that fail stay queued for the next start.
			for (var i = importThirdPartyControlsSettings.FilesToImport.Count - 1; i >= 0; i--)
			{
				var file = importThirdPartyControlsSettings.FilesToImport[i];
				FileInfo fileInfo = new FileInfo(file);
				var targetFileLocation = Path.Combine(ToolboxTool.ThirdPartyFolderPath, fileInfo.Name);
				try
				{
					fileInfo.CopyTo(targetFileLocation, true);

					log.InfoFormat("Successfully copied third party dll located at {0}", file);

					importThirdPartyControlsSettings.FilesToImport.Remove(file);
				}
				catch (IOException io)
				{
					log.Warn($"Could not copy the third party dll at {file} to the Third Party Folder {targetFileLocation}", io);
				}
			}

			// Saved once after the loop, persisting whichever entries were removed.
			importThirdPartyControlsSettings.Save();
		}

		/// <summary>
		/// The interface call is forwarded to the virtual method so a subclass can override it.
		/// DebuggerStepThrough lets the debugger skip this wrapper.
		/// </summary>
		[DebuggerStepThrough]
		void IImportThirdPartyControlsService.ConfigureControls()
		{
			this.ConfigureControls();
		}
	}
}
