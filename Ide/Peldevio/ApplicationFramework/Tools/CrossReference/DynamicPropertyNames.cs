namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    /// <summary>
    /// Names of the properties a screen element gets dynamically. The font is the "Font" property,
    /// the name the information designer import writes for an element's font.
    /// </summary>
    internal static class DynamicPropertyNames
    {
        public const string FONT = "Font";
    }
}
