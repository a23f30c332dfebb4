/*
 * Decides whether fast logging and fast polling are allowed for a panel, and uses the open
 * project's terminal when no panel name is given. Both checks first call GetTerminalHint. With no
 * name and no open project, that call returns a ready answer instead of a name: whether a project
 * is loading. Feature availability then checks panel approvals in FastLoggingFeatureCF. For panels
 * approved only for SD-card logging, the project's storage may also have to be an SD card.
 */
using System.Linq;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Storage;

namespace Peldevio.ApplicationFramework.Tools.Datalogger.Features
{
    public class FastLoggingFeatureLogicServiceIde : FastLoggingFeatureLogicServiceCF
    {
        /// <summary>
        /// Fast polling is allowed only for panel names found in this list.
        /// </summary>
        private static readonly string[] UnrollableTerminals = {
            "GE_IFACE_QE_22_043M_1",
            "GE_IC615CPU_523S_1",
            "GE_IC695HMI_527S_2",
            "IPC_21107B4_2"
        };

        private readonly ILazy<IProjectManager> projectManagerManagerLazy;

        public FastLoggingFeatureLogicServiceIde()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>(), ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public FastLoggingFeatureLogicServiceIde(ILazy<IFeatureSecurityService> featureSecurityService, ILazy<IProjectManager> projectManagerManager)
        {
            FeatureSecurityService = featureSecurityService;
            projectManagerManagerLazy = projectManagerManager;
        }

        /// <summary>
        /// Example: with panelName null, no project open but one loading, the hint returns true
        /// before activation is ever checked.
        /// </summary>
        protected override bool IsFeatureAvailable(string panelName = null, bool checkStorageSetting = true)
        {
            (string panelName, bool? basedOnTerminal) terminalHint = GetTerminalHint(panelName);
            panelName = terminalHint.panelName;

            if (terminalHint.basedOnTerminal is { } basedOnTerminal)
            {
                return basedOnTerminal;
            }
            else if (IsFeatureActivated)
            {
                if (FastLoggingFeatureCF.IsFastLoggingToAnyStorageApprovedForPanelName(panelName))
                {
                    return true;
                }

                if (FastLoggingFeatureCF.IsFastLoggingToOnlySdCardStorageApprovedForPanelName(panelName))
                {
                    // When checkStorageSetting is false, the storage location is ignored; with a
                    // project open, storage must be locally hosted on an SD card.
                    return checkStorageSetting ? IsFastLoggingToSdCardEnabled() : true;
                }
            }

            return false;
        }

        protected override bool IsFastPollingAllowed(string panelName)
        {
            (string panelName, bool? basedOnTerminal) terminalHint = GetTerminalHint(panelName);
            panelName = terminalHint.panelName;

            if (terminalHint.basedOnTerminal is { } basedOnTerminal)
            {
                return basedOnTerminal;
            }

            return UnrollableTerminals.Contains(panelName);
        }

        /// <summary>
        /// A non-empty name wins, and otherwise the open project's terminal name is used.
        /// basedOnTerminal is non-null only when neither exists, which cuts both callers short.
        /// </summary>
        private (string panelName, bool? basedOnTerminal) GetTerminalHint(string panelName)
        {
            if (!string.IsNullOrEmpty(panelName))
            {
                return (panelName, null);
            }
            else if (projectManagerManagerLazy.Value.IsProjectOpen)
            {
                return (projectManagerManagerLazy.Value.Project.Terminal.Name, null);
            }
            else
            {
                return (panelName, projectManagerManagerLazy.Value.IsProjectLoading);
            }
        }

        private bool IsFastLoggingToSdCardEnabled()
        {
            if (projectManagerManagerLazy.Value.IsProjectOpen)
            {
                if (projectManagerManagerLazy.Value.Project.StorageProviderSettings is LocallyHostedProjectStorageProviderSettings projectStorageProviderSettings)
                {
                    return projectStorageProviderSettings.StorageLocationIsSdCard;
                }

                return false;
            }

            // With no project open there is no storage setting to rule it out, so SD-card logging
            // counts as enabled.
            return true;
        }
    }
}
