/*
 * Registers an application package service for the IDE. The default constructor takes lazy handles
 * for the build, runtime requirement, project requirement, feature security, serial port
 * reservation and project manager services from ServiceContainerCF. RegisterServices then passes
 * those handles to a new ApplicationPackageService and registers it. The internal constructor
 * accepts the same handles directly instead of looking them up.
 */
using Core.Api.RuntimeRequirement;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using System;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
	[Core.Api.DI.PeldevioTool]
	public sealed class ApplicationPackageTool : ToolBaseIde
	{
		/// <summary>
		/// These handles are only stored and passed on in RegisterServices; the tool itself never
		/// reads their Value.
		/// </summary>
		private readonly Core.Api.Utilities.ILazy<IBuildService> buildService;
		private readonly Core.Api.Utilities.ILazy<IRuntimeRequirementsService> runtimeRequirementsService;
		private readonly ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService;
		private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
		private readonly ILazy<ISerialPortReservationService> serialPortReservationService;
		private readonly Core.Api.Utilities.ILazy<IProjectManager> projectManagerLazy;

		public ApplicationPackageTool()
			: this(ServiceContainerCF.GetServiceLazy<IBuildService>(),
				   ServiceContainerCF.GetServiceLazy<IRuntimeRequirementsService>(),
				   ServiceContainerCF.GetServiceLazy<IProjectRuntimeRequirementsService>(),
				   ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
				   ServiceContainerCF.GetServiceLazy<ISerialPortReservationService>(),
				   ServiceContainerCF.GetServiceLazy<IProjectManager>())
		{
		}

		/// <summary>
		/// The handles are stored without null checks.
		/// </summary>
		internal ApplicationPackageTool(
			Core.Api.Utilities.ILazy<IBuildService> buildService,
			Core.Api.Utilities.ILazy<IRuntimeRequirementsService> runtimeRequirementsService,
			Core.Api.Utilities.ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService,
			Core.Api.Utilities.ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
			Core.Api.Utilities.ILazy<ISerialPortReservationService> serialPortReservationService,
			Core.Api.Utilities.ILazy<IProjectManager> projectManagerLazy)
		{
			this.buildService = buildService;
			this.runtimeRequirementsService = runtimeRequirementsService;
			this.projectRuntimeRequirementsService = projectRuntimeRequirementsService;
			this.featureSecurityServiceIde = featureSecurityServiceIde;
			this.serialPortReservationService = serialPortReservationService;
			this.projectManagerLazy = projectManagerLazy;
		}

		protected override void RegisterServices()
		{
			base.RegisterServices();
			Core.Api.Utilities.ILazy<IBuildService> buildService = this.buildService;
			Core.Api.Utilities.ILazy<IProjectManager> projectManagerLazy = this.projectManagerLazy;
			Core.Api.Utilities.ILazy<IRuntimeRequirementsService> runtimeRequirementsService = this.runtimeRequirementsService;
			Core.Api.Utilities.ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService = this.projectRuntimeRequirementsService;
			Core.Api.Utilities.ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde = this.featureSecurityServiceIde;
			Core.Api.Utilities.ILazy<ISerialPortReservationService> serialPortReservationService = this.serialPortReservationService;
			// Unlike the other dependencies, the path validator does not come from the container.
			// A LazyWrapper over this factory supplies it, and each call of the factory creates a
			// new LongFilePathsValidator.
			Func<ILongFilePathsValidator> factory = () => new LongFilePathsValidator();


			// A new package service is created on each registration, and its public constructor
			// builds the manifest creator from the requirement, security and serial port handles
			// passed here.
			IApplicationPackageService applicationPackageService = new ApplicationPackageService(
				buildService,
				projectManagerLazy,
				runtimeRequirementsService,
				projectRuntimeRequirementsService,
				featureSecurityServiceIde,
				serialPortReservationService,
				new LazyWrapper<ILongFilePathsValidator>(factory));
			RegisterService(applicationPackageService);
		}
	}
}
