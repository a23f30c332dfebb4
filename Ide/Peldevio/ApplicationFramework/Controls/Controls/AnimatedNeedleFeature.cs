/*
 * Defines a feature with no members of its own, built with the fixed base constructor arguments
 * true and false.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class AnimatedNeedleFeature : Feature
    {
        public AnimatedNeedleFeature()
            : base(true, false)
        {
        }
    }
}
