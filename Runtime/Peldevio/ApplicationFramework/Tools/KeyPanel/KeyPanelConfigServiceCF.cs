/*
 * Serves the key panel's runtime cursor width and color by forwarding each read to a root
 * component resolved through a delegate held by LazyCF.
 */
using System.Drawing;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;

namespace Peldevio.ApplicationFramework.Tools.KeyPanel
{
    public class KeyPanelConfigServiceCF : IKeyPanelConfigService
    {
        private readonly LazyCF<IKeyPanelConfigRootComponent> lazyComponent;

        /// <summary>
        /// The component is fetched from the global reference service using the
        /// KeyPanelConfigRootComponent type name; this runs inside the delegate, not in this
        /// constructor.
        /// </summary>
        public KeyPanelConfigServiceCF() :
            this(new LazyCF<IKeyPanelConfigRootComponent>(() => ServiceContainerCF.GetService<IGlobalReferenceService>().GetObject<IKeyPanelConfigRootComponent>(typeof(KeyPanelConfigRootComponent).Name)))
        {
        }

        private KeyPanelConfigServiceCF(LazyCF<IKeyPanelConfigRootComponent> component)
        {
            lazyComponent = component;
        }

        /// <summary>
        /// Both properties are explicit interface implementations, so callers reach them only
        /// through IKeyPanelConfigService.
        /// </summary>
        int IKeyPanelConfigService.RuntimeCursorWidth
        {
            get { return lazyComponent.Value.RuntimeCursorWidth; }
        }

        Color IKeyPanelConfigService.RuntimeCursorColor
        {
            get { return lazyComponent.Value.RuntimeCursorColor; }
        }
    }
}
