using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Constants;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.WindowManagement;
using System;

namespace Peldevio.ApplicationFramework.Common.Tools
{
    /// <summary>
    /// Basisklasse für ein Tool, das nur in der IDE verwendet wird.
    /// </summary>
    public class ToolBaseIde : ToolBase,IToolIde
    {
        /// <summary>
        ///     Kann von Tools überschrieben werden, um sich an den <see cref="AccessControlPointCF" /> zu registrieren
        /// </summary>
        protected virtual void RegisterFeatureAccess()
        {
        }

        /// <summary>
        ///     Kann von Tools überschrieben werden, um Views am <see cref="IRegionManager" /> zu registrieren
        /// </summary>
        protected virtual void RegisterViews(ILazy<IRegionManager> regionManager)
        {
        }

        /// <summary>
        ///     Helfermethode um ein allgemeines Feature am <see cref="IFeatureSecurityService" /> zu registrieren
        /// </summary>
        /// <param name="securedFeature">Das Feature das geregistriert werden soll.</param>
        /// <seealso cref="IFeatureSecurityService" />
        protected static void RegisterFeatureAccess(IFeature securedFeature)
        {
            // The service is taken from the global container without a null check, so this helper
            // relies on IFeatureSecurityService already being registered.
            var featureService = ServiceContainerCF.GetService<IFeatureSecurityService>();
            featureService.Register(securedFeature);
        }

        /// <summary>
        ///     Helfermethode welche überprüft ob ein Feature aktiv ist
        /// </summary>
        /// <typeparam name="T">Das Feature dessen Aktivierungsstatus abgefragt werden soll.</typeparam>
        /// <returns>Gibt an ob das Feature aktiv ist</returns>
        protected static bool IsActivated<T>() where T : IFeature
        {
            // This queries the IDE-specific security service, not the IFeatureSecurityService used
            // for registration.
            return ServiceContainerCF.GetService<IFeatureSecurityServiceIde>().IsActivated<T>();
        }

        /// <summary>
        ///     Ermittelt, ob das vom Tool angebotene Feature von einem aktuell angemeldeten Benutzer zur Ausführung verwendet werden
        ///     darf.
        /// </summary>        
        protected virtual bool HasAccess => true;

        /// <summary>
        ///     Führt das Tool aus, wenn der Zugriff erlaubt ist
        /// </summary>
        protected override void Run()
        {
            // When access is denied the tool does nothing at all; no error is reported.
            if (this.HasAccess)
            {
                base.Run();
            }
        }

        #region services

        /// <summary>
        ///     Registers all services that are offered by the tool.
        /// </summary>
        protected override void RegisterServices()
        {
            // Without access none of the tool's services are registered, so other components
            // looking them up will not find them.
            if (this.HasAccess)
            {
                base.RegisterServices();
            }
        }

        /// <summary>
        ///     Registers a lazily created service of the specified type.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <typeparam name="T">Type of the service.</typeparam>
        protected void RegisterServiceLazy<T>(Lazy<T> serviceProvider)
        {
            // The Lazy is adapted to a factory delegate, so the value is created on first request
            // from the container and not at registration.
            base.RegisterServiceLazy<T>(() => serviceProvider.Value);
        }

        #endregion

        protected override void Init()
        {
            // This check runs before base initialization, so a tool without access is never
            // initialized and registers no views.
            if (!this.HasAccess)
            {
                return;
            }

            base.Init();

            // The region manager is passed lazily, so overrides must not assume it exists until
            // they read its value.
            this.RegisterViews(ServiceContainerCF.GetServiceLazy<IRegionManager>());
        }

        protected override void ReplaceService<T>(T serviceInstance)
        {
            Assert.IsNotNull(serviceInstance, "serviceInstance");
            // This replaces the entry on the global container instance, so the new object is seen
            // by every consumer, not only this tool.
            ServiceContainerCF.Instance.ReplaceService(typeof(T), serviceInstance);
        }

        protected static ILazy<T> GetServiceLazy<T>() where T : class
        {
            return ServiceContainerCF.GetServiceLazy<T>();
        }

        /// <summary>
        /// Explicit implementations expose the protected members through IToolIde while keeping
        /// them hidden from the public surface of the class.
        /// </summary>
        void IToolIde.RegisterFeatureAccess()
        {
            RegisterFeatureAccess();
        }

        bool IToolIde.HasAccess
        {
            get
            {
                return HasAccess;
            }
        }
    }
}
