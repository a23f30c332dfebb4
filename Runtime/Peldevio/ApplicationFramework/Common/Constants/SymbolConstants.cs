/*
 * Holds the fixed lists of image and symbol file extensions and derives from them file-dialog
 * filter entries and case-insensitive extension checks. The symbol list is the image list plus one
 * extra extension, so both checks and both pattern lists share the same image entries. Filter
 * arrays are built lazily on first access and cached in static fields, while the Is...Supported
 * methods rescan the raw lists on each call. The remaining constants are fixed file names and
 * thumbnail dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Constants
{
    public class SymbolConstants
    {
        // each value here needs to be in the "*.ext" form
        private static readonly string[] ImageFileExtensions = new[]
                                                                   {
                                                                       "*.png", 
                                                                       "*.jpg", 
                                                                       "*.gif",
                                                                       "*.emf",
                                                                       "*.ico",
                                                                       "*.bmp",
                                                                       "*.jpeg",
                                                                       "*.tif",
                                                                       "*.tiff"
                                                                   };

        /// <summary>
        /// Static field initializers run in textual order, so this must stay below
        /// ImageFileExtensions; moved above it, Concat would receive null and the type initializer
        /// would throw. The result is the nine image patterns followed by "*.freon".
        /// </summary>
        private static readonly string[] SymbolFileExtensions =
            System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(ImageFileExtensions, new[] { "*.freon" }));

        // supported image extensions, expressed in the regex patterns used in OpenFileDialogs
        private static string[] supportedImagePatterns;
        /// <summary>
        /// Built on first read and cached, so every caller gets the same array instance and a
        /// change to one of its elements is seen by all later callers. Entries look like
        /// "Files|*.png".
        /// </summary>
        public static string[] SupportedImagePatterns
        {
            get
            {
                if (supportedImagePatterns == null)
                {
                    supportedImagePatterns = CreateRegexFilesPatternArray(ImageFileExtensions);
                }

                return supportedImagePatterns;
            }
        }

        // supported symbol extensions, expressed in the regex patterns used in OpenFileDialogs
        private static IEnumerable<string> supportedSymbolPatterns;
        /// <summary>
        /// Cached the same way; although typed as IEnumerable it holds a ten-element string array
        /// whose last entry is "Files|*.freon".
        /// </summary>
        public static IEnumerable<string> SupportedSymbolPatterns
        {
            get
            {
                if (supportedSymbolPatterns == null)
                {
                    supportedSymbolPatterns = CreateRegexFilesPatternArray(SymbolFileExtensions);
                }

                return supportedSymbolPatterns;
            }
        }

        public static bool IsImageExtensionSupported(string extension)
        {
            return IsExtensionSupported(extension, ImageFileExtensions);
        }

        public static bool IsSymbolExtensionSupported(string extension)
        {
            return IsExtensionSupported(extension, SymbolFileExtensions);
        }

        /// <summary>
        /// Prefixing "Files|" turns each pattern into a description|pattern pair.
        /// </summary>
        private static string[] CreateRegexFilesPatternArray(string[] supportedExtensions)
        {
            return supportedExtensions.Select(extension => "Files|" + extension).ToArray();
        }

        /// <summary>
        /// Leading dots are stripped from the input and leading '*' and '.' from each stored
        /// pattern, then the two are compared ignoring case under the current culture. Example:
        /// ".JPG" becomes "JPG", "*.jpg" becomes "jpg", so the result is true. "jpg" without a dot
        /// also matches, an empty string matches nothing and returns false, and a null extension
        /// throws at TrimStart.
        /// </summary>
        private static bool IsExtensionSupported(string extension, string[] supportedExtensions)
        {
            var supportedExtension = String.Empty;
            var uppercaseExtension = extension.TrimStart('.');
            foreach (var supEx in supportedExtensions)
            {
                supportedExtension = supEx.TrimStart('*', '.');
                if (String.Equals(supportedExtension, uppercaseExtension, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        public const string SymbolZipFileName = "Symbols.zip";
        public const string SymbolXmlFileName = "Symbols.xml";

        public const string DefaultSymbolName = "DefaultSymbol";

        public const string HiddenMd5HashFileName = "network.bin";

        /// <summary>
        /// Width and height are equal, so symbol thumbnails are square.
        /// </summary>
        public const int SymbolThumbnailWidth = 30;
        public const int SymbolThumbnailHeight = 30;
    }
}
