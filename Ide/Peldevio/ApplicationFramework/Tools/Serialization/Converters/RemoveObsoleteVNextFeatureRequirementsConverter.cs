/*
 * Lists four hashed obsolete feature identifiers for the base RemoveFeatureRequirementConverter,
 * which removes them from the in-memory project document when Convert calls RemoveFeatures.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal class RemoveObsoleteVNextFeatureRequirementsConverter : RemoveFeatureRequirementConverter, IProjectConverter
    {
        /// <summary>
        /// The literals mix upper and lower case, but Guid.Parse ignores case and ToString emits
        /// lowercase, so each hash depends only on the GUID value.
        /// </summary>
        private static readonly IReadOnlyList<string> ObsoleteFeatures = new List<string>
        {
            Md5Helper.CalculateMd5Hash(Guid.Parse("{98521123-3AC4-45C6-9016-F4B5E807A452}").ToString()),
            Md5Helper.CalculateMd5Hash(Guid.Parse("{34220645-5DBA-4b5c-9BE5-29248EE253FD}").ToString()),
            Md5Helper.CalculateMd5Hash(Guid.Parse("{C2D1895B-1A81-4e83-B7B9-79B45E09EB05}").ToString()),
            Md5Helper.CalculateMd5Hash(Guid.Parse("{550348A6-39BF-4d1b-98A4-24A76CD8D6A9}").ToString())
        }.AsReadOnly();

        /// <summary>
        /// The static read-only list is shared by all instances.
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
