/*
 * Reports what the runtime needs for the OPC UA client: when the project has at least one active
 * controller of the OPC UA data source type, it asks for one application certificate setting built
 * from the project's Guid and name, otherwise for nothing. The class is exported through MEF; the
 * parameterless constructor resolves both services lazily from ServiceContainerCF, and the other
 * constructor lets callers pass them in.
 */
using Core.Api.RuntimeRequirement;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{

    [Export(typeof(IRuntimeRequirementsProvider))]
    internal class OpcUAClientRuntimeRequirementsProvider : IRuntimeRequirementsProvider
    {
        private readonly ILazy<IProjectManager> m_ProjectManager;

        public OpcUAClientRuntimeRequirementsProvider(ILazy<IProjectManager> projectManager, ILazy<IOpcClientServiceIde> clientServiceIde)
        {
            m_ProjectManager = projectManager;
            ClientServiceIdeLazy = clientServiceIde;
        }

        public OpcUAClientRuntimeRequirementsProvider()
          : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>())
        {
        }


        public ILazy<IProjectManager> ProjectManagerLazy => m_ProjectManager;

        public ILazy<IOpcClientServiceIde> ClientServiceIdeLazy { get; }

        string IRuntimeRequirementsProvider.Name => TextsIde.OpcuaClient;

        RuntimeRequirements IRuntimeRequirementsProvider.GetRuntimeRequirements()
        {
            // Both values are read from the current project on every call, so they match the
            // project open at that moment.
            Guid guid = ProjectManagerLazy.Value.Project.Guid;
            string appName = ProjectManagerLazy.Value.Project.Name;
            // Only controllers that are active and use the OPC UA data source type count; inactive
            // ones, or controllers of other types, produce no certificate request.
            if (ClientServiceIdeLazy.Value.Controllers.Where(pContainer => (pContainer.DataSourceType == Peldevio.ApplicationFramework.Interfaces.DataSourceType.OpcUa) && pContainer.IsActive).Count<Peldevio.ApplicationFramework.Interfaces.IDataSourceContainer>() > 0)
            {
                // The store name comes from the project Guid, and the application identity and
                // subject name come from the project name, so each project gets its own
                // certificate entry.
                var setting = new Core.Api.RuntimeRequirement.CertificateSettingOpcUA[1]
                {
          new Core.Api.RuntimeRequirement.CertificateSettingOpcUA(OpcUaConstants.GetApplicationStoreName(guid), $"{"Peldevio.ApplicationFramework.Runtime."}{appName}", OpcUaConstants.GetApplicationSubjectName(appName), (string) null, "Peldevio.ZenOpcUaClient.exe", "Peldevio Software")
                };
                return new RuntimeRequirements((SerialPortRequirement[])null, (ServerPortRequirement[])null, (ReverseProxySetting[])null, (ICertificateSetting[])setting);
            }
            // All four requirement kinds are null when no matching controller exists.
            return new RuntimeRequirements((SerialPortRequirement[])null, (ServerPortRequirement[])null, (ReverseProxySetting[])null, (ICertificateSetting[])null);
        }
    }
}
