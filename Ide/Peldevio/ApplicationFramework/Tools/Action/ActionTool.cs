/*
 * Publishes one action service to the IDE and ties its contents to the project lifecycle.
 * RegisterServices creates the service, registers it as IActionService, and attaches callbacks
 * that add action-related rebinders and an extender type to other services when those services are
 * created. Init names the tool, adds a ribbon context provider when a ribbon service is present,
 * and subscribes to project manager events. The project event handlers use the same service:
 * opening a project sets up the default action types and loads recent actions, and closing a
 * project saves recent actions and then clears the types.
 */
using System;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Common.Ribbon;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Localization;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference;
using Peldevio.ApplicationFramework.Tools.Report.CrossReference;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.TypeList;
using Core.Api.CrossReference;
using Core.Api.DI;
using Core.Api.Tools;
using Core.Component.Engine.Design;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    [PeldevioTool]
    [DependentUpon(typeof(TypeListTool), typeof(LocalizationTool), typeof(DesignerHostTool), typeof(TargetSynchronizerTool))]
    public class ActionTool : ToolBaseIde
    {
        /// <summary>
        /// Set once in RegisterServices and shared by the registered IActionService and the project
        /// event handlers; it is null until RegisterServices runs.
        /// </summary>
        private IActionService _actionService;

		protected override void RegisterServices()
        {
            base.RegisterServices();

			_actionService = new ActionService();
			RegisterService<IActionService>(_actionService);

			// Each call attaches its own callback that receives the ICrossReferenceRebinderService
			// instance, so the five calls add five separate rebinders to that service.
			InterceptLazyServiceCreated<ICrossReferenceRebinderService>((ICrossReferenceRebinderService service) => service.AddRebinder(new Tools.CrossReference.Rebinder.ActionCrossReferenceRebinder()));
			InterceptLazyServiceCreated<ICrossReferenceRebinderService>((ICrossReferenceRebinderService service) => service.AddRebinder(new Tools.CrossReference.Rebinder.ScreenAliasInstanceCrossReferenceRebinder()));
			InterceptLazyServiceCreated<ICrossReferenceRebinderService>((ICrossReferenceRebinderService service) => service.AddRebinder(new Tools.CrossReference.Rebinder.DatabaseServiceCrossReferenceRebinder()));
			InterceptLazyServiceCreated<ICrossReferenceRebinderService>((ICrossReferenceRebinderService service) => service.AddRebinder(new LanguageActionCrossReferenceRebinder()));
			InterceptLazyServiceCreated<ICrossReferenceRebinderService>((ICrossReferenceRebinderService service) => service.AddRebinder(new ReportCrossReferenceRebinder()));
			// Same pattern for the extender provider type service, which receives the
			// ActionLinkExtender type rather than an instance.
			InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>((Core.Component.Engine.Design.IExtenderProviderTypeService service) => service.AddExtenderProviderType(typeof(ActionLinkExtender)));
		}

        protected override void Init()
        {
            base.Init();

			this.Name = "Action";

			// Without a ribbon service, no context provider is added and Init carries on.
			IRibbonContextProviderService ribbonService = this.GetServiceSafe<IRibbonContextProviderService>();

			if (ribbonService != null)
			{
				ribbonService.AddProvider(new RibbonActionContextProvider());
			}

			// Unlike the ribbon service, this result is used without a null check, so Init depends
			// on a registered IProjectManager.
			IProjectManager projectManager = this.GetService<IProjectManager>();
			projectManager.ProjectOpening += this.OnProjectOpening;
			projectManager.ProjectOpened += this.OnProjectOpened;
			projectManager.ProjectClosed += this.OnProjectClosed;
        }

       
		private void OnProjectOpening(object sender, ProjectEventArgs e)
		{
			this.InitDefaultActions();
		}

		/// <summary>
		/// Default types are set up again here, before the recent actions are loaded.
		/// </summary>
		private void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
		{
			this.InitDefaultActions();
			_actionService.LoadRecentActions();
		}

		/// <summary>
		/// Recent actions are saved before the action types are cleared.
		/// </summary>
		private void OnProjectClosed(object sender, EventArgs e)
		{
			_actionService.SaveRecentActions();
			_actionService.ClearActionTypes();
		}

		private void InitDefaultActions()
		{
			_actionService.InitDefaultActionTypes();
		}
	}
}
