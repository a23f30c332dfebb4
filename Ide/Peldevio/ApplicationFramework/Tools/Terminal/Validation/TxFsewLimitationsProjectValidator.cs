/*
 * Applies the panel-type limits for the TXxFSEW group and adds a check that rejects server
 * features on that target. The group and the three maximum item counts are handed to the base
 * validator. The constructor appends OpcServerSettingsEnabled to the base's list of validation
 * functions.
 */
using System.ComponentModel.Composition;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Terminal.Validation
{
    [Export(typeof(IProjectValidator))]
    internal sealed class TxFsewLimitationsProjectValidator : PanelTypeLimitationsProjectValidatorBase
    {
        public TxFsewLimitationsProjectValidator()
           : base(PanelTypeGroup.TXxFSEW)
        {
            _validationFuncs.Add(OpcServerSettingsEnabled);
        }

        /// <summary>
        /// Limit values read by the base validator, which decides how they are applied.
        /// </summary>
        protected override int MaximumMasterItemsCount
        {
            get { return 117; }
        }

        protected override int MaximumRemoteItemsCount
        {
            get { return 4; }
        }

        protected override int MaximumSlaveItemsCount
        {
            get { return 74; }
        }

        private static bool TargetRuntimeTraining
        {
            get { return false; }
        }

        private bool OpcServerSettingsEnabled()
        {
            if (TargetRuntimeTraining)
            {
                return true;
            }
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            var opcItem = ProjectItemFinder.GetProjectItems(typeof(OpcUaServerRootComponent)).Any();
            // Comparing with true counts any value other than exactly true as disabled.
            var ftpEnabled = projectManager.Project.FtpServerSettings.FtpServerEnabled == true;
            var vncEnabled = projectManager.Project.VncServerSettings.VncServerEnabled == true;

            // Example: FTP enabled, with no OPC UA server item and VNC disabled, still fails. Only
            // when all three are absent does the check pass without adding an error.
            if (!(opcItem || ftpEnabled || vncEnabled))
            {
                return true;
            }

            ErrorListService.AddNewCompilerError(TextsIde.ValidationErrorServersNotAllowedOnTarget, false);
            return false;
        }
    }
}
