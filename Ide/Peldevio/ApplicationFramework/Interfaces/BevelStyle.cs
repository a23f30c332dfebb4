namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// The BevelStyle used for the element border.
  /// </summary>
  public enum BevelStyle
    {
        /// <summary>
        /// Bevel style none
        /// </summary>
        None,
        /// <summary>
        /// Bevel style raised
        /// </summary>
        Raised,
        /// <summary>
        /// Bevel style recessed
        /// </summary>
        Sunken,
        /// <summary>
        /// Bevel style the bevel effect converter lights from the northwest
        /// </summary>
        LowProfile,
        /// <summary>
        /// Bevel style whose gradient colours the bevel visual swaps
        /// </summary>
        Glow,
    }
}
