using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Features
{
    /// <summary>
    /// Allows clearing the cached non-volatile tags in the application.
    /// </summary>
    public class ClearNonVolatileValuesFeature : Feature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClearNonVolatileValuesFeature"/> class.
        /// </summary>
        public ClearNonVolatileValuesFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
