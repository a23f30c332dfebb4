using System.Collections.Generic;

namespace Core.Api.RuntimeRequirement
{
    /// <summary>
    /// Holds the runtime requirement providers of the loaded tools; the build checks their
    /// requirements for conflicts and the package export writes them to the manifest.
    /// </summary>
    public interface IRuntimeRequirementsService
    {
        IReadOnlyCollection<IRuntimeRequirementsProvider> RuntimeRequirementsProviders { get; }
    }
}
