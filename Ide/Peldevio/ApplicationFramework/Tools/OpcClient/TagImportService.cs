/*
 * Imports tags into a named data source by splitting the sources into structured and primitive
 * references and handing each kind to its own service. Structured references go to the structured
 * tag service first, then primitive ones to the OPC client service with the container whose name
 * matches. Both services are held lazily, so each is resolved only when a batch holds references
 * of its kind.
 */
using System.Linq;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Extensions;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class TagImportService : ITagImportService
    {
        private readonly ILazy<IStructuredTagService> _structuredTagService;
        private ILazy<IOpcClientServiceIde> _opcClientServiceIde;

        public TagImportService(ILazy<IStructuredTagService> structuredTagService, ILazy<IOpcClientServiceIde> opcClientServiceIde)
        {
            Assert.IsNotNull(structuredTagService);
            Assert.IsNotNull(opcClientServiceIde);

            _structuredTagService = structuredTagService;
            _opcClientServiceIde = opcClientServiceIde;
        }

        void ITagImportService.CreateTags(ITagImportReference[] sources, string targetDataSourceName, bool includeValues)
        {
            Assert.IsNotNull(sources);

            var primitiveReferences = sources.OfType<IPrimitiveReference>().ToArray();
            var structuredReferences = sources.OfType<IStructuredReference>().ToArray();

            // Every source must be one of the two kinds; any other reference type fails here
            // instead of being silently dropped.
            Assert.IsTrue(primitiveReferences.Length + structuredReferences.Length == sources.Length, "Unexpected ITagImportReference.");

            var instanceInfos = sources;
            ValidationUtility.ValidateUniqueNames(instanceInfos);

            if (structuredReferences.Any())
            {
                // Structured instances always need values, so includeValues false with any
                // structured reference fails this check.
                Assert.IsTrue(includeValues, "In case of tag instances, values always have to be included.");
                _structuredTagService.Value.CreateTagInstances(structuredReferences, targetDataSourceName);
            }

            if (primitiveReferences.Any())
            {
                _opcClientServiceIde.Value.ImportTags(GetTargetDataSource(targetDataSourceName), primitiveReferences, includeValues);
            }
        }

        private IDataSourceContainer GetTargetDataSource(string targetDataSourceName)
        {
            // First throws when no controller has that name, so the target must already exist;
            // with duplicate names the earliest wins.
            var dataSource = _opcClientServiceIde.Value.Controllers.First(d => d.Name == targetDataSourceName);
            return dataSource;
        }
    }
}
