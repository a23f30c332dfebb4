/*
 * Tool that sets its display name in Init and, in RegisterServices, creates one
 * KeyPanelConfigServiceCF and registers it under IKeyPanelConfigService.
 */
using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;

namespace Peldevio.ApplicationFramework.Tools.KeyPanel
{
    [PeldevioTool]
    public class KeyPanelConfigToolCF : ToolBase
    {
        private IKeyPanelConfigService _keyPanelConfigService;

        protected override void Init()
        {
            base.Init();

            Name = @"Key Panel Configurations";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Constructing the service does not touch the service container yet, because the
            // component lookup sits in the deferred delegate.
            _keyPanelConfigService = new KeyPanelConfigServiceCF();
            RegisterService<IKeyPanelConfigService>(_keyPanelConfigService);
        }
    }
}
