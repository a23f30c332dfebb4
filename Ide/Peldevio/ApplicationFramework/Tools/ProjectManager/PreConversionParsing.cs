/*
 * Reads two things from a project XML document before conversion: the required features it lists,
 * and the upgrade step matching the product version it was saved with. Feature entries are copied
 * into a private holder class and checked by assertions before they are returned. The version
 * lookup turns UnsupportedFeatureVersion member names into versions and keeps the best match. Both
 * methods return an empty or zero result for a null document.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using global::Core.Utilities.Assertion;
    using Interfaces;
    using Peldevio.ApplicationFramework.Tools.Extensions.Project;

    internal static class PreConversionParsing
    {
        public static IReadOnlyList<IFeatureDependency> RetrieveFeatureDependencies(XDocument projectXml)
        {
            if (projectXml?.Root is null)
            {
                return new List<IFeatureDependency>();
            }

            // Only the first RequiredFeatures element anywhere in the tree is used, and any later
            // ones are ignored.
            XElement? featureRootXElement = projectXml.Root.Descendants("RequiredFeatures").FirstOrDefault();
            if (featureRootXElement is null)
            {
                return new List<IFeatureDependency>();
            }

            var featureDependencies = new List<IFeatureDependency>();
            // Each Feature child carries friendlyName, md5Hash and isEssential attributes. It may
            // also hold a featureType element whose own Feature child names the type in a Type
            // attribute.
            foreach (XElement featureRoot in featureRootXElement.Elements("Feature"))
            {
                // A missing attribute casts to null, and those nulls then fail the assertions
                // below.
                string friendlyName = (string)featureRoot.Attribute("friendlyName");
                string md5Hash = (string)featureRoot.Attribute("md5Hash");
                // Unlike the other attributes, isEssential must be present because Value is read
                // directly. Convert.ToBoolean accepts only true or false in any letter case and
                // throws otherwise.
                bool isEssential = Convert.ToBoolean(featureRoot.Attribute("isEssential").Value);
                XElement singleFeatureFeatureType = featureRoot.Element("featureType");
                // The Type attribute is matched by local name only, so a namespace on it is
                // ignored.
                string? assemblyQualifiedNameFromFirstChild = singleFeatureFeatureType?.Element("Feature")?.Attributes().FirstOrDefault(a => a.Name.LocalName == "Type")?.Value;
                Type type = typeof(object);
                if (assemblyQualifiedNameFromFirstChild is not null)
                {
                    // Type.GetType returns null for a name it cannot resolve, and the entry then
                    // keeps object as its type.
                    type = Type.GetType(assemblyQualifiedNameFromFirstChild) ?? type;
                }

                featureDependencies.Add(
                    new PreConversion253ForwardFeatureDependency
                    {
                        FriendlyName = friendlyName,
                        Md5Hash = md5Hash,
                        IsEssential = isEssential,
                        TypeOfFeature = type
                    });
            }

            if (featureDependencies.Any())
            {
                foreach (IFeatureDependency featureDependency in featureDependencies)
                {
                    Assert.IsNotNullOrEmpty(featureDependency.FriendlyName, "Feature dependency value must not be empty.");
                    Assert.IsNotNullOrEmpty(featureDependency.Md5Hash, "Feature dependency value must not be empty.");
                    Assert.IsNotNull(featureDependency.TypeOfFeature, "Feature dependency type must not be null.");
                }
            }

            return featureDependencies;
        }

        /// <summary>
        /// The upgrade assistant step that belongs to the product version the project XML was last
        /// saved with: the step of the newest UnsupportedFeatureVersion version name (V3_5_1 is
        /// 3.5.1, Sp3 counts as revision 3) not newer than that product version; 0 when the
        /// document holds no product version or it is older than every named version.
        /// </summary>
        public static int GetProductVersionOfXmlDocument(XDocument projectXml)
        {
            Version productVersion = projectXml?.GetProductVersion();
            if (productVersion is null)
            {
                return 0;
            }

            Version bestVersion = null;
            int result = 0;
            foreach (string name in Enum.GetNames(typeof(UnsupportedFeatureVersion)).Where(n => n.StartsWith("V", StringComparison.Ordinal)))
            {
                Version version = ParseVersionName(name);
                if (version != null && version <= productVersion && (bestVersion == null || version > bestVersion))
                {
                    bestVersion = version;
                    result = (int)Enum.Parse(typeof(UnsupportedFeatureVersion), name);
                }
            }

            return result;
        }

        private static Version ParseVersionName(string name)
        {
            var numbers = new List<int> { 0, 0, 0, 0 };
            // Only the first three underscore-separated parts are read. An Sp part fills the
            // revision slot, and any non-numeric part yields null, so the caller skips that name.
            // Example: V3_5_Sp3 becomes 3.5.0.3.
            string[] parts = name.Substring(1).Split('_');
            for (int i = 0; i < parts.Length && i < 3; i++)
            {
                string part = parts[i];
                bool isServicePack = part.StartsWith("Sp", StringComparison.OrdinalIgnoreCase);
                if (!int.TryParse(isServicePack ? part.Substring(2) : part, out int number))
                {
                    return null;
                }

                numbers[isServicePack ? 3 : i] = number;
            }

            return new Version(numbers[0], numbers[1], numbers[2], numbers[3]);
        }

        private class PreConversion253ForwardFeatureDependency : IFeatureDependency
        {
            public string FriendlyName { get; set; }

            public string Md5Hash { get; set; }

            public bool IsEssential { get; set; }

            public Type TypeOfFeature { get; set; }
        }
    }
}
