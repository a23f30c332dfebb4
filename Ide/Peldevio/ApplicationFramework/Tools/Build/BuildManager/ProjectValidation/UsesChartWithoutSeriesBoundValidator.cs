/*
 * Emits one build warning that lists, per screen, the charts with no data-source binding in the
 * cross-reference data. Validate first reads designer project item metadata to get each screen and
 * its chart names. It then gathers legacy-designer cross-reference items whose target property
 * name ends in "DataSource", and flags each chart that none of those items points under. Validate
 * returns true on every path, so this check never fails a build.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// MEF export so the build manager can discover this validator among the IProjectValidator
    /// implementations.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    public class UsesChartWithoutSeriesBoundValidator : ProjectValidatorBase
    {
        private readonly ILazy<ICrossReferenceService> _crossReferenceService;
        private readonly ILazy<ICrossReferenceQueryService> _crossReferenceQueryService;

        /// <summary>
        /// Resolves all services lazily from ServiceContainerCF; the other constructor lets callers
        /// supply them directly.
        /// </summary>
        public UsesChartWithoutSeriesBoundValidator()
            : this(ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>(),
                ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
                ServiceContainerCF.GetServiceLazy<ICrossReferenceQueryService>())
        {
        }

        public UsesChartWithoutSeriesBoundValidator(ILazy<ICrossReferenceService> crossReferenceService, ILazy<IGlobalReferenceService> globalReferenceService,
            ILazy<IErrorListService> errorListService, ILazy<IOutputWindowService> outputWindowService, ILazy<ICrossReferenceQueryService> crossReferenceQueryService)
            : base(globalReferenceService, errorListService, outputWindowService)
        {
            _crossReferenceService = crossReferenceService;
            _crossReferenceQueryService = crossReferenceQueryService;
        }

        public override bool Validate()
        {
            List<ScreenWithCharts> chartInScreens;

            // With no screen carrying chart details there is nothing to check, so validation
            // passes at once.
            if (!TryGetScreenWithCharts(out chartInScreens))
            {
                return true;
            }

            var allChartSources = GetChartSources();

            var screenChartsWithoutSeriesBinding = GetScreenChartsWithoutSeriesBinding(chartInScreens, allChartSources);

            if (screenChartsWithoutSeriesBinding.Any())
            {
                var message = GetWarningMessage(screenChartsWithoutSeriesBinding);
                // Reported as a warning rather than an error, so the build continues.
                ErrorListService.AddNewCompilerError(message, isWarning : true);
            }

            return true;
        }

        private bool TryGetScreenWithCharts(out List<ScreenWithCharts> result)
        {
            result = new List<ScreenWithCharts>();
            var screenDesignerProjectItems = _crossReferenceService.Value.GetReferences<IDesignerProjectItemMetadata>();
            // Items with empty Details carry no chart names and are skipped, so they never produce
            // a ScreenWithCharts entry.
            var groupedItemsFromSameScreen = screenDesignerProjectItems.Where(x => x.Details.Count > 0).ToList();
            foreach (var groupedItem in groupedItemsFromSameScreen)
            {
                var itemDetails = groupedItem.Details.Select(x => (x.Key, x.Value)).ToList();
                var chartDetail = itemDetails.Select(x => x.Value).ToList();
                // Each detail value is a comma-separated list of chart names, flattened into one
                // list per screen; values "ChartA,ChartB" and "ChartC" give three charts. Parts
                // are not trimmed, so "A, B" yields " B".
                var screenWithCharts = new ScreenWithCharts(groupedItem.ScreenName, chartDetail.SelectMany(x => x.Split(',')).ToList());
                result.Add(screenWithCharts);
            }

            return result.Count > 0;
        }

        private List<ICrossReferenceItem> GetChartSources()
        {
            var referenceItems = _crossReferenceQueryService.Value.GetReferences<ICrossReferenceItem>(CrossReferenceTypes.LegacyDesigner.ToString());
            // Items marked IgnoreValidation are dropped, so they cannot count as a binding for any
            // chart.
            return referenceItems.Where(x => !x.IgnoreValidation && (x.TargetPropertyName.EndsWith("DataSource") || x.TargetPropertyName.EndsWith("ArchiveDataSource"))).ToList();
        }

        private List<(string DesignerProjectItem, List<string> ChartName)> GetScreenChartsWithoutSeriesBinding(List<ScreenWithCharts> chartsInScreen,
            List<ICrossReferenceItem> chartSources)
        {
            // Screens whose charts are all bound drop out through the following Where, leaving
            // only screens with at least one unbound chart.
            var noSeriesBoundCharts = chartsInScreen.Select(
                    x =>
                    {
                        // A chart counts as bound when any source's TargetFullName begins with
                        // screen\chart\. Screen "Main" and chart "Chart1" match "Main\Chart1\…",
                        // and the trailing backslash keeps "Chart10" from counting as "Chart1".
                        var unboundCharts = x.Charts.Where(chart => !chartSources.Any(csx => csx.TargetFullName.StartsWith(x.DesignerProjectItem + "\\" + chart + "\\"))).ToList();
                        return (x.DesignerProjectItem, unboundCharts);
                    }).Where(x => x.Item2.Count > 0)
                .ToList();

            return noSeriesBoundCharts;
        }

        private string GetWarningMessage(List<(string DesignerProjectItem, List<string> ChartName)> screenChartPairs)
        {
            var sb = new StringBuilder();
            foreach (var screenChartPair in screenChartPairs)
            {
                var (screen, charts) = screenChartPair;
                var screenCharts = screen + ": " + string.Join(",", charts);
                // Each screen goes on its own line as "Main: Chart1,Chart2", preceded by a
                // newline.
                sb.AppendFormat("\n{0}", screenCharts);
            }

            // The accumulated list is passed as the only format argument to the resource text.
            return String.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.BuildWarningMessageForChartWithoutSeriesSetup, sb);
        }
    }
}
