/*
 * Supplies IDE display text for the alarm distributor feature from TextsIde resources and reports
 * the base AlarmDistributorAdditionalFeature as its runtime feature type.
 */
namespace Peldevio.ApplicationFramework.Common.Features
{
    public class AlarmDistributorAdditionalFeatureIde : AlarmDistributorAdditionalFeature
    {
        protected override string FriendlyName { get { return Resources.Texts.TextsIde.AlarmDistributorAdditionalFeatureFriendlyName; } }

        protected override string Description { get { return Resources.Texts.TextsIde.AlarmDistributorAdditionalFeatureDescription; } }

        protected override System.Type RuntimeFeatureType { get { return typeof(AlarmDistributorAdditionalFeature); } }
    }
}
