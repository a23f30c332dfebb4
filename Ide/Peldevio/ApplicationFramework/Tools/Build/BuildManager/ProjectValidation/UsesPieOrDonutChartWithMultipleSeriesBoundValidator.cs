/*
 * Flags screens where a Pie or Donut chart's series value is bound more than once, as a build
 * validation step exported through MEF as an IProjectValidator. Validate runs a fixed pipeline
 * over instance fields: designer metadata yields each screen's comma-split Pie/Donut detail
 * values, and XAML cross-references ending in the chart tag yield the bindings. Each binding is
 * reduced to a series name and counted against that screen's values, and any repeats go into one
 * compiler error. Each step reads the field the previous one filled, so they must run in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Peldevio.ApplicationFramework.Controls.Chart;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    [Export(typeof(IProjectValidator))]
    public class UsesPieOrDonutChartWithMultipleSeriesBoundValidator : ProjectValidatorBase
    {
        private readonly ILazy<ICrossReferenceService> _crossReferenceService;
        private readonly ILazy<ICrossReferenceQueryService> _crossReferenceQueryService;

        /// <summary>
        /// Rebuilt on every Validate call, with one entry per metadata item that has any details,
        /// even when none of them are Pie or Donut values.
        /// </summary>
        private List<ScreenWithCharts> _screensWithCharts;
        private List<ICrossReferenceItem> _chartBindings;
        private string _buildErrorMessage;
        private List<ValueTuple<string, List<string>>> _screensWithChartsWithFaultyBindings;

        /// <summary>
        /// With no ImportingConstructor present, MEF composition uses this parameterless form,
        /// which resolves every service lazily from ServiceContainerCF.
        /// </summary>
        public UsesPieOrDonutChartWithMultipleSeriesBoundValidator() : this(
            ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
            ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
            ServiceContainerCF.GetServiceLazy<IErrorListService>(),
            ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
            ServiceContainerCF.GetServiceLazy<ICrossReferenceQueryService>())
        {
        }

        public UsesPieOrDonutChartWithMultipleSeriesBoundValidator(
            ILazy<ICrossReferenceService> crossReferenceService,
            ILazy<IGlobalReferenceService> globalReferenceService,
            ILazy<IErrorListService> errorListService,
            ILazy<IOutputWindowService> outputWindowService,
            ILazy<ICrossReferenceQueryService> crossReferenceQueryService) : base(globalReferenceService,
            errorListService, outputWindowService)
        {
            this._crossReferenceService = crossReferenceService;
            this._crossReferenceQueryService = crossReferenceQueryService;
        }

        public override bool Validate()
        {
            // Resetting here keeps results from an earlier run out of this one; the other two
            // fields are replaced wholesale by later steps.
            _buildErrorMessage = "";
            _screensWithCharts = new List<ScreenWithCharts>();

            // With no metadata item carrying details there is nothing to check, so the project
            // passes.
            if (!TryGetScreensWithCharts()) return true;
            
            GetChartBindings();
            ValidateChartBindings();
            BuildErrorMessage();

            if (string.IsNullOrEmpty(_buildErrorMessage))
                return true;

            // All faulty screens are reported together in this one error.
            ErrorListService.AddNewCompilerError(_buildErrorMessage, false);
            return false;
        }

        private bool TryGetScreensWithCharts()
        {
            // Lazy services are only resolved here, on first use of Value.
            var metadata = _crossReferenceService.Value.GetReferences<IDesignerProjectItemMetadata>().Where(i => i.Details.Count > 0).ToList();
            // Enum.GetName plus a dot yields the detail keys "Pie." and "Donut.".
            var pieName = Enum.GetName(typeof(ChartType), ChartType.Pie) + ".";
            var donutName = Enum.GetName(typeof(ChartType), ChartType.Donut) + ".";
            foreach (var item in metadata)
            {
                var values = GetChartValuesFromDetails(item, pieName, donutName);
                // A detail value may list several series separated by commas, so "A,B" and "C"
                // flatten to [A, B, C]. An item without matching details gets an empty list and is
                // filtered out in ValidateChartBindings.
                var screenWithCharts = new ScreenWithCharts(item.ScreenName, values.SelectMany(value => value.Split(',')).ToList());
                _screensWithCharts.Add(screenWithCharts);
            }
            // This is true whenever metadata had any item, because every item is added above.
            return _screensWithCharts.Count > 0;
        }

        private static IEnumerable<string> GetChartValuesFromDetails(IDesignerProjectItemMetadata item, string pieName, string donutName)
        {
            // The key is carried into the tuple but only the values are returned.
            var keyValuePairs = item.Details.Where(detail => detail.Key.EqualsAny(new[] { pieName, donutName })).Select(detail => (detail.Key, detail.Value)).ToList();
            return keyValuePairs.Select(keyValuePair => keyValuePair.Item2).ToList();
        }

        private void GetChartBindings()
        {
            // Keeps XAML component references not marked to skip validation whose target property
            // ends with the chart tag.
            _chartBindings = _crossReferenceQueryService.Value.GetReferences<ICrossReferenceItem>(
                    CrossReferenceTypes.XamlComponent.ToString())
                .Where(i => (!i.IgnoreValidation) && i.TargetPropertyName.EndsWith(CrossReferenceKeys.ChartTag)).ToList();
        }

        private void ValidateChartBindings()
        {
            // Only screens with at least one series value are checked.
            _screensWithChartsWithFaultyBindings = GetChartBindingNamesForScreensWithFaultyBindings(_screensWithCharts.Where(screenWithCharts => screenWithCharts.ValuesForEachSeries.Count > 0));
        }

        private List<ValueTuple<string, List<string>>> GetChartBindingNamesForScreensWithFaultyBindings(IEnumerable<ScreenWithCharts> screensWithCharts)
        {
            List<ValueTuple<string, List<string>>> screensWithFaultyBindings = new List<ValueTuple<string, List<string>>>();
            foreach (var screenWithCharts in screensWithCharts)
            {
                screensWithFaultyBindings.Add(new ValueTuple<string, List<string>>(screenWithCharts.ScreenName, GetChartBindingNamesForScreenWithFaultyBindings(screenWithCharts).ToList()));
            }
            return screensWithFaultyBindings;
        }

        private IEnumerable<string> GetChartBindingNamesForScreenWithFaultyBindings(ScreenWithCharts screenWithCharts)        
        {
            var existingScreenBindingForChart = "";
            var screenBindingCounter = 0;
            var chartBindingNamesWithFaultyBindings = new List<string>();
            // Bindings belong to a screen when TargetFullName starts with its name. They are
            // processed in _chartBindings order, and the last series name and its counter are
            // shared across the loop by ref, so consecutive bindings to the same series keep
            // counting.
            foreach (var chartBinding in _chartBindings.Where(chartBinding => chartBinding.TargetFullName.StartsWith(screenWithCharts.ScreenName)))
            {
                chartBindingNamesWithFaultyBindings.AddRange(GetChartBindingNameForChartBindingWithFaultyBinding(screenWithCharts, chartBinding, ref existingScreenBindingForChart, ref screenBindingCounter));
            }
            // Several bindings can report the same series name, hence Distinct.
            return chartBindingNamesWithFaultyBindings.Distinct();
        }

        private static IEnumerable<string> GetChartBindingNameForChartBindingWithFaultyBinding(
            ScreenWithCharts screenWithCharts, ICrossReferenceItem chartBinding, ref string existingScreenBindingForChart, ref int screenBindingCounter)
        {
            // Example: screen "S", TargetName "SC" and TargetFullName "SCB" plus the chart tag
            // give chart name "C", then removing "C", "S" and the tag leaves series name "B".
            var chartBindingName = chartBinding.TargetName.Replace(screenWithCharts.ScreenName, "");
            var screenBindingName = chartBinding.TargetFullName.Replace(chartBindingName, "").Replace(screenWithCharts.ScreenName, "").Replace(CrossReferenceKeys.ChartTag, "");
            GetScreenBindingCount(screenBindingName, ref existingScreenBindingForChart, ref screenBindingCounter);
            return GetExceedingScreenBindingsForChart(screenWithCharts, screenBindingName, ref screenBindingCounter);
        }

        private static void GetScreenBindingCount(string screenBindingName, ref string existingScreenBindingForChart, ref int screenBindingCounter)
        {
            // The count restarts whenever the series name differs from the previous binding's.
            if (existingScreenBindingForChart != screenBindingName)
            {
                existingScreenBindingForChart = screenBindingName;
                screenBindingCounter = 0;
            }
        }
        
        private static IEnumerable<string> GetExceedingScreenBindingsForChart(ScreenWithCharts screenWithCharts, string screenBindingName, ref int screenBindingCounter)
        {
            var chartBindingNamesWithFaultyBindings = new List<string>();
            // Matches are the screen's series values equal to this binding's series name, so every
            // name added is that series name itself.
            var bindingName = screenWithCharts.ValuesForEachSeries.Where(bind => bind == screenBindingName);
            
            foreach (var name in bindingName)
            {
                screenBindingCounter += 1;
                // Example: values [A, A] with one binding to "A" counts 1 then 2, reporting "A";
                // values [A] with two consecutive bindings to "A" reaches 2 on the second binding
                // and also reports it.
                if(!chartBindingNamesWithFaultyBindings.Contains(name) && screenBindingCounter > 1)
                    chartBindingNamesWithFaultyBindings.Add(name);
            }
            return chartBindingNamesWithFaultyBindings;
        }

        private void BuildErrorMessage()
        {
            var chartCounter = new StringBuilder();
            // Screens whose fault list is empty are skipped.
            foreach (var (screenName, chartBindingNamesWithFaultyBindings) in _screensWithChartsWithFaultyBindings.Where(chartNameWithFaultyBinding => chartNameWithFaultyBinding.Item2.Count > 0))
            {
                // Each screen contributes its name, then one faulty series per line, each followed
                // by a newline.
                var faultList = screenName + "\n" + string.Join("\n", chartBindingNamesWithFaultyBindings) + "\n";
                chartCounter.AppendFormat("{0}", faultList);
            }

            // With no faults the message stays empty, which makes Validate pass.
            if (chartCounter.Length > 0)
                _buildErrorMessage = string.Format(TextsIde.BuildErrorMessageForPieOrDonutChartWithFaultySeriesSetup, chartCounter);
        }
    }
}
