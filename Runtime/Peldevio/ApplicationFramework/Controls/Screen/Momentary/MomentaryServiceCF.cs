using System;
using System.Linq;
using OpenNETCF.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters;
using Peldevio.ApplicationFramework.Common.MessageFilter;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary
{
    public class MomentaryServiceCF : IMomentaryServiceCF
    {
        private const int VK_F1 = 112;
        private const int VK_F24 = 135;
        private const uint WM_LBUTTONUP = 514;

        private const int ArrayLength = VK_F24 - VK_F1 + 1;

        private MouseUpDownMessageFilterBase ButtonMessageFilter;
		private KeyUpDownMessageFilterBase KeyMessageFilter;

		private FilterMessage lastMouseDownMessage;
        /// <summary>
        /// Array of pressed momentary push buttons.
        /// Contains last message recognized as KEYDOWN on given key code.
        /// </summary>
        private FilterMessage[] pressedButtons;

        private ISecurityServiceCF security;

        public event EventHandler<ScreenChangeFilterMessageEventArgs> ScreenChanging;

        public void Init()
        {
            var factoryService = Core.Api.Service.ServiceContainerCF.GetService<IPlatformFactoryService>();

			security = ServiceContainerCF.GetService<ISecurityServiceCF>();
			security.LogoutTimerExpired += HandleLogoutTimerExpired;

            var buttonFilter = factoryService.Create<MouseUpDownMessageFilterBase>();
            PeldevioApplication.AddMessageFilter(buttonFilter);
            ButtonMessageFilter = buttonFilter;
            ButtonMessageFilter.OnMouseDown += HandleOnMouseDown;
            ButtonMessageFilter.OnMouseUp += HandleOnMouseUp;

            var keyMessageFilter = factoryService.Create<KeyUpDownMessageFilterBase>();
            
			PeldevioApplication.AddMessageFilter(keyMessageFilter);
            KeyMessageFilter = keyMessageFilter;

            //fill buttons in the array so we can receive KEYDOWN/KEYUP messages. We wont need to test for their existence later.
            pressedButtons = new FilterMessage[ArrayLength]; 

            KeyMessageFilter.OnKeyDown += HandleKeyDownMessage;
			KeyMessageFilter.OnKeyUp += HandleKeyUpMessage;

        }

        public void HandleSwitchingScreen(string newScreenName, ITemplateScreen newParentScreen)
        {
            if (lastMouseDownMessage != null)
            {
                var tmp = lastMouseDownMessage;
                lastMouseDownMessage = null;

                SendMouseUpMessage(tmp);

            }


			//toto je tak protoze pokud se ma uvolnit tlacitko, ktere je aktualne v task bari aplikace, ale zmackl jsem ho na screenu,
            //neprijde mu MUP, takze stlacene tlacitko nebudu mit uvolnene. Tady to posilam funkci SendMessage
            foreach (var message in pressedButtons.Where(x => x != null))
            {
				IntPtr address = message.WParam;
				pressedButtons[ToPosition(address.ToInt32())] = null;

                if (ScreenChanging != null)
                {
                    ScreenChanging(this, new ScreenChangeFilterMessageEventArgs(message, newScreenName, newParentScreen));
                }
            }
        }

        /// <summary>
        /// Send MOUSEUP to last momentary button
        /// </summary>
        protected void SendMouseUpMessage(FilterMessage message)
        {
            var api = Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>();

            api.SendMessage(message.Handle, WM_LBUTTONUP, message.WParam, message.LParam);

        }

        private static int ToPosition(int virtualKey)
        {
            return virtualKey - VK_F1;
        }

		void HandleLogoutTimerExpired(object sender, LogoutTimerExpiredEventArgs e)
		{
			if (lastMouseDownMessage != null || pressedButtons.Any(x => x != null))
			{
				e.Cancel = true;
			}
		}

        /// <summary>
        /// Save last F-key that is pressed down.
        /// </summary>
        private void HandleKeyDownMessage(object sender, FilterMessageEventArgs e)
        {
            //today we are solving just F keys.
            int vKey;
            IntPtr wParamPtr = e.Message.WParam;
            //Function keys are not screen specific (they are in the TaskBar), so not needed to check the origin window
            vKey = wParamPtr.ToInt32();
            if (vKey < VK_F1 || vKey > VK_F24)
            {
                return;
            }
            pressedButtons[ToPosition(vKey)] = e.Message;
        }

		/// <summary>
		/// Clear F-key that is released.
		/// </summary>
		private void HandleKeyUpMessage(object sender, FilterMessageEventArgs e)
		{
			//today we are solving just F keys.
			int vKey;
            IntPtr wParamPtr = e.Message.WParam;
			//Function keys are not screen specific (they are in the TaskBar), so not needed to check the origin window
			vKey = wParamPtr.ToInt32();
			if (vKey < VK_F1 || vKey > VK_F24)
			{
				return;
			}
			pressedButtons[ToPosition(vKey)] = null;
		}


        private void HandleOnMouseDown(object sender, FilterMessageEventArgs e)
        {
			//Neutralize previous MOUSEDOWN if any
			lastMouseDownMessage = e.Message;
        }

        private void HandleOnMouseUp(object sender, FilterMessageEventArgs e)
        {
            //Neutralize actual MOUSEDOWN, as we got it's MOUSEUP
            lastMouseDownMessage = null;
        }
    }
}
