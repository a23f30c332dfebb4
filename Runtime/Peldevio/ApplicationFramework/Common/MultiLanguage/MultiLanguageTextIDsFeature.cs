using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Feature that describes the support for displaying IDs instead of
    /// language text.
    /// </summary>
    public class MultiLanguageTextIDsFeature : Feature
    {
        /// <summary>
        /// Creates a feature for multi-language text IDs enabled.
        /// </summary>
        public MultiLanguageTextIDsFeature()
            : base(true, true)
        {
        }

        /// <summary>
        /// Creates a feature that is initialized with given value.
        /// </summary>
        /// <param name="isEnabled"></param>
        public MultiLanguageTextIDsFeature(bool isEnabled)
            : base(true, isEnabled)
        {
        }        
    }
}
