/*
 * Feature for the navigation manager that forwards isEnabled and always passes false as the first
 * base argument.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager.Features
{
    public class NavigationManagerFeature : Feature
    {
        public NavigationManagerFeature(bool isEnabled)
            : base(false, isEnabled)
        { 
        }
    }
}
