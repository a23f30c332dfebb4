using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Shows an IDE option in the options dialog only while the given feature is activated (or, with
    /// isEnabledWhenFeatureActivated false, only while it is not).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FeatureEnabledIdeOptionsAttribute : Attribute
    {
        public FeatureEnabledIdeOptionsAttribute(Type typeOfFeature, bool isEnabledWhenFeatureActivated = true)
        {
            TypeOfFeature = typeOfFeature;
            IsEnabledWhenFeatureActivated = isEnabledWhenFeatureActivated;
        }

        public Type TypeOfFeature { get; }

        public bool IsEnabledWhenFeatureActivated { get; }
    }
}
