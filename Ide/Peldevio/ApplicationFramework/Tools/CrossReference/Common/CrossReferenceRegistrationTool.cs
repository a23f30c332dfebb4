/*
 * Sets up the cross-reference tool in the IDE by registering the services that rename, validate,
 * query and rebind cross references, then declaring which categories take part in validation. The
 * query service shares the cross-reference and project-item lazies that the constructor receives.
 * The MEF-imported object provider is registered as a service so other code can resolve it.
 */
using System;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.DI;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder;
using Peldevio.ApplicationFramework.Tools.CrossReference.Shell;
using Peldevio.ApplicationFramework.Tools.CrossReference.Validation;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Common
{
	[PeldevioTool]
	internal sealed class CrossReferenceRegistrationTool : ToolBaseIde
	{
		private readonly ILazy<ICrossReferenceService> crossReferenceService;
		private readonly ILazy<IProjectItemFinder> projectItemFinder;
		private readonly IObjectCrossReferenceProvider objectCrossReferenceProvider;

		/// <summary>
		/// MEF calls this constructor; the other two dependencies come from GetServiceLazy, so they
		/// are resolved on first use rather than at construction.
		/// </summary>
		[ImportingConstructor]
		public CrossReferenceRegistrationTool([Import] IObjectCrossReferenceProvider objectCrossReferenceProvider)
			: this(GetServiceLazy<ICrossReferenceService>(), GetServiceLazy<IProjectItemFinder>(), objectCrossReferenceProvider)
		{
		}

		/// <summary>
		/// Takes all three dependencies directly, which lets callers supply their own lazies; none
		/// of them may be null.
		/// </summary>
		public CrossReferenceRegistrationTool(ILazy<ICrossReferenceService> crossReferenceService,
			ILazy<IProjectItemFinder> projectItemFinder, IObjectCrossReferenceProvider objectCrossReferenceProvider)
		{
			Assert.IsNotNull(crossReferenceService);
			Assert.IsNotNull(projectItemFinder);
			this.crossReferenceService = crossReferenceService;
			this.projectItemFinder = projectItemFinder;
			this.objectCrossReferenceProvider = objectCrossReferenceProvider;
			// The provider is stored before it is asserted, so the assertion only fires after the
			// field is set.
			Assert.IsNotNull(objectCrossReferenceProvider);
		}
		
		protected override void Init()
		{
			base.Init();
			// This expects ICrossReferenceValidationParticipationService to resolve through
			// GetService; RegisterServices in this class registers an instance of it.
			var crossReferenceValidationParticipationService = GetService<ICrossReferenceValidationParticipationService>();
			// Category names are the enum member names from ToString, so renaming a
			// CrossReferenceTypes member changes the registered string.
			crossReferenceValidationParticipationService.RegisterCategories(new[]
			{
				CrossReferenceTypes.Alarm.ToString(),
				CrossReferenceTypes.Tag.ToString(),
				CrossReferenceTypes.AOI.ToString(),
				CrossReferenceTypes.String.ToString(),
			   CrossReferenceTypes.Tag.ToString(),
				CrossReferenceTypes.Controller.ToString(),
				CrossReferenceTypes.Integer.ToString(),
				CrossReferenceTypes.Tag.ToString()
			});

		}

		protected override void RegisterServices()
		{
			base.RegisterServices();
			// The rename service is registered as a factory and built when it is first requested.
			RegisterServiceLazy<ICrossReferenceRenameService>(() => new CrossReferenceRenameService());
			RegisterService<ICrossReferenceValidationParticipationService>(
				new CrossReferenceValidationParticipationService());
			RegisterService(objectCrossReferenceProvider);
			RegisterService<ICrossReferenceQueryService>(new CrossReferenceQueryService(crossReferenceService,
				projectItemFinder));
			// Each time the rebinder service is lazily created, the decorated rebinder is added to
			// it.
			InterceptLazyServiceCreated<ICrossReferenceRebinderService>(p =>
				p.AddRebinder(new DecoratedCrossReferenceRebinder()));
		}
	}
}
