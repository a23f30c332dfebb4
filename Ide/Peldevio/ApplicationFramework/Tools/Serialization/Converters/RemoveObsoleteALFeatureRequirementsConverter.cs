/*
 * Names one obsolete feature, by MD5 hash of a GUID, for the base
 * RemoveFeatureRequirementConverter to strip from the in-memory project document when Convert
 * calls RemoveFeatures.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal class RemoveObsoleteALFeatureRequirementsConverter : RemoveFeatureRequirementConverter, IProjectConverter
    {
        /// <summary>
        /// Guid.ToString() gives the lowercase hyphenated form without braces, so that text, not
        /// the literal as written, is what gets hashed.
        /// </summary>
        private static readonly IReadOnlyList<string> ObsoleteFeatures =
            new List<string> { Md5Helper.CalculateMd5Hash(Guid.Parse("{B82C0525-35D4-4034-BD98-7483803C838F}").ToString()) }.AsReadOnly();

        public override IReadOnlyList<string> FeatureHashes => ObsoleteFeatures;

        /// <summary>
        ///     Conversion method
        /// </summary>
        public void Convert(ProjectConversionContext context)
        {
            RemoveFeatures(context.XmlDocument);
        }
    }
}
