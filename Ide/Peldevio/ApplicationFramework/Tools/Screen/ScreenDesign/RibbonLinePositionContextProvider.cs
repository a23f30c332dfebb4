using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Common.Ribbon;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// Ribbon context of a line's position: it applies only when every selected object is a line.
    /// No ribbon container for the line position is held anywhere, so it registers none.
    /// </summary>
    public class RibbonLinePositionContextProvider : RibbonContextProviderBase
    {
        protected override bool ObjectSupportsContext(object contextObject)
        {
            return contextObject is Line;
        }
    }
}
