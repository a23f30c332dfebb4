namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for handling fonts. 
    /// </summary>
    public interface IFontObject
    {
        /// <summary>
        /// Current Font Family
        /// </summary>
        string FontFamily { get; set; }

        /// <summary>
        /// Current Font Size
        /// </summary>
        int FontSize { get; set; }

        /// <summary>
        /// Intital Font Family
        /// </summary>
        string InitialFontFamily { get; set; }

        /// <summary>
        /// Initial Font Size
        /// </summary>
        int InitialFontSize { get; set; }
    }
}
