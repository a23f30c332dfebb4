/*
 * Feature that carries only an enabled flag for the close-application action, passing false as the
 * base constructor's first argument.
 */
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Tools.ProjectSupport.Features
{
    public class CloseApplicationActionFeature : Feature, ICloseApplicationActionFeature
    {
        public CloseApplicationActionFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
