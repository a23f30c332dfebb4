using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.DI.PlatformFactory;
using Core.Engine.DI.PlatformFactory;

/// <summary>
/// The platform factory tool's candidates read from the composition: the [PlatformFactory] exports whose
/// contract is T or derives from it (as the base tool's candidates from the configuration file), left out
/// where their feature is not activated.
/// </summary>
internal sealed partial class PlatformFactoryTool
{
    private IEnumerable<FactoryCandidate> GetFilteredCandidates<T>()
    {
        var exports = CompositionContainer
            .GetExports<object, IPlatformFactoryAttributeMetadataView>(PlatformFactoryAttribute.PlatformFactoryContractName)
            .Where(l => typeof(T).IsAssignableFrom(l.Metadata.ContractType));

        return GetFilteredExports(exports).Select(l => GetCandidate(l)).ToList();
    }

    private IEnumerable<Lazy<T, IPlatformFactoryAttributeMetadataView>> GetFilteredExports<T>(IEnumerable<Lazy<T, IPlatformFactoryAttributeMetadataView>> exports)
    {
        return exports.Where(l => IsExportActivated(l)).ToList();
    }
}
