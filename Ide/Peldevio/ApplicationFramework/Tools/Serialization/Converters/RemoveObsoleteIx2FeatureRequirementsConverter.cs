/*
 * Supplies eight hashed feature identifiers to the base RemoveFeatureRequirementConverter, which
 * drops the matching requirements from the project document when Convert calls RemoveFeatures; the
 * class adds no logic of its own.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal class RemoveObsoleteIx2FeatureRequirementsConverter : RemoveFeatureRequirementConverter, IProjectConverter
    {
        /// <summary>
        /// Each hash is taken over the GUID's default ToString form, lowercase with hyphens and no
        /// braces, so the braces and letter case in these literals do not affect the hash.
        /// </summary>
        private static readonly IReadOnlyList<string> ObsoleteFeatures = new List<string>
        {
            Md5Helper.CalculateMd5Hash((Guid.Parse("{9E247DB5-DF3F-4BEA-845B-4AE0D9555330}")).ToString()),
            Md5Helper.CalculateMd5Hash((Guid.Parse("{B9A49D32-7420-4EDC-B26F-1110228A30F3}")).ToString()),
            Md5Helper.CalculateMd5Hash((Guid.Parse("{9240ED4C-E022-480A-B9B7-5AE61391E8BB}")).ToString()),
            Md5Helper.CalculateMd5Hash((Guid.Parse("{218218C7-4605-4700-8E02-96B2875F1C76}")).ToString()),
            Md5Helper.CalculateMd5Hash((Guid.Parse("{797123D2-8F44-4B67-AF35-B6DDC1BF8E51}")).ToString()),
            Md5Helper.CalculateMd5Hash((Guid.Parse("{8EC496D6-4F60-4B53-804D-7B79C3AA11CA}")).ToString()),
            Md5Helper.CalculateMd5Hash((Guid.Parse("{F75ECC13-1EB4-4BA8-8AA3-C2B4A10420D3}")).ToString()),
            Md5Helper.CalculateMd5Hash((Guid.Parse("{A6A64C2B-E2CB-4B52-AA5D-361F51596032}")).ToString())
        }.AsReadOnly();

        /// <summary>
        /// Built once per type in a static read-only list, so every instance reports the same eight
        /// hashes.
        /// </summary>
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
