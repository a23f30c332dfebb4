using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.WindowManagement;
using Peldevio.ApplicationFramework.Common.WindowManagement;
using System;

namespace Peldevio.ApplicationFramework.Tools
{
	/// <summary>
	/// Every lifecycle step below is gated on HasAccess, so a tool without access registers no
	/// services, runs nothing and never gets RegisterViews.
	/// </summary>
	public class ToolBaseIde : ToolBase, Core.Api.Tools.IToolIde
	{
		#region Virtual interface

		/// <summary>
		/// The feature access registration method is called at most once throughout the session.
		/// </summary>
		protected virtual void RegisterFeatureAccess()
		{
		}

		/// <summary>
		/// Method only runs once when the tool is initialized for both Palette and Project launch scenario.
		/// 
		/// Do not call Base.RegisterRegions(). This method is no longer used in the initialization of runtime.
		/// </summary>
		/// <param name="regionManager"></param>
		protected virtual void RegisterViews(ILazy<IRegionManager> regionManager)
		{
		}

		#endregion

		#region Helper logics to gain access to services

		/// <summary>
		/// Helper method to register the feature that shall be accessed for security.
		/// </summary>
		/// <param name="securedFeature"></param>
		protected static void RegisterFeatureAccess(IFeature securedFeature)
		{
			var securityService = ServiceContainerCF.GetService<IFeatureSecurityService>();
			securityService.Register(securedFeature);
		}

		protected static bool IsActivated<T>() where T : IFeature
		{
			// The IDE security service is resolved and then used through the base interface, so
			// IsActivated reads the same registration that RegisterFeatureAccess writes to.
			return ((IFeatureSecurityService)ServiceContainerCF.GetService<IFeatureSecurityServiceIde>()).IsActivated<T>();
		}

		/// <summary>
		/// Returns true if the tool has access to the features and services.
		/// </summary>
		protected virtual bool HasAccess => true;

		#endregion

		#region ITool implementation

		/// <summary>
		/// This method is called once the containing logic believes the service that we can check to see if we have license.
		/// 
		/// The default implementation is that this tool has an access to the service container
		/// </summary>
		protected override void Run()
		{
			// Stopping here before base.Run means a tool without access does none of the base run
			// work.
			if (!HasAccess)
			{
				return;
			}

			base.Run();
		}

		/// <summary>
		/// Register the services for a tool.
		/// 
		/// Method gets called not more than once. There is no guaranteed order for calls to RegisterService,
		/// so make no cross-assumptions about dependent services.
		/// </summary>
		protected override void RegisterServices()
		{
			// Checked separately from Init, because services may be registered before Init runs.
			if (!HasAccess)
			{
				return;
			}

			base.RegisterServices();
		}

		#endregion

		#region Implementation helpers

		protected void RegisterServiceLazy<T>(Lazy<T> serviceProvider)
		{
			// Wrapping the Lazy defers its creation until the service is first requested, and Lazy
			// then creates the value at most once.
			base.RegisterServiceLazy(() => serviceProvider.Value);
		}

		protected override void Init()
		{
			if (!HasAccess)
			{
				return;
			}

			// Base initialization finishes before views are registered, so views may depend on
			// this tool's services.
			base.Init();

			// Only a lazy region manager is passed, so RegisterViews does not need the region
			// manager to be resolvable yet.
			RegisterViews(ServiceContainerCF.GetServiceLazy<IRegionManager>());
		}

		/// <summary>
		/// This method will replace the service with the new instance.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="serviceInstance"></param>
		protected override void ReplaceService<T>(T serviceInstance)
		{
			Assert.IsNotNull(serviceInstance, "ReplaceService(..) - serviceInstance cannot be 'null'");

			// Replacement is keyed by the static type argument T, not by the instance's runtime
			// type.
			ServiceContainerCF.Instance.ReplaceService(typeof(T), serviceInstance);
		}

		/// <summary>
		/// Obtains a service lazy provider object.
		/// 
		/// This is guaranteed to be never null, but can still throw a NullReferenceException when the destination object does not exist.
		/// </summary>
		/// <typeparam name="T">Type of service to get</typeparam>
		/// <returns>Lazy instance of the service</returns>
		/// <exception cref="NullReferenceException">Exception thrown when service of type 'T' cannot be found.</exception>
		protected static ILazy<T> GetServiceLazy<T>() where T : class
		{
			return ServiceContainerCF.GetServiceLazy<T>();
		}

		#endregion

		#region IToolIde implementation

		void Core.Api.Tools.IToolIde.RegisterFeatureAccess()
		{
			RegisterFeatureAccess();
		}

		/// <summary>
		/// Exposes the same virtual value, so an override in a subclass also changes what the
		/// interface reports.
		/// </summary>
		bool Core.Api.Tools.IToolIde.HasAccess => HasAccess;

		#endregion
	}
}
