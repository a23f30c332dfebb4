/*
 * Feature switch known by its type, enabled per the constructor argument; the base always receives
 * false first.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Features
{
    public class ExportOnlyExtensionTagsFeature : Feature
    {
        public ExportOnlyExtensionTagsFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
