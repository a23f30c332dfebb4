namespace Peldevio.ApplicationFramework.Controls
{
    public partial class Button
    {
        /// <summary>
        /// The state names the button's pictures are rendered and named by: the plain states, and
        /// per symbol interval the state followed by the interval's index.
        /// </summary>
        private const string normal = "normal";
        private const string pressed = "pressed";
        private const string disabled = "disabled";
        private const string StateNameFormat = "{0}_{1}";

        /// <summary>
        /// The same state names as they stand in a picture file's name (for example
        /// invert_22_45_normal.png).
        /// </summary>
        private const string NormalImageFile = normal;
        private const string PressedImageFile = pressed;
        private const string DisabledImageFile = disabled;

        /// <summary>
        /// The name of the file name pattern's group holding the symbol index.
        /// </summary>
        private const string SymbolIndexGroupName = "index";
    }
}
