using System.Collections.Generic;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference
{
    /// <summary>
    /// Provider of a finder that describes a designer project item with <see cref="DesignerProjectItemMetadata"/>;
    /// the name given is the provider's category.
    /// </summary>
    /// <typeparam name="T">The finder the provider creates.</typeparam>
    public abstract class DesignerProjectItemMetadataProvider<T> : DesignerCrossReferenceProvider<T> where T : ICrossReferenceFinder
    {
        private readonly string categoryName;

        protected DesignerProjectItemMetadataProvider(string categoryName)
        {
            this.categoryName = categoryName;
        }

        protected override string CategoryName
        {
            get { return categoryName; }
        }

        /// <summary>
        /// The metadata items are stored beside the plain cross reference items.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get
            {
                yield return new XmlStorageMapping("", typeof(CrossReferenceItem));
                yield return new XmlStorageMapping(typeof(DesignerProjectItemMetadata));
            }
        }
    }
}
