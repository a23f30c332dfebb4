/*
 * Checks a project before build and fails when a screen holding a pie, donut or radar chart has
 * that chart's Y tag bound through a dynamic tag. Validate first collects screens whose designer
 * metadata names such charts into _screensWithChart, then loads the dynamic-tag cross references
 * that target a YTagBound property into _dynamicTagReferences. It then matches each screen's
 * references against its chart field names and joins any hits into one compiler error message.
 * These steps must run in that order, because the message building reads both fields.
 */
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Controls.Chart;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    [Export(typeof(IProjectValidator))]
    internal class UsesPieDonutOrRadarChartWithYTagBoundValidator : ProjectValidatorBase
    {
        private readonly ILazy<ICrossReferenceService> _crossReferenceServiceLazy;
        private readonly ILazy<ICrossReferenceQueryService> _crossReferenceQueryLazy;
        /// <summary>
        /// Filled by FetchScreensWithRadarChart and read when the error message is built.
        /// </summary>
        private List<ScreenWithCharts> _screensWithChart = new List<ScreenWithCharts>();
        /// <summary>
        /// Stays null until FetchDynamicTagCrossReferences runs, so every method that reads it has
        /// to run after that call.
        /// </summary>
        private List<ICrossReferenceItem> _dynamicTagReferences;

        /// <summary>
        /// Resolves each service lazily from the service container; the internal constructor lets
        /// callers pass the services in directly.
        /// </summary>
        public UsesPieDonutOrRadarChartWithYTagBoundValidator()
            : this(
                ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>(),
                ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
                ServiceContainerCF.GetServiceLazy<ICrossReferenceQueryService>())
        { }

        internal UsesPieDonutOrRadarChartWithYTagBoundValidator(
            ILazy<ICrossReferenceService> crossReferenceServiceLazy,
            ILazy<IGlobalReferenceService> globalReferenceServiceLazy,
            ILazy<IErrorListService> errorListServiceLazy,
            ILazy<IOutputWindowService> outputWindowServiceLazy,
            ILazy<ICrossReferenceQueryService> crossReferenceQueryLazy) :
            base(globalReferenceServiceLazy, errorListServiceLazy, outputWindowServiceLazy)
        {
            _crossReferenceServiceLazy = crossReferenceServiceLazy;
            _crossReferenceQueryLazy = crossReferenceQueryLazy;
        }

        public override bool Validate()
        {
            // Passes when no screen holds a pie, donut or radar chart, or when no such chart has a
            // Y tag bound through a dynamic tag; otherwise adds one compiler error and fails.
            if (!FetchScreensWithRadarChart())
                return true;

            // Runs only after at least one chart screen is found, so the cross-reference query is
            // skipped for projects without these charts.
            FetchDynamicTagCrossReferences();
            var errorMessage = CreateDynamicTagErrorMessage();
            if (string.IsNullOrEmpty(errorMessage))
                return true;

            ErrorListService.AddNewCompilerError(errorMessage, false);
            return false;
        }

        private bool FetchScreensWithRadarChart()
        {
            // Each metadata entry describes one designer item, and its Details map keys to values.
            var itemMeta = _crossReferenceServiceLazy.Value.GetReferences<IDesignerProjectItemMetadata>();

            // Items without details can't name a chart, so they are dropped before the search.
            var projectItems = itemMeta.Where(item => item.Details.Count > 0).ToList();
            // Interpolating an enum value writes its member name, so these build detail keys such
            // as RadarChart.
            var radarChartString = $"{ChartType.Radar}Chart";
            var pieChartString = $"{ChartType.Pie}Chart";
            var donutString = $"{ChartType.Donut}Chart";

            foreach (var projectItem in projectItems)
            {
                var chartFieldNames = GetChartFieldNamesIfProjectItemIsContainingAny(projectItem, new List<string>() { radarChartString, pieChartString, donutString });
                if (!chartFieldNames.Any())
                    continue;

                // A detail value may list several chart field names separated by commas, so
                // "Chart1,Chart2" becomes two entries for the screen.
                _screensWithChart.Add(new ScreenWithCharts(projectItem.ScreenName, chartFieldNames.SelectMany(text => text.Split(',')).ToList()));
            }

            return _screensWithChart.Count > 0;
        }

        private static List<string> GetChartFieldNamesIfProjectItemIsContainingAny(IDesignerProjectItemMetadata projectItem, List<string> strings)
        {
            var chartDetails = projectItem.Details.Where(detail => detail.Key.EqualsAny(strings));
            // Only the detail values are returned; they are the chart field names, not the keys.
            return chartDetails.Select(details => (details.Key, details.Value)).Select(details => details.Value).ToList();
        }

        private void FetchDynamicTagCrossReferences()
        {
            // Keeps only dynamic-tag references that aren't marked to skip validation and whose
            // target property ends in ".YTagBound".
            _dynamicTagReferences = _crossReferenceQueryLazy.Value.GetReferences<ICrossReferenceItem>(CrossReferenceTypes.DynamicTags.ToString())
              .Where(reference =>
                  reference.IgnoreValidation == false
                  && reference.TargetPropertyName.EndsWith(".YTagBound")
              ).ToList();
        }

        private List<(string screenName, List<string> referencedTagList)> FetchReferencedTags()
        {
            // Screens with an empty attached list can't match any reference, so they are left out.
            return CreateErrorMessageListFromScreens(_screensWithChart.Where(screen => screen.ScreensAttachedDynamicTags.Count > 0));
        }

        private List<(string screenWithPieChartFields, List<string> tagNameList)> CreateErrorMessageListFromScreens(IEnumerable<ScreenWithCharts> screensWith)
        {
            var screensWithChart = new List<(string screenWithPieChartFields, List<string> tagNameList)>();

            foreach (var screen in screensWith)
            {
                screensWithChart.Add((screen.ScreenName, GetReferencedTagNamesIfThereIsAny(screen).ToList()));
            }

            return screensWithChart;
        }

        private IEnumerable<string> GetReferencedTagNamesIfThereIsAny(ScreenWithCharts screen)
        {
            const string ignoredFullname = "";
            var currentScreenModulo = 0;
            var currentScreenFullName = ignoredFullname;
            var requireMoreDynamicTags = new List<string>();

            // Matches references to the screen by the start of their target's full name.
            foreach (var screenDynamicTag in _dynamicTagReferences.Where(reference => reference.TargetFullName.StartsWith(screen.ScreenName)))
            {
                requireMoreDynamicTags.AddRange(GetCounterDependentDynamicTags(screen, screenDynamicTag, ref currentScreenFullName, ref currentScreenModulo));
            }

            // Several references can resolve to the same name, so duplicates are removed before
            // reporting.
            return requireMoreDynamicTags.Distinct();
        }

        private static IEnumerable<string> GetCounterDependentDynamicTags(ScreenWithCharts screen, ICrossReferenceItem screenDynamicTag, ref string currentScreenFullName, ref int currentScreenModulo)
        {
            // Removing the screen name from the target name leaves the field part, for example
            // "Screen1Pie" becomes "Pie".
            var fieldName = screenDynamicTag.TargetName.Replace(screen.ScreenName, "");
            // Every occurrence of the field part, the screen name and every dot is removed, so
            // with field "Pie" and screen "Screen1", "Screen1.Chart1.Pie" becomes "Chart1".
            var currentTargetName = screenDynamicTag.TargetFullName.Replace(fieldName, "").Replace(screen.ScreenName, "").Replace(".", "");

            // The counter starts again at zero whenever the reduced target name differs from the
            // one seen before.
            CalculateTheCounterForSource(currentTargetName, ref currentScreenFullName, ref currentScreenModulo);

            return CalculateTheCounterForDynamicRecordWithTheScreenContext(screen, currentTargetName, ref currentScreenModulo);
        }

        private static void CalculateTheCounterForSource(string currentTargetName, ref string currentScreenFullName, ref int currentScreenModulo)
        {
            // Both values are passed by reference, so the caller's tracking state changes across
            // loop iterations.
            if (currentScreenFullName != currentTargetName)
            {
                currentScreenFullName = currentTargetName;
                currentScreenModulo = 0;
            }
        }

        private static IEnumerable<string> CalculateTheCounterForDynamicRecordWithTheScreenContext(ScreenWithCharts screen, string currentTargetName, ref int currentScreenModulo)
        {
            var dynamicTag = new List<string>();

            // Only entries equal to the reduced target name are considered, so the result is
            // either empty or holds that single name once.
            foreach (var dynamicTagCandidate in screen.ScreensAttachedDynamicTags.Where(tag => tag == currentTargetName))
            {
                currentScreenModulo += 1;

                if (dynamicTag.Contains(dynamicTagCandidate) == false && currentScreenModulo > 0)
                    dynamicTag.Add(dynamicTagCandidate);
            }
            return dynamicTag;
        }

        /// <summary>
        /// Returns an empty string when no screen has a matching tag, which Validate treats as a
        /// pass.
        /// </summary>
        private string CreateDynamicTagErrorMessage()
        {
            var stringBuilder = new StringBuilder();
            var screensAndReferencedTags = FetchReferencedTags();

            // Screens with no matching tags are skipped, so they don't appear in the message.
            foreach (var screenWithReferencedTag in screensAndReferencedTags.Where(screenAndReferencedTags => screenAndReferencedTags.referencedTagList.Count > 0))
            {
                var screenName = screenWithReferencedTag.screenName;
                var referencedTags = screenWithReferencedTag.referencedTagList;
                var referencedTagsText = string.Join(", ", referencedTags);
                var errorMessage = screenName + " uses following tags: " + referencedTagsText;

                // Puts each screen's entry on its own line, starting with a newline and a space.
                stringBuilder.AppendFormat("\n {0} ", errorMessage);
            }

            if (stringBuilder.Length > 0)
                return string.Format(TextsIde.BuildErrorMessageForPieDonutRadarChartWithFaultySeriesSetup, stringBuilder);

            return string.Empty;
        }
    }
}
