using System.Drawing;

namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Project item constants
    /// </summary>
    public class ProjectItemConstants
    {
        /// <summary>
        /// File format
        /// </summary>
        public const string ThumbnailFileFormat = "{0}.preview.png";

        /// <summary>
        /// File format
        /// </summary>
        public const string ThumbnailBackgroundFileFormat = "{0}.preview.background.png";

        /// <summary>
        /// File format
        /// </summary>
        public const string ThumbnailCombinedFileFormat = "{0}.preview.combined.png";

        /// <summary>
        /// master thumbnail size
        /// </summary>
        public static readonly Size MASTER_THUMBNAIL_SIZE = new Size(200, 200);
        
        /// <summary>
        /// large thumbnail size
        /// </summary>
        public const int LARGE_THUMBNAILSIZE = 64;

        /// <summary>
        /// small thumbnail size
        /// </summary>
        public const int SMALL_THUMBNAILSIZE = 32;
    }
}
