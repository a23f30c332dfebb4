namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Tag name parts the designer import's conversion helper builds and strips.
    /// No code in the repository shows these values, so each stands for its own member name.
    /// </summary>
    public static class ConstantValues
    {
        public const string GlobalDataItemNo = "GlobalDataItemNo";
        public const string ControllerAndTagAddressIncludeSyntax = "ControllerAndTagAddressIncludeSyntax";
        public const string ControllerAndTagAddressIgnoreSyntax = "ControllerAndTagAddressIgnoreSyntax";

        /// <summary>
        /// The thumbnail size of a converted screen: the screen item's own (master thumbnail width).
        /// </summary>
        public static readonly int ThumbnailSize = ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width;
    }
}
