/*
 * Holds the Fill, Outline and OutlineThickness property names as shared string constants.
 */
namespace Peldevio.ApplicationFramework.Controls.Script
{
    public static class SpecialAdaptionProperties
    {
        public const string FillPropertyName = "Fill";

        public const string OutlinePropertyName = "Outline";

        public const string OutlineThicknessPropertyName = "OutlineThickness";
    }
}
