/*
 * Carries decoded image facts (frame count, target size and resolution) from the frame iterator to
 * the per-frame image callbacks.
 */
namespace Peldevio.ApplicationFramework.Common.Graphics
{
    internal class ImageInfoInternal
    {
        #region Properties

        public int FrameCount { get; internal set; }

        public int Width { get; internal set; }

        public int Height { get; internal set; }

        public int HorizontalResolution { get; internal set; }

        public int VerticalResolution { get; internal set; }
        #endregion
    }
}
