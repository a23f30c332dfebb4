namespace System.Drawing
{
    /// <summary>
    /// Static class container for Colour extension methods.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// This is a work around since SystemColors.Control.Equals(preferences.ControlColor) is failing because of the Transparency of
        /// SystemColours.Control will always be 100,  What we are concerned with is R,G,B and A
        /// </summary>
        /// <param name="firstColor">The first.</param>
        /// <param name="secondColor">The second.</param>
        public static bool IsSameColor(this Color firstColor, Color secondColor)
        {
            return ((firstColor.A == secondColor.A)
                    && (firstColor.B == secondColor.B)
                    && (firstColor.R == secondColor.R)
                    && (firstColor.G == secondColor.G));
        }
    }
}
