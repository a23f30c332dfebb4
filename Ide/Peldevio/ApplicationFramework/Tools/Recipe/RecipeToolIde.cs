using System;

using Core.Api.CrossReference;
using Core.Api.DI;
using Core.Api.GlobalReference;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	/// <summary>
	/// This tool registers everything that is needed for recipes in the designer.
	/// </summary>
	[PeldevioTool]
	public class RecipeToolIde : ToolBaseIde
	{
		#region ToolBase Members

		/// <summary>
		/// Override this method to prepare tools that are still dependent on other settings.
		/// This happens after the project is loaded and all configuration settings are applied.
		/// </summary>
		protected override void Init()
		{
			Name = "RecipeToolIde";
			
			// The name is set before base.Init runs.
			base.Init();

			var systemTagService = GetService<ISystemTagServiceIde>();

			// The tag is only offered on terminals that are not headless.
			var latestRecipeNameTag = new SystemTag.TargetDependentSystemTag
			{
				SystemTagInfo = (new LatestLoadedRecipeNameSystemTag()).LatestLoadedRecipeNameTagInfo,
				IsSupported = (terminal, targetName) => !terminal.IsHeadless
			};

			systemTagService.RegisterTargetDependent(latestRecipeNameTag);
		}

		/// <summary>
		/// Called at the end of the subscription process, after <see cref="ToolBaseIde.RegisterServices"/> has registered the services from this tool and all required services were acquired by <see cref="ToolBaseIde.GetServices()"/>.
		/// </summary>
		protected override void Run()
		{
			IProjectManager projectManager = GetServiceSafe<IProjectManager>();
			if( projectManager != null )
			{
				// Stop removes this same handler, so every Run needs a matching Stop or the
				// handler is attached twice.
				projectManager.ProjectLoaded += projectManager_ProjectLoaded;
			}

			base.Run();
		}

		/// <summary>
		/// Called in order to stop the tool, before IServicePublisher.Revoke is called.
		/// </summary>
		protected override void Stop()
		{
			IProjectManager projectManager = GetServiceSafe<IProjectManager>();
			if( projectManager != null )
			{
				projectManager.ProjectLoaded -= projectManager_ProjectLoaded;
			}

			base.Stop();
		}

		protected override void RegisterServices()
		{
			base.RegisterServices();

			RegisterService<IRecipeServiceIde>(new RecipeServiceIde());
		}
		#endregion

		#region Auxiliaries
		private void projectManager_ProjectLoaded(object sender, EventArgs e)
		{
			PreloadRecipes();
		}

		private void PreloadRecipes()
		{
			IGlobalReferenceService globalReferenceService = GetServiceSafe<IGlobalReferenceService>();
			if( globalReferenceService == null )
				return;

			// The result is thrown away; the call only loads the recipes when a project opens so
			// later lookups find them already loaded.
			globalReferenceService.GetObjects<Recipe>(false);
		}
		#endregion
	}
}
