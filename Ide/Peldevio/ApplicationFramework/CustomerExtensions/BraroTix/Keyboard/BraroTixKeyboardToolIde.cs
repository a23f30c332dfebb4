/*
 * Adds BraroTix keyboard behaviour to the IDE when the MeltaTraKeyBoard feature is activated. It
 * replaces the keyboard resource finder service and puts a BraroTix context provider at the front
 * of the ribbon context provider service. The feature is registered after that check, following
 * the same order as the colour tool.
 */
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Private;
using Peldevio.ApplicationFramework.Tools.KeyboardResourceFinder;
using Peldevio.ApplicationFramework.Tools.Ribbon;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard
{
    [PeldevioTool]
    [DependentUpon(typeof(KeyboardResourceFinderToolIde), typeof(RibbonTool))]
    public class BraroTixKeyboardToolIde : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            AddBraroTixKeyboardServicesIfFeatureIsActivated();
            RegisterFeatureAccess(new MeltaTraKeyBoardFeature());
        }

        private void AddBraroTixKeyboardServicesIfFeatureIsActivated()
        {
            // Here the security service is fetched directly on each call rather than held as a
            // lazy field.
            if (!GetService<IFeatureSecurityServiceIde>().IsActivated<MeltaTraKeyBoardFeature>())
            {
                return;
            }

            ReplaceService<Interfaces.IKeyboardResourceFinderService>(new BraroTixKeyboardResourceFinderService());
            AddKeyboardContextProvider();
        }

        private static void AddKeyboardContextProvider()
        {
            // This goes through the static ServiceContainerCF rather than the tool's own
            // GetService, which lets the method be static. AddFirst puts the BraroTix provider
            // ahead of any providers already added.
            ServiceContainerCF.GetService<Interfaces.IRibbonContextProviderService>()
                .AddFirst(new BraroTixKeyboardContextProvider());
        }
    }
}
