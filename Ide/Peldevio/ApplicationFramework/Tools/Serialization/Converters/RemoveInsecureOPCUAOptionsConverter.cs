/*
 * Removes two OPC UA attributes from component files in the folder that holds the project file,
 * working on disk rather than on an in-memory document. The interface method forwards to a private
 * Convert that runs two steps in order. The first removes AllowDeprecatedSecurityPolicies from
 * DataSourceContainer elements in the file named with the brand's extension. The second removes
 * OpcUaAllowNonSecureConnections from OpcUaServerRootComponent elements in the fixed ".peldevio"
 * file. Each step loads its own file and saves only when it removed something. When the brand
 * extension is "peldevio", both steps touch the same file and the second loads what the first
 * saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal class RemoveInsecureOPCUAOptionsConverter : IProjectConverter
    {
        private const string OpcClientId = "ToolsCF";
        private const string OpcClientComponentId = "Peldevio.ApplicationFramework.Tools.OpcClient";
        private const string OpcUaServerComponentId = "Peldevio.ApplicationFramework.Tools.OpcUaServer";
        private const string DataSourceContainerElementString = "DataSourceContainer";
        private const string OpcUaServerRootComponentElementString = "OpcUaServerRootComponent";
        private const string OpcUaServerRootComponentFileName = "OpcUaServerRootComponent.peldevio";
        private const string OpcUaAllowNonSecureConnectionsAttributeName = "OpcUaAllowNonSecureConnections";
        private const string OpcUaAllowDeprecatedSecurityPoliciesAttributeName = "AllowDeprecatedSecurityPolicies";

        private readonly ILazy<IBrandService> _brandService;

        /// <summary>
        /// Resolves the brand service from ServiceContainerCF; the other constructor takes any
        /// ILazy the caller supplies.
        /// </summary>
        internal RemoveInsecureOPCUAOptionsConverter() : this(ServiceContainerCF.GetServiceLazy<IBrandService>())
        {
        }

        internal RemoveInsecureOPCUAOptionsConverter(ILazy<IBrandService> brandService)
        {
            _brandService = brandService;
        }

        private void Convert(ProjectConversionContext context)
        {
            // Path.GetDirectoryName returns null for a null path, and the Directory.GetFiles call
            // below then throws.
            var componentDirectory = Path.GetDirectoryName(context.FilePath);

            RemoveDeprecatedUaOptionsFromServerComponentFile(componentDirectory);

            RemoveDeprecatedUaOptionsFromRootComponentFile(componentDirectory);
        }

        private void RemoveDeprecatedUaOptionsFromServerComponentFile(string componentDirectory)
        {
            // The file name is built from the brand's extension, so it may differ from the fixed
            // ".peldevio" name used by the root-component step below.
            var componentFile = $"{OpcUaServerRootComponentElementString}.{_brandService.Value.FileExtension}";
            // A missing file gives an empty array, so this step then does nothing.
            foreach (var file in Directory.GetFiles(componentDirectory, componentFile, SearchOption.TopDirectoryOnly))
            {
                var document = XDocument.Load(file);
                var attributes = XmlTraverserHelper.GetElementsOfComponentType(
                        document,
                        DataSourceContainerElementString,
                        OpcClientId,
                        OpcUaServerComponentId)
                    .ToList()
                    .AsReadOnly()
                    .Attributes(OpcUaAllowDeprecatedSecurityPoliciesAttributeName).ToList();

                if (!attributes.Any())
                    continue;

                attributes.Remove();
                document.Save(file);
            }
        }

        private void RemoveDeprecatedUaOptionsFromRootComponentFile(string componentDirectory)
        {
            var filePath = Path.Combine(componentDirectory, OpcUaServerRootComponentFileName);
            // Unlike the first step, this one checks File.Exists itself; with no file there the
            // step does nothing.
            if (!File.Exists(filePath))
                return;

            var document = XDocument.Load(filePath);
            var attributes = XmlTraverserHelper.GetElementsOfComponentType(document, OpcUaServerRootComponentElementString, OpcClientId, OpcUaServerComponentId)
                .ToList()
                .AsReadOnly()
                .Attributes(OpcUaAllowNonSecureConnectionsAttributeName).ToList();

            if (!attributes.Any())
                return;

            attributes.Remove();
            document.Save(filePath);
        }

        void IConverter<ProjectConversionContext>.Convert(ProjectConversionContext context)
        {
            Convert(context);
        }
    }
}
