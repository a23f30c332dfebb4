/*
 * Appearance info for a bevel, with a settable width and style and a changed flag for each.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IEffectsInfo : IAppearanceInfo
    {       
        double BevelWidth { get; set; }
        BevelStyle BevelStyle { get; set; }

        bool IsBevelStyleChanged { get; }
        bool IsBevelWidthChanged { get; }
    }
}
