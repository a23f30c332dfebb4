using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Helper class to help extract images for types
    /// </summary>
    public class TypeImageExtractor
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TypeImageExtractor));
        private static readonly System.Resources.ResourceManager resourceManager;
        /// <summary>
        /// getImageSource appends the image name and ".png" to this base, so "Unknown_32x32"
        /// becomes ".../Images/Toolbox/Unknown_32x32.png".
        /// </summary>
        private const string imageBase = "pack://application:,,,/ResourcesIde;component/Images/Toolbox/";
        private const string ToolboxImageSuffix = "_32x32";
        private readonly Peldevio.ApplicationFramework.Common.Graphics.BitmapHelper bitmapHelper;

        /// <summary>
        /// Initializes the <see cref="TypeImageExtractor"/> class.
        /// </summary>
        static TypeImageExtractor()
        {
            // A failure to load this assembly makes the static constructor throw, so every later
            // use of TypeImageExtractor throws TypeInitializationException rather than just
            // missing icons.
            System.Reflection.Assembly resourcesAssembly = System.Reflection.Assembly.Load("Resources");
            resourceManager = new System.Resources.ResourceManager("Peldevio.ApplicationFramework.Resources.Properties.Resources", resourcesAssembly);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeImageExtractor"/> class.
        /// </summary>
        public TypeImageExtractor()
        {
            bitmapHelper = new Peldevio.ApplicationFramework.Common.Graphics.BitmapHelper();
        }

        /// <summary>
        /// Gets a stream to a WPF Image for the specified Type
        /// </summary>
        /// <param name="type">The Type to get the image for</param>
        /// <param name="requestedWidth">The requested width of the image in pixels</param>
        /// <param name="requestedHeight">The requested height of the image in pixels</param>
        /// <returns>Stream pointing to the image</returns>
        public System.IO.Stream GetStreamForWpfType(Type type, int requestedWidth, int requestedHeight)
        {
            ExtensibleIconLookup iconLookup = new ExtensibleIconLookup(type, requestedWidth, requestedHeight);
            return iconLookup.BestMatchImageStream;
        }

        /// <summary>
        /// Gets a WPF ImageSource for the specified Type
        /// </summary>
        /// <param name="type">The type to get the image for</param>
        /// <param name="requestedWidth">The width of the image in pixels</param>
        /// <param name="requestedHeight">The height of the image in pixels</param>
        /// <returns>ImageSource</returns>
        public System.Windows.Media.ImageSource GetImageSourceForWpfType(Type type, int requestedWidth, int requestedHeight)
        {
            System.IO.Stream bitmapStream = GetStreamForWpfType(type, requestedWidth, requestedHeight);

            if (bitmapStream == null)
            {
                return null;
            }

            // With OnDemand the bitmap is decoded lazily, so the stream has to stay readable until
            // the image is first used.
            return Peldevio.ApplicationFramework.Common.Graphics.BitmapHelper.CreateBitmapSourceFromStream(bitmapStream, System.Windows.Media.Imaging.BitmapCacheOption.OnDemand);
        }

        /// <summary>
        ///  Gets a WPF ImageSource for the specified Type
        /// </summary>
        /// <param name="type">The type to get the image for</param>
        /// <param name="requestedWidth">The width of the image in pixels</param>
        /// <param name="requestedHeight">The height of the image in pixels</param>
        /// <returns>The image</returns>
        public System.Drawing.Bitmap GetBitmapForWpfType(Type type, int requestedWidth, int requestedHeight)
        {
            System.Windows.Media.Imaging.BitmapSource bitmapSource = GetImageSourceForWpfType(type, requestedWidth, requestedHeight) as System.Windows.Media.Imaging.BitmapSource;

            if (bitmapSource == null)
            {
                return null;
            }

            return bitmapHelper.ConvertBitmapSourceToBitmap(bitmapSource);
        }

        /// <summary>
        /// Gets a stream of the image relating to the type
        /// </summary>
        /// <param name="type">The type to get the image for</param>
        /// <returns>Stream</returns>
        public System.IO.Stream GetBitmapStream(Type type)
        {
            ITypeListService typeListService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ITypeListService>();

            // No type list service or no registered control info means no image, and null is
            // returned rather than an exception.
            if (typeListService == null)
            {
                return null;
            }

            IControlInfo controlInfo = typeListService.GetControlInfo(type);

            if (controlInfo == null)
            {
                return null;
            }

            return GetBitmapStream(controlInfo);
        }

        /// <summary>
        /// Tries to get a bitmap stream for the specified type utilizing various approaches
        /// </summary>
        /// <param name="typeInfo">The type to get the image for</param>
        /// <returns>A stream representing the image</returns>
        public System.IO.Stream GetBitmapStream(IControlInfo typeInfo)
        {
            // Without an image name the visual type renders its own icon at 24x24, the size this
            // stream path uses.
            if (string.IsNullOrEmpty(typeInfo.Metadata.ImageName))
            {
                TypeImageExtractor extractor = new TypeImageExtractor();

                return extractor.GetStreamForWpfType(typeInfo.Type, 24, 24);
            }
            else
            {
                // The control's own assembly is tried before the shared resource library, so an
                // embedded resource overrides a library image of the same name.
                System.IO.Stream retval = getImageStream(typeInfo.Metadata.ImageName, typeInfo.Type);

                if (retval == null)
                {
                    System.Drawing.Bitmap image = getIcon(typeInfo.Metadata.ImageName);

                    if (image != null)
                    {
                        retval = new System.IO.MemoryStream();
                        // The library bitmap is re-encoded as PNG so callers get the same kind of
                        // stream as from an embedded resource.
                        image.Save(retval, System.Drawing.Imaging.ImageFormat.Png);
                        retval.Position = 0;
                    }
                }

                return retval;
            }
        }

        /// <summary>
        /// Gets a bitmap image for the specified type utilizing various approaches
        /// </summary>
        /// <param name="typeInfo">The type info to get an image for</param>
        /// <returns>The image</returns>
        public System.Drawing.Bitmap GetBitmap(IControlInfo typeInfo)
        {
            if (string.IsNullOrEmpty(typeInfo.Metadata.ImageName))
            {
                // Despite the name, this admits any DependencyObject type. Only those get a
                // rendered 13x13 icon; other types without an image name get null.
                if (IsTinyType(typeInfo.Type))
                {
                    return GetBitmapForWpfType(typeInfo.Type, 13, 13);
                }

                return null;
            }
            else
            {
                System.Drawing.Bitmap bmp = null;
                System.IO.Stream imageStream = getImageStream(typeInfo.Metadata.ImageName, typeInfo.Type);

                if (imageStream != null)
                {
                    // Streams that decode to a non-Bitmap image give null here and fall back to
                    // the shared resource library.
                    bmp = System.Drawing.Image.FromStream(imageStream) as System.Drawing.Bitmap;
                }

                if (bmp == null)
                {
                    bmp = getIcon(typeInfo.Metadata.ImageName);
                }

                return bmp;
            }
        }

        /// <summary>
        /// Gets the image source of a control's toolbox image.
        /// If the control has an image name, the policy is:
        /// First: the image name is used as an absolute URI
        /// Second: the toolbox image "pack://application:,,,/ResourcesIde;component/Images/Toolbox/[image name].png" is used
        /// Third: the assembly that the type lives in is checked for an embedded resource with the image name
        /// Without an image name, a WPF type gets its own icon, or the unknown toolbox image if it has none.
        /// </summary>
        /// <param name="typeInfo">Control info</param>
        /// <returns>Image source</returns>
        public System.Windows.Media.ImageSource GetImageSource(IControlInfo typeInfo)
        {
            if (string.IsNullOrEmpty(typeInfo.Metadata.ImageName))
            {
                if (IsTinyType(typeInfo.Type))
                {
                    System.Windows.Media.ImageSource wpfImageSource = GetImageSourceForWpfType(typeInfo.Type, 13, 13);

                    if (wpfImageSource != null)
                    {
                        return wpfImageSource;
                    }

                    // A WPF type that yields no icon still gets the unknown toolbox placeholder,
                    // so the toolbox never shows an empty slot for it.
                    return getImageSource("Unknown_32x32");
                }

                return null;
            }

            string imageName = typeInfo.Metadata.ImageName;
            // Lookup order is absolute URI, then toolbox pack image, then the type's assembly; the
            // first non-null result wins.
            System.Windows.Media.ImageSource imageSource = LookUpImage(imageName);

            if (imageSource != null)
            {
                return imageSource;
            }

            imageSource = getImageSource(imageName);

            if (imageSource != null)
            {
                return imageSource;
            }

            // Check the hosting type's assembly for an embedded resource with the name
            System.IO.Stream stream = getImageStream(imageName, typeInfo.Type);

            if (stream != null)
            {
                return Peldevio.ApplicationFramework.Common.Graphics.BitmapHelper.CreateBitmapSourceFromStream(stream);
            }

            return null;
        }

        // Look up the image given the image name as an absolute URI
        private System.Windows.Media.ImageSource LookUpImage(string imageName)
        {
            // Plain resource names such as "Button" are not absolute URIs, so they return null
            // here and GetImageSource falls through to the toolbox and assembly lookups.
            if (!System.Uri.IsWellFormedUriString(imageName, System.UriKind.Absolute))
            {
                // The parameter represents a file name and not a file name with absolute URI
                return null;
            }

            // Only IOException is caught and logged; any other exception from BitmapImage reaches
            // the caller.
            try
            {
                return new System.Windows.Media.Imaging.BitmapImage(new Uri(imageName));
            }
            catch (System.IO.IOException ex)
            {
                logger.Error(string.Format("An error occurred while creating the BitmapImage '{0}'", imageName), ex);
                return null;
            }
        }

        private System.Windows.Media.ImageSource getImageSource(string imageName)
        {
            string toolboxImageUri = string.Format("{0}{1}{2}", imageBase, imageName, ".png");

            // An IOException while loading the toolbox image is logged and turned into null, so
            // GetImageSource goes on to the type's assembly.
            try
            {
                System.Windows.Media.ImageSource ret = new System.Windows.Media.Imaging.BitmapImage(new Uri(toolboxImageUri));
                return ret;
            }
            catch (System.IO.IOException ex)
            {
                logger.Error(string.Format("An error occurred while creating the BitmapImage '{0}'", imageName), ex);
                return null;
            }
        }

        private System.IO.Stream getImageStream(string resourceName, Type type)
        {
            // Returns null when the assembly has no manifest resource with exactly this name,
            // which must be the full case-sensitive manifest name.
            return type.Assembly.GetManifestResourceStream(resourceName);
        }

        private System.Drawing.Bitmap getIcon(string resourceName)
        {
            // Null when the resource is missing or is not a Bitmap, so callers can treat both
            // cases alike.
            return resourceManager.GetObject(resourceName) as System.Drawing.Bitmap;
        }

        private bool IsTinyType(Type type)
        {
            return typeof(System.Windows.DependencyObject).IsAssignableFrom(type);
        }
    }
}
