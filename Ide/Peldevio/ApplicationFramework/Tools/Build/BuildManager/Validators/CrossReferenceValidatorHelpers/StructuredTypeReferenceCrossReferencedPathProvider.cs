using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Validators.CrossReferenceValidatorHelpers
{
    /// <summary>
    /// Cross-reference path provider for a tag: a structured tag is referenced through each of its
    /// members ("Motor.Speed"), a plain tag through its name.
    /// </summary>
    internal class StructuredTypeReferenceCrossReferencedPathProvider : ICrossReferencedPathProvider
    {
        private readonly ITag _tag;

        public StructuredTypeReferenceCrossReferencedPathProvider(ITag tag) => _tag = tag;

        public IEnumerable<string> GetPath()
        {
            return ServiceContainerCF.GetService<ITagTraverser>().GetAllPaths(new[] { _tag });
        }
    }
}
