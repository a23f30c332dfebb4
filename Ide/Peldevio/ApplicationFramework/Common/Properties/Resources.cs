namespace Peldevio.ApplicationFramework.Common.Properties
{
    using System.Drawing;

    /// <summary>
    /// The message box images. Their bitmaps are not in the sources: each is the Windows system
    /// icon its name describes.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap QuestionImage
        {
            get { return SystemIcons.Question.ToBitmap(); }
        }

        internal static Bitmap HangImage
        {
            get { return SystemIcons.Hand.ToBitmap(); }
        }

        internal static Bitmap InfoImage
        {
            get { return SystemIcons.Information.ToBitmap(); }
        }
    }
}
