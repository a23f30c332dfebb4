using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Features
{
    /// <summary>
    /// Switch that hides the prefixed components; registered off by the component library tool.
    /// </summary>
    public class HidePrefixedComponentFeature : Feature
    {
        public HidePrefixedComponentFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
