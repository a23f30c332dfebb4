/*
 * Finds the icon URI a designer type declares in its DesignerPresentationAttribute and loads it as
 * a WPF BitmapSource, or converts it to a System.Drawing Bitmap through BitmapHelper. GetNewImage
 * prefers NewIconUri and falls back to IconUri. A null type, a missing or empty URI, a malformed
 * URI or a missing resource ends in null. The last two are also logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Peldevio.ApplicationFramework.Common.Graphics;
using Core.Component.Api.ComponentModel;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class DesignerTypeImageExtractor
    {
        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ILog ErrorLogger = LogManager.GetLogger(typeof(DesignerTypeImageExtractor));

        private BitmapHelper _bitmapHelper;

        public BitmapHelper BitmapHelper
        {
            // Creates the helper on first access. GetBitmap replaces it, so each conversion uses a
            // fresh instance.
            get
            {
                if (_bitmapHelper == null)
                {
                    _bitmapHelper = new BitmapHelper();
                }

                return _bitmapHelper;
            }
        }

        public BitmapSource GetImage(Type designerType)
        {
            var uri = GetIconUriFromType(designerType);
            // Null only when the type has no attribute or its IconUri is null. A null type returns
            // an empty string, which GetImageFromUri also turns into null.
            if (uri == null)
            {
                return null;
            }

            return GetImageFromUri(uri);
        }

        public BitmapSource GetNewImage(Type designerType)
        {
            var uri = GetNewIconUriFromType(designerType);
            // Falls back when there is no attribute or NewIconUri is null. An empty NewIconUri
            // gives no fallback and yields null. A null type gives an empty string, so it also
            // gets no fallback and yields null.
            if (uri == null)
            {
                return GetImage(designerType);
            }

            return GetImageFromUri(uri);
        }

        public static string GetNewIconUriFromType(Type type)
        {
            if (type == null)
            {
                return String.Empty;
            }

            // Inherit is true, so an attribute on a base class counts. Only the first one found is
            // used.
            var designerPresentationAttribute =
                type.GetCustomAttributes(typeof(DesignerPresentationAttribute), true).FirstOrDefault() as
                DesignerPresentationAttribute;
            if (designerPresentationAttribute != null)
            {
                return designerPresentationAttribute.NewIconUri;
            }

            // Null, unlike the empty string returned for a null type, is the value that makes
            // GetNewImage fall back.
            return null;
        }

        private static string GetIconUriFromType(Type type)
        {
            if (type == null)
            {
                return String.Empty;
            }

            var designerPresentationAttribute =
                type.GetCustomAttributes(typeof(DesignerPresentationAttribute), true).FirstOrDefault() as
                DesignerPresentationAttribute;
            if (designerPresentationAttribute != null)
            {
                return designerPresentationAttribute.IconUri;
            }

            return null;
        }

        /// <summary>
        /// Intended for use in registered assemblies for import purposes,
        /// designer types may not be resolvable due to being in registered folder and not the install directory.
        /// Assembly Resolution events cannot always address this.
        /// </summary>
        public System.Drawing.Bitmap GetBitmap(Type designerType)
        {
            var source = GetImage(designerType);
            if (source == null)
            {
                return null;
            }

            // Reason: This is line may not be necessary, keeping it as a fix to address the caching bug 
            // of the BitmapHelper (CR 91257).  The bitmap helper might cache the image using the Uri as
            // the key.
            _bitmapHelper = new BitmapHelper();
            // The field was just set, so the property returns that new helper rather than creating
            // another.
            return BitmapHelper.ConvertBitmapSourceToBitmap(source);
        }

        private BitmapSource GetImageFromUri(string uri)
        {
            // Covers both the empty string from a null type and a null or empty URI in the
            // attribute.
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }

            try
            {
                // new Uri throws UriFormatException for relative or malformed text. Exceptions
                // other than the two caught below reach the caller.
                return new BitmapImage(new Uri(uri));
            }
            catch (UriFormatException formatException)
            {
                ErrorLogger.Error(string.Format("Couldn't find the resource '{0}' because a directory or volume specifier contains a colon or exceeds 216 characters.", uri), formatException);
            }
            catch (IOException ioException)
            {
                ErrorLogger.Error(string.Format("Couldn't find the resource '{0}' because it was not found.", uri), ioException);
            }

            // Reached only after one of the two handled failures has been logged.
            return null;
        }
    }
}
