/*
 * Runs the shared steps that turn a project and its items into a generated project, then validate,
 * build, publish and clean up, with subclasses supplying the composer and builder. State passes
 * between steps through protected fields. SetProjectName sets the name, CreateProject sets the
 * project path and file, and a build with no errors sets the executable path. So CreateProject
 * must run before BuildAsync or PublishAsync, whose asserts need those fields. WithCancellation
 * creates the token source that each step checks before it starts, and aborting any progress task
 * cancels that source.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Cabinet;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
	internal abstract class BaseProductStrategy : IProductStrategy
	{
		#region Ctor

		public BaseProductStrategy(
			ILazy<IInformationProgressService> informationProgressService,
			ILazy<IOutputWindowService> outputWindowService)
		{
			Assert.IsNotNull(informationProgressService);

			this.informationProgressService = informationProgressService;
			this.outputWindowService = outputWindowService;
		}

		#endregion

		#region Events

		/// <summary>
		/// Subscriptions made through the interface go to the private event below, which
		/// PopulateProjectWithProjectItems raises once per generated item.
		/// </summary>
		event EventHandler<ProjectItemEventArgs> IProductStrategy.ProjectItemCompleted
		{
			add { this.ProjectItemCompleted += value; }
			remove { this.ProjectItemCompleted -= value; }
		}

		#endregion

		#region BaseProductStrategy members

		protected string m_ProjectName;
		protected string m_ProjectFile;
		protected string m_ProjectPath;
		protected string m_ExecutablePath;
		/// <summary>
		/// Stays null until WithCancellation is called; every use goes through a null-conditional,
		/// so without it no step is cancellable and builders receive CancellationToken.None.
		/// </summary>
		protected CancellationTokenSource m_CancellationTokenSource;

		protected abstract IComposer CreateComposer();
		protected abstract IBuilder CreateBuilder(CancellationToken cancellationToken);

		protected virtual IProductStrategy SetProjectName(string projectName)
		{
			this.m_ProjectName = projectName;
			return this;
		}

		/// <summary>
		/// Returns this so the call can be chained with SetProjectName and the validation steps.
		/// </summary>
		protected virtual IProductStrategy WithCancellation()
		{
			this.m_CancellationTokenSource = new CancellationTokenSource();
			return this;
		}

		/// <summary>
		/// Needs the project file and path that CreateProject sets; the project argument itself is
		/// not read here.
		/// </summary>
		protected virtual async Task<CompilerResults> BuildAsync(IProject project)
		{
			Assert.IsNotNullOrEmpty(m_ProjectFile);
			Assert.IsNotNullOrEmpty(m_ProjectPath);

			m_CancellationTokenSource?.Token.ThrowIfCancellationRequested();

			using (var progressTask = this.informationProgressService.Value.BeginTask(TextsIde.BuildingProject, canAbort: true))
			{
				// Aborting the progress task cancels the shared source, and because that source's
				// token is handed to the builder, aborting can stop the build.
				progressTask.Aborted += this.OnTaskAborted;
				var cancellationToken = m_CancellationTokenSource?.Token ?? CancellationToken.None;
				var builder = this.CreateBuilder(cancellationToken);
				var compilerResults = await builder.BuildAsync(m_ProjectFile, m_ProjectPath);
				Assert.IsNotNull(compilerResults, "Build result can't be empty");

				// With errors, the executable path stays unset or keeps the value from an earlier
				// successful build.
				if (!compilerResults.HasErrors)
				{
					this.m_ExecutablePath = builder.GetExecutablePath();
				}

				return compilerResults.CompilerResults;
			}
		}

		/// <summary>
		/// Needs only the project file, not the project path, and asks CreateBuilder for a fresh
		/// builder, separate from any builder BuildAsync used.
		/// </summary>
		protected virtual async Task<CompilerResults> PublishAsync(IProject project, string publishPath)
		{
			Assert.IsNotNullOrEmpty(m_ProjectFile);
			Assert.IsNotNullOrEmpty(publishPath);

			m_CancellationTokenSource?.Token.ThrowIfCancellationRequested();

			// The chosen production or test title is inserted into the publishing progress text.
			string buildTitle = project.IsProductionMode
				? string.Format(CommandTextsIde.ProductionBuildTitle)
				: string.Format(CommandTextsIde.TestBuildTitle);

			using (var progressTask = this.informationProgressService.Value.BeginTask(string.Format(TextsIde.PublishingProject, buildTitle), canAbort: true))
			{
				progressTask.Aborted += this.OnTaskAborted;
				var cancellationToken = m_CancellationTokenSource?.Token ?? CancellationToken.None;
				var compilerResults = await this.CreateBuilder(cancellationToken).PublishAsync(m_ProjectFile, publishPath);
				Assert.IsNotNull(compilerResults);

				return compilerResults.CompilerResults;
			}
		}

		/// <summary>
		/// Needs SetProjectName to have run first, and its steps run in order: prepare directories,
		/// write the project file, generate the items, add extra files, then finalize.
		/// </summary>
		protected virtual async Task CreateProject(IProject project, IList<IProjectItem> projectItems)
		{
			Assert.IsNotNullOrEmpty(this.m_ProjectName);

			m_CancellationTokenSource?.Token.ThrowIfCancellationRequested();

			this.PrintMessage(TextsIde.PreparingDirectories);

			using (var composer = this.CreateComposer())
			{
				// Get the target path
				this.m_ProjectPath = composer.GetCsprojPath();
				// On failure the project path is already set but the project file is not, so a
				// later BuildAsync fails its assert.
				if (!composer.PrepareDirectories())
				{
					this.PrintMessage(TextsIde.PreparingDirectoriesFAILED);
					this.PrintMessage(TextsIde.SeeErrorListForDetails);
					throw new Exception("Prepare directories failed");
				}

				this.m_ProjectFile = composer.PrepareProject(
					m_ProjectName,
					project.ScriptWarningsBehavior,
					project.NuGetPackageSources,
					project.InstalledPackages);

				// Group to avoid multiple check-outs during composition.
				composer.AddFilesAsGroup(() => this.PopulateProjectWithProjectItems(projectItems, composer));

				// Additional things at this moment,	
				composer.AddAdditionalFiles();

				// Finalizing runs inside the using block, so the composer is disposed only after
				// it completes.
				await composer.FinalizeAsync(this.m_ProjectName);
			}
		}

		/// <summary>
		/// Both validation stages go through ValidateProject and throw BuildValidationException
		/// when the check returns false.
		/// </summary>
		protected virtual IProductStrategy ValidateProjectPreBuild() =>
			this.ValidateProject(validation => validation.ValidateProjectPreBuild());

		protected virtual IProductStrategy ValidateProjectPostBuild() =>
			this.ValidateProject(validation => validation.ValidateProjectPostBuild());

		protected string GetExecutablePath() => this.m_ExecutablePath;

		/// <summary>
		/// The temporary cabinet unpacking folder is deleted recursively, together with its
		/// contents.
		/// </summary>
		protected virtual void Cleanup()
		{
			string cabinetPath = CabinetHandler.TemporaryCabinetUnpackingSubdirectory;
			if (Directory.Exists(cabinetPath))
			{
				Directory.Delete(cabinetPath, true);
			}

			m_CancellationTokenSource?.Dispose();
		}

		/// <summary>
		/// Subclasses can override this to supply their own validation rules.
		/// </summary>
		protected virtual IProjectBuildValidator CreateBuildValidator() => new BaseProjectBuildValidator();

		protected virtual void PopulateProjectWithProjectItems(
			IList<IProjectItem> projectItems,
			IComposer composer)
		{
			// Both counters move once per item. index makes every 50th item (50, 100, …) pump UI
			// events, and counter is the 1-based position shown in the progress text, for example
			// item 3 of 120.
			int index = 0;
			int counter = 1;
			foreach (var projectItem in projectItems)
			{
				m_CancellationTokenSource?.Token.ThrowIfCancellationRequested();

				using (var progressTask = this.informationProgressService.Value.BeginTask(
					string.Format(TextsIde.GeneratingProjectItems, projectItem.Name, counter, projectItems.Count),
					canAbort: true))
				{
					progressTask.Aborted += this.OnTaskAborted;

					if (++index % 50 == 0)
					{
						PeldevioApplication.DoEvents();
					}

					composer.GenerateAndAddToProject(projectItem);
					counter++;

					// Raised only after the item has been generated and added, so listeners see
					// completed items.
					this.ProjectItemCompleted?.Invoke(this, new ProjectItemEventArgs(projectItem));
				}
			}
		}

		private void PrintMessage(string message)
		{
			this.outputWindowService.Value.Print(message);
		}

		/// <summary>
		/// The delegate picks the pre-build or post-build check, and each call gets a new validator
		/// from CreateBuildValidator.
		/// </summary>
		private IProductStrategy ValidateProject(Func<IProjectBuildValidator, bool> validate)
		{
			m_CancellationTokenSource?.Token.ThrowIfCancellationRequested();
			this.PrintMessage(TextsIde.ValidatingDependencies);

			using (var progressTask = this.informationProgressService.Value.BeginTask(TextsIde.ValidatingDependencies, canAbort: true))
			{
				progressTask.Aborted += this.OnTaskAborted;
				if (!validate(this.CreateBuildValidator()))
				{
					throw new BuildValidationException();
				}

				return this;
			}
		}

		#endregion

		#region IProductStrategy members

		/// <summary>
		/// Each interface member forwards to a protected virtual member, so subclass overrides also
		/// apply to calls made through IProductStrategy.
		/// </summary>
		Task<CompilerResults> IProductStrategy.BuildAsync(IProject project) => this.BuildAsync(project);
		Task IProductStrategy.CreateProjectAsync(IProject project, IList<IProjectItem> projectItems) => this.CreateProject(project, projectItems);
		IProductStrategy IProductStrategy.SetProjectName(string projectName) => this.SetProjectName(projectName);
		Task<CompilerResults> IProductStrategy.PublishAsync(IProject project, string publishPath) => this.PublishAsync(project, publishPath);
		/// <summary>
		/// The validation methods return this for chaining, but the interface versions discard that
		/// value.
		/// </summary>
		void IProductStrategy.ValidateProjectPreBuild() => this.ValidateProjectPreBuild();
		void IProductStrategy.ValidateProjectPostBuild() => this.ValidateProjectPostBuild();
		IProductStrategy IProductStrategy.WithCancellation() => this.WithCancellation();
		string IProductStrategy.GetExecutablePath() => this.GetExecutablePath();
		void IProductStrategy.Cleanup() => this.Cleanup();

		#endregion

		#region private methods

		/// <summary>
		/// Without WithCancellation there is no source, so an abort here has no effect.
		/// </summary>
		private void OnTaskAborted(object sender, EventArgs e)
		{
			m_CancellationTokenSource?.Cancel();
		}

		#endregion

		#region private members

		private readonly ILazy<IInformationProgressService> informationProgressService;
		private readonly ILazy<IOutputWindowService> outputWindowService;
		private event EventHandler<ProjectItemEventArgs> ProjectItemCompleted;

		#endregion
	}
}
