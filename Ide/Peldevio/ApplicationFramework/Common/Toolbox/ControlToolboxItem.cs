using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Toolbox
{
    /// <summary>
    /// Extends the toolbox item and presents the binding to the view
    /// </summary>
    public class ControlToolboxItem : PeldevioToolboxItem
    {
        #region private fields

        /// <summary>
        /// The bitmap helper
        /// </summary>
        private BitmapHelper bitmapHelper;

        private ImageSource imageSource;

        private string groupName;

        private Style style;

        /// <summary>
        /// The helper is created only on first use, which happens only when the fallback bitmap has
        /// to be converted.
        /// </summary>
        private BitmapHelper BitmapHelper
        {
            get
            {
                if (bitmapHelper == null)
                {
                    bitmapHelper = new BitmapHelper();
                }

                return bitmapHelper;
            }
        }

        private string styleName;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlToolboxItem"/> class.
        /// </summary>
        /// <param name="controlInfo">The control.</param>
        public ControlToolboxItem(IControlInfo controlInfo)
            : base(controlInfo.Type)
        {
            TypeImageExtractor typeImageExtractor = new TypeImageExtractor();

            // Instead of the class name we display the name from the metadata - for every control
            // like the ToolboxItem does.
            TrySetDisplayName(controlInfo);

            TrySetBitmap(controlInfo, typeImageExtractor);

            TrySetGroupName(controlInfo);
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets the image.
        /// </summary>
        public ImageSource ImageSource { get => imageSource; private set => imageSource = value; }

        /// <summary>
        /// Gets the name of the group internal or external.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupName { get => groupName; private set => groupName = value; }

        /// <summary>
        /// Gets the style.
        /// </summary>
        public Style Style { get => style; set => style = value; }

        /// <summary>
        /// Gets or sets the name of the style.
        /// </summary>
        public string StyleName { get => styleName; set => styleName = value; }

        #endregion

        #region private methods

        private void TrySetDisplayName(IControlInfo controlInfo)
        {
            // A null or empty metadata name keeps the display name set by the base toolbox item.
            if (string.IsNullOrEmpty(controlInfo.Metadata.DisplayName))
            {
                return;
            }

            this.DisplayName = controlInfo.Metadata.DisplayName;
        }

        private void TrySetBitmap(IControlInfo controlInfo, TypeImageExtractor typeImageExtractor)
        {
            // The image from the type metadata takes priority; the base item's Bitmap is used only
            // when no image is found.
            ImageSource imageSource = typeImageExtractor.GetImageSource(controlInfo);
            ImageSource = imageSource;

            if (ImageSource != null)
            {
                return;
            }

            // If neither source gives an image, ImageSource stays null.
            if (Bitmap != null)
            {
                ImageSource = BitmapHelper.ConvertBitmapToBitmapSource(Bitmap);
            }
        }

        private void TrySetGroupName(IControlInfo controlInfo)
        {
            GroupName = controlInfo.GroupName;
        }
        #endregion

        /// <summary>
        /// The display name in the metadata is a key of <paramref name="resourceManager"/>; a key it
        /// does not hold stands as it is.
        /// </summary>
        public ControlToolboxItem(IControlInfo controlInfo, System.Resources.ResourceManager resourceManager)
            : this(controlInfo)
        {
            if (resourceManager == null || string.IsNullOrEmpty(controlInfo.Metadata.DisplayName))
            {
                return;
            }

            string displayName = resourceManager.GetString(controlInfo.Metadata.DisplayName);
            if (!string.IsNullOrEmpty(displayName))
            {
                this.DisplayName = displayName;
            }
        }
    }
}
