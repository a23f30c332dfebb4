using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The design-time font of a control, kept so that a language's font scales from it.
    /// </summary>
    public interface IFontInitialInfo
    {
        /// <summary>
        /// The design-time font family; null until first captured.
        /// </summary>
        FontFamily InitialFont { get; set; }

        double InitialFontSize { get; set; }
    }
}
