using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
    /// <summary>
    /// Generate a report from the report configuration.
    /// </summary>
    [PlatformFactory(typeof(ReportGeneratorCF), typeof(IReportGenerator))]
    [PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.NET_CF, CpuArchitecture.All)]
    public class ReportGeneratorCF : ReportGeneratorBase
    {
        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReportGeneratorCF()
            : this(Common.Runtime.GlobalsBase.Instance, new ReportExcelProviderCF(), new FileHelperCF())
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="settings">Settings instance.</param>
        /// <param name="excelProvider">The excel provider.</param>
        /// <param name="fileHelperCF">The File Helper Class to generate the excel</param>
        public ReportGeneratorCF(ISettings settings, IReportExcelProvider excelProvider, FileHelperCF fileHelperCF)
            : base(settings, excelProvider, fileHelperCF)
        {
        }

        #endregion
    }
}
