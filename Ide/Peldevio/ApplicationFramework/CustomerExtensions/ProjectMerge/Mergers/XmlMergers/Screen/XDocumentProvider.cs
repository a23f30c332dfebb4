/*
 * Loads XML documents from a file path by delegating to the document loader of the IDE object
 * serializer factory.
 */
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    [Export(typeof(IXDocumentProvider))]    
    public class XDocumentProvider : IXDocumentProvider
    {
        private readonly ILazy<IObjectSerializerFactoryIde> objectSerializerFactoryIde;
        /// <summary>
        /// Resolves the factory lazily from the service container, so it is obtained only when Load
        /// first reads Value; Load then fetches a new loader from it on every call.
        /// </summary>
        public XDocumentProvider() : this(ServiceContainerCF.GetServiceLazy<IObjectSerializerFactoryIde>())
        {}

        public XDocumentProvider(ILazy<IObjectSerializerFactoryIde> objectSerializerFactoryIde)
        {
            this.objectSerializerFactoryIde = objectSerializerFactoryIde;
        }

        public XDocument Load(string filename)
        {
            return objectSerializerFactoryIde.Value.GetXDocumentLoader().Load(filename);
        }
    }
}
