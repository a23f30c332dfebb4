/*
 * Builds the IDE tool manager from a core application. It checks that the application is not null,
 * then builds a MEF catalog service from the application's startup path and the module
 * configurations. It registers the application in the shared service container, adds it to that
 * catalog service, and hands both to a new IdeToolManager.
 */
using System.Diagnostics.CodeAnalysis;
using Core.Api.Application;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.DI;
using Core.Engine.DI.Configuration;
using Core.Utilities.Assertion;
using Core.Utilities.CoreService;

namespace Core.Engine.Application {
    /// <summary>
    /// ApplicationEngine
    /// </summary>
    public sealed class ApplicationEngine {
        /// <summary>
        /// Creates the tool manager.
        /// </summary>
        /// <param name="coreApplication">The core application.</param>
        /// <param name="moduleConfigurations">The module configurations.</param>
        /// <returns>ToolManager instance</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public IToolManagerIde CreateToolManager(ICoreApplication coreApplication, ModuleConfigurations moduleConfigurations) {
            Assert.IsNotNull(coreApplication, Resource.ERROR_COREAPP_NOTNULL);

            // The catalog is rooted at the application's startup path. The module configurations
            // are passed through without a null check.
            IMefCatalogService composer = new MefCatalogService(coreApplication.StartupPath, moduleConfigurations);

            // Keyed by the ICoreApplication interface type, so lookups by that type in the shared
            // container get this instance.
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), coreApplication);

            composer.Add(coreApplication);

            return new IdeToolManager(coreApplication, composer);
        }
    }
}
