/*
 * Defines a feature type that passes the caller's enabled flag to the base Feature, with false as
 * the base's first constructor argument.
 */
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Tools.Security.Feature;

namespace Peldevio.ApplicationFramework.Tools.Security.Feature
{
    public class SecurityPublicColumnFeature : Common.Features.Feature
    {
        public SecurityPublicColumnFeature(bool isEnabled) : base(false, isEnabled)
        {
        }
    }
}
