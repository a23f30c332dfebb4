/*
 * Holds one brand for the new-project wizard: its name, a list of controller protocols and a
 * bitmap image. The constructor loads the image from the given file when that file exists and
 * otherwise uses a default image path built from CloudConstants.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public class BrandInfo
    {
        private string brandName;
        private IList<IControllerProtocol> controllerProtocols;
        private BitmapImage imageSource;

        public ImageSource ImageSource
        {
            get { return imageSource; }
            // Assigning the same instance returns early and leaves the field unchanged.
            set
            {
                if (imageSource == value)
                {
                    return;
                }

                // The as cast turns any ImageSource that is not a BitmapImage into null, so the
                // getter then returns null.
                imageSource = value as BitmapImage;
            }
        }

        public BrandInfo(string brandName, string imageName)
        {
            // The protocol list starts empty, so it is not null unless the setter replaces it with
            // null.
            controllerProtocols = new List<IControllerProtocol>();
            this.brandName = brandName;

            // A null or empty name, or a path with no file behind it, takes the default image.
            if (string.IsNullOrEmpty(imageName) || !File.Exists(imageName))
            {
                SetDefaultImage();
                return;
            }

            imageSource = new BitmapImage(new Uri(imageName));
        }

        void SetDefaultImage()
        {
            // The URI is the default image path constant followed by "/", the resource directory
            // constant, "/" and the image name constant.
            Uri uri = new Uri(string.Format(CloudConstants.APPSTORE_DEFAULT_IMAGE_PATH + @"/{0}/{1}", CloudConstants.APPSTORE_RESPOURCE_DIR, CloudConstants.NO_APPLICATION_IMAGE));
            imageSource = new BitmapImage(uri);
     
        }

        public IList<IControllerProtocol> ControllerProtocols
        {
            get { return controllerProtocols; }
            set
            {
                if (controllerProtocols == value)
                {
                    return;
                }

                controllerProtocols = value;
            }
        }

        public string BrandName
        {
            get { return brandName; }
            set { brandName = value; }
        }
    }
}
