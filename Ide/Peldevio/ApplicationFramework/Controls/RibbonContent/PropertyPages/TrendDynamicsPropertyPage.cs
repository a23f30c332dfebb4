using Peldevio.ApplicationFramework.Controls.PropertySheet;

namespace Peldevio.ApplicationFramework.Controls.RibbonContent.PropertyPages
{
    /// <summary>
    /// The property sheet's trend viewer's dynamics display page (EffectsPropertyPageProvider offers it); the sheet creates it by its type.
    /// </summary>
    public class TrendDynamicsPropertyPage : PropertyPage
    {
    }
}
