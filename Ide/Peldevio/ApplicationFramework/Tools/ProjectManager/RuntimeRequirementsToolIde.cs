using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.DI;
using Core.Api.RuntimeRequirement;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Holds the runtime requirement providers the parts export (controllers, OPC UA server and
    /// client) and registers itself as the runtime requirements service the build's conflict check
    /// and the package export ask for.
    /// </summary>
    [PeldevioTool]
    internal sealed class RuntimeRequirementsToolIde : ToolBaseIde, IRuntimeRequirementsService
    {
        private readonly IRuntimeRequirementsProvider[] _runtimeRequirementsProviders;

        [ImportingConstructor]
        public RuntimeRequirementsToolIde([ImportMany] IEnumerable<IRuntimeRequirementsProvider> runtimeRequirementsProviders)
        {
            _runtimeRequirementsProviders = runtimeRequirementsProviders.ToArray();
        }

        public IReadOnlyCollection<IRuntimeRequirementsProvider> RuntimeRequirementsProviders => _runtimeRequirementsProviders;

        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterService<IRuntimeRequirementsService>(this);
        }
    }
}
