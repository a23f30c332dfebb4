/*
 * Feature switch known by its type, enabled per the constructor argument; the base always receives
 * false first.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Features
{
    public class UseOnlyDefaultNamesForTagsFeature : Feature
    {
        public UseOnlyDefaultNamesForTagsFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
