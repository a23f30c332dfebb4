/*
 * Supplies IDE display text for reactivating deprecated chart types, reading the friendly name and
 * description from TextsIde and reporting the base ReactivateDeprecatedChartTypesFeature as the
 * runtime feature type.
 */
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Features
{
    public class ReactivateDeprecatedChartTypesFeatureIde : ReactivateDeprecatedChartTypesFeature
    {
        #region Properties

        protected override string FriendlyName { get { return TextsIde.ReactivateDeprecatedChartTypesFeatureFriendlyName; } }

        protected override string Description { get { return TextsIde.ReactivateDeprecatedChartTypesFeatureDescription; } }

        protected override System.Type RuntimeFeatureType { get { return typeof(ReactivateDeprecatedChartTypesFeature); } }

        #endregion
    }
}
