using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Results are set once in the constructor; a later assembly replaces the pick only when its
    /// image is strictly closer in size, so on equal fit the owning assembly wins over add-ons.
    /// </summary>
    internal class ExtensibleIconLookup
    {
        private const string ResourceRootFolder_Expression = "Expression";
        private const string ResourceRootFolder_VisualStudio = "VisualStudio";
        private static string resourceRootFolder;

        private int? bestFitDelta;
        private readonly string qualifiedTypeName;
        private readonly int desiredWidth;
        private readonly int desiredHeight;
        private string imageFullPath;
        private Stream imageStream;

        private int sizeMatchQuality = int.MaxValue;
        public ExtensibleIconLookup(Type type, int width, int height)
        {
            qualifiedTypeName = type.FullName;
            desiredWidth = width;
            desiredHeight = height;

            GetMatchingResource(type.Assembly);
            try
            {
                // Any failure while listing add-on DLLs ends the search quietly; matches already
                // found are kept.
                foreach (Assembly extAssembly in GetExtensibleAssemblies(type.Assembly))
                {
                    GetMatchingResource(extAssembly);
                }
            }
            catch (System.Exception)
            {
                //nothing to do 
            }
        }

        private IEnumerable<Assembly> GetExtensibleAssemblies(Assembly assembly)
        {
            // Assemblies without a file location, such as ones loaded from bytes, have no folder
            // to search.
            string dir = Path.GetDirectoryName(assembly.Location);
            if (string.IsNullOrEmpty(dir))
                yield break;

            // Add-ons are DLLs in the same folder named "<assembly name>.*.dll".
            string[] files = Directory.GetFiles(dir, string.Format("{0}.*.dll", assembly.GetName().Name));

            for (int i = 0; i < files.Length; ++i)
            {
                string f = files[i];
                
                Assembly extensibleAssembly = null;
                try
                {
                    // A file that cannot be loaded is skipped rather than stopping the scan.
                    extensibleAssembly = Assembly.LoadFrom(f);
                }
                catch (System.Exception)
                {
                }

                if (extensibleAssembly == null)
                    continue;

                yield return extensibleAssembly;
            }
        }

        private static string GetResourceRootFolder()
        {
            // The field is never set anywhere else, so the theme always resolves to Expression and
            // only .png resources are considered.
            if (string.IsNullOrEmpty(resourceRootFolder))
            {
                resourceRootFolder = ResourceRootFolder_Expression;
            }
            return resourceRootFolder;
        }

        private void GetMatchingResource(Assembly assembly)
        {
            string rootResourceFolder = GetResourceRootFolder();
            string extension = string.Format(CultureInfo.InvariantCulture, ".{0}", rootResourceFolder);

            // Attempt to retrieve the resource
            //
            int nameIndex = -1;
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                // Only image resources of the supported formats are considered
                if (string.CompareOrdinal(rootResourceFolder, ResourceRootFolder_Expression) == 0)
                {
                    if (!resource.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                        continue;
                }
                else if (string.CompareOrdinal(rootResourceFolder, ResourceRootFolder_VisualStudio) == 0)
                {
                    if (!resource.EndsWith(".png", StringComparison.OrdinalIgnoreCase) &&
                        !resource.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) &&
                        !resource.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) &&
                        !resource.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) &&
                        !resource.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
                        continue;
                }

                // The match is case-insensitive and may sit anywhere in the resource name, so any
                // name containing the full type name plus a dot is a candidate.
                nameIndex = resource.IndexOf(qualifiedTypeName + ".", StringComparison.OrdinalIgnoreCase);
                if (nameIndex == -1)
                    continue;

                // The remainder keeps its leading dot, e.g. ".Expression.16.png", which is why the
                // theme test prefixes the dot.
                string sizeInfo = resource.Substring(nameIndex + qualifiedTypeName.Length);

                // Determine if this resource has more priority than the current resource
                //
                bool isPriority = false;
                // A name whose remainder after the type name starts with ".Expression" is a theme
                // match: the first one drops all earlier size fits, and from then on non-theme
                // names are skipped.
                if (sizeInfo.StartsWith(extension, StringComparison.OrdinalIgnoreCase))
                {
                    isPriority = true;

                    // This looks like a perfect match, ignore the lesser match we already found
                    if (sizeMatchQuality > 0)
                    {
                        bestFitDelta = null;
                        sizeMatchQuality = 0;
                    }
                }
                else if (sizeMatchQuality > 0)
                {
                    // No perfect match has been found yet, so this resource is still a candidate
                    isPriority = true;
                    // A value of 1 marks that only non-theme candidates have been seen so far.
                    sizeMatchQuality = 1;
                }

                // If this is a resource we wish to override a previous match, determine the best fit
                if (isPriority)
                {
                    // access the resource stream to see what its width and height are
                    int width = 0;
                    int height = 0;
                    try
                    {
                        using (Stream imageStream = assembly.GetManifestResourceStream(resource))
                        {
                            BitmapImage bitmap = new BitmapImage();
                            bitmap.BeginInit();
                            bitmap.StreamSource = imageStream;
                            bitmap.EndInit();
                            width = bitmap.PixelWidth;
                            height = bitmap.PixelHeight;
                        }
                    }
                    catch (System.Exception)
                    {
                        //nothing to do
                    }

                    // Figure the delta from desired using the best square match (delta width or delta height, whichever is greater)
                    int delta = Math.Max(Math.Abs(desiredWidth - width), Math.Abs(desiredHeight - height));

                    // If this is a better fit than any we had found previously, mark it
                    if (bestFitDelta == null || delta < bestFitDelta)
                    {
                        imageFullPath = resource;
                        // The stream is opened a second time because the one used for measuring is
                        // disposed by the using block; streams from earlier picks are replaced
                        // without being closed.
                        imageStream = assembly.GetManifestResourceStream(resource);
                        bestFitDelta = delta;
                    }
                }
            }
        }

        /// <summary>
        /// Name of the best matching image resource
        /// </summary>
        public string BestMatchPath
        {
            get
            {
                return imageFullPath;
            }
        }

        /// <summary>
        /// Stream of the best matching image resource
        /// </summary>
        public Stream BestMatchImageStream
        {
            get
            {
                return imageStream;
            }
        }
    }
}
