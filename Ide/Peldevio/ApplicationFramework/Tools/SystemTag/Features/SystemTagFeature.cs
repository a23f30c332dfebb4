using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.SystemTag.Features
{
    /// <summary>
    /// Feature for system tag tool
    /// </summary>
    public class SystemTagFeature : Feature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemTagFeature"/> class.
        /// </summary>
        /// <param name="isEnabled"> if the feature is enabled </param>
        public SystemTagFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
