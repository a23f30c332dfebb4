/*
 * Registers ReportGenerator with the platform factory as the IReportGenerator for any target
 * platform. Its only logic is wiring the base generator to the global settings instance, an Excel
 * provider and a file helper.
 */
namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    using System.Linq;
    using Core.Api.DI;
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Service;
    using Interfaces;
    using Interfaces.Reporting;
    using Peldevio.ApplicationFramework.Common.Runtime;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using global::Core.Utilities.IO;
    using Peldevio.ApplicationFramework.Tools.Reporting.Generating;

    /// <summary>
    /// Service implementation of the <see cref="IReportGenerator"/>.
    /// </summary>
    [PlatformFactory(typeof(ReportGenerator), typeof(IReportGenerator))]
    [PlatformFactoryUsage(global::Core.Api.Platform.TargetPlatform.Any)]
    public class ReportGenerator : ReportGeneratorBase
    {
        /// <summary>
        /// Each generator gets a new ReportExcelProvider, so generators never share a provider
        /// instance.
        /// </summary>
        public ReportGenerator()
            : base(GlobalsBase.Instance, new ReportExcelProvider(), new FileHelperCF())
        {
        }
    }
}
