/*
 * Fails project validation when a cross-referenced designer item named "LegacyScreenObjects" has a
 * detail key that matches a deprecated chart type, unless the feature that reactivates those chart
 * types is on. Validate checks the feature flag captured at construction first, then asks the
 * cross-reference service whether such keys are used. Only on a hit does it build a message
 * listing the offending screens and add it to the error list as one compiler error. The class is
 * exported through MEF as an IProjectValidator.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Controls.Chart;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// 非推奨化したグラフタイプが使用されているか Buildタブでチェック
    /// </summary>
    [Export(typeof(IProjectValidator))]
    public class UsesDeprecatedChartTypesValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Detail keys are compared to these strings exactly, so each entry is a chart type value
        /// followed by the same resource text; a key without that suffix does not match.
        /// </summary>
        private readonly string[] DeprecatedChartTypes =
        {
            ChartType.AreaHighLowClose + Resources.Strings.Common.ChartError,
            ChartType.AreaBand + Resources.Strings.Common.ChartError,
            ChartType.DiscreteLine + Resources.Strings.Common.ChartError,
            ChartType.BarVailedRange + Resources.Strings.Common.ChartError,
            ChartType.DiscreteBarGraph + Resources.Strings.Common.ChartError
        };
        private readonly ILazy<ICrossReferenceService> _crossReferenceService;
        /// <summary>
        /// The pass/fail check examines only items whose ItemName equals this key.
        /// </summary>
        private const string LegacyScreenObjectsKey = "LegacyScreenObjects";
        private readonly bool _isDeprecated;

        /// <summary>
        /// Parameterless constructor that resolves each dependency from the service container.
        /// </summary>
        public UsesDeprecatedChartTypesValidator()
            : this(ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                   ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                   ServiceContainerCF.GetServiceLazy<IErrorListService>(),
                   ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
                   ServiceContainerCF.GetService<IFeatureSecurityServiceIde>())
        {
        }

        public UsesDeprecatedChartTypesValidator(ILazy<ICrossReferenceService> crossReferenceService, ILazy<IGlobalReferenceService> globalReferenceService, ILazy<IErrorListService> errorListService, ILazy<IOutputWindowService> outputWindowService, IFeatureSecurityServiceIde featureSecurityService)
            : base(globalReferenceService, errorListService, outputWindowService)
        {
            _crossReferenceService = crossReferenceService;
            // The flag is read once here, so changing the feature after construction does not
            // affect this instance.
            _isDeprecated = ((IFeatureSecurityService)featureSecurityService).IsActivated<ReactivateDeprecatedChartTypesFeature>();
        }

        public override bool Validate()
        {
            // With the reactivation feature active, deprecated chart types are allowed, and
            // validation passes without querying the cross-reference service.
            if (_isDeprecated)
            {
                return true;
            }

            if (UsesDeprecatedChartTypesForLegacyScreenObject())
            {
                var errorMessage = string.Format(TextsIde.BuildErrorMessageForDeprecatedChartTypes);
                // The detailed lines are added only after the check has found a use, so the
                // service is queried a second time.
                AddDeprecatedChartTypesMessage(ref errorMessage);
                ErrorListService.AddNewCompilerError(errorMessage, false);
                return false;
            }
            return true;
        }

        private void AddDeprecatedChartTypesMessage(ref string errorMessage)
        {
            var builder = new StringBuilder();
            builder.Append(errorMessage);

            // Unlike the check, this gathers every designer item with at least one detail, not
            // only the legacy screen objects entry.
            var legacyItems = _crossReferenceService.Value.GetReferences<IDesignerProjectItemMetadata>()
                .Where(x => x.Details.Count > 0).ToList();

            foreach (var legacyItem in legacyItems)
            {
                var deprecatedDetails = legacyItem.Details
                    .Where(x=>DeprecatedChartTypes.Contains(x.Key))
                    .Select(x => x.Key)
                    .ToList();
                if (deprecatedDetails.Any())
                {
                    // Example: keys for AreaBand and DiscreteLine on one screen give a single line
                    // with both keys joined by a comma, plus that screen's name.
                    var errorMessageDetailed = string.Format(TextsIde.BuildErrorMessageForDeprecatedChartTypesDetailed, string.Join(",", deprecatedDetails), legacyItem.ScreenName);
                    // A detail line whose text already appears in the incoming message is not
                    // appended again.
                    if (!errorMessage.Contains(errorMessageDetailed))
                    {
                        // Each screen's line starts on a new line after the headline text.
                        builder.AppendFormat("\n" + "{0}", errorMessageDetailed);
                    }
                }
            }
            // The result is written back through ref, so Validate passes the combined text to the
            // error list.
            errorMessage = builder.ToString();
        }

        private bool UsesDeprecatedChartTypesForLegacyScreenObject()
        {
            // Returns true as soon as any detail key of any matching item is deprecated, and false
            // when the service returns no such item.
            return _crossReferenceService.Value.GetReferences<IDesignerProjectItemMetadata>()
                .Where(x => x.ItemName == LegacyScreenObjectsKey)
                .SelectMany(x => x.Details)
                .Any(x => DeprecatedChartTypes.Contains(x.Key));
        }
    }
}
