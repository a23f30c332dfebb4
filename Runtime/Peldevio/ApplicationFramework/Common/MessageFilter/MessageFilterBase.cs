using System;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
	
	/// <summary>
	/// Base class for CF and Full
	/// </summary>
	public class MessageFilterBase : OpenNETCF.Windows.Forms.IMessageFilter
	{
        /// <summary>
        /// Win32 keyboard message ids; the SYS variants come with Alt held or F10, so both pairs
        /// are caught to see every key.
        /// </summary>
        private const int WmKeyDown = 0x0100;
        private const int WmKeyUp = 0x0101;
        private const int WmSysKeyDown = 0x0104;
        private const int WmSysKeyUp = 0x0105;

         #region Events
        /// <summary>
        /// This event is fired when a <see cref="System.Windows.Forms.Keys"/> is 
        /// down in the system.
        /// </summary>
        public event EventHandler<TerminalKeyEventArgs> TerminalKeyDown;

        /// <summary>
        /// This event is fired when a <see cref="System.Windows.Forms.Keys"/> is 
        /// up in the system.
        /// </summary>
        public event EventHandler<TerminalKeyEventArgs> TerminalKeyUp;

        /// <summary>
        /// This method raises the
        /// <see cref="TerminalKeyDown"/> event.
        /// </summary>
        /// <param name="ea">Event Argument</param>
        private void OnTerminalKeyDown(TerminalKeyEventArgs ea)
        {
            if (TerminalKeyDown != null)
            {
                // Listeners receive a null sender, so they cannot tell which filter raised the
                // event.
                TerminalKeyDown(null, ea);
            }
        }

        /// <summary>
        /// This method passes key to Terminal Key up event.
        /// </summary>
        /// <param name="ea">TerminalKeyEventArgs</param>
        private void OnTerminalKeyUp(TerminalKeyEventArgs ea)
        {
            if (TerminalKeyUp != null)
            {
                TerminalKeyUp(null, ea);
            }
        }
        #endregion Events

        #region `IMessageFilter(PreFilterMessage) Members`
        /// <summary>
        /// Filters key down and key up messages and raises the matching events.
        /// </summary>
        /// <param name="message"> Constants of the message.</param>
        /// <param name="key"> Constants of the key.</param>
        /// <param name="handle">Window handle of the message.</param>
        /// <returns>FALSE if the notification isn't handled.</returns>
        [System.Diagnostics.DebuggerStepThrough]
        protected bool PreFilterMessage(int message, nint key, nint handle)
        {
            // The return value tells the message pump whether to drop the message: true stops it
            // reaching the target window.
            switch (message)
            {
                case WmKeyDown:
                case WmSysKeyDown:
                    // For key messages WParam holds the virtual key code, so its low 32 bits map
                    // straight onto Keys; modifier flags are never set here.
                    TerminalKeyEventArgs tdea = new TerminalKeyEventArgs((Keys)((int)key), handle, TerminalKeyEventArgs.KeyCommand.Default);
                    OnTerminalKeyDown(tdea);
                    // Handled is read after every listener has run, so any one listener setting it
                    // swallows the message.
                    return tdea.Handled;
                case WmKeyUp:
                case WmSysKeyUp:
                    TerminalKeyEventArgs tuea = new TerminalKeyEventArgs((Keys)((int)key), handle, TerminalKeyEventArgs.KeyCommand.Default);
                    OnTerminalKeyUp(tuea);
                    return tuea.Handled;
                default:
                    // Non-key messages always pass through untouched.
                    return false;

            }


        }

        #endregion `IMessageFilter(PreFilterMessage) Members`


        #region IMessageFilter en-CE (copy) Members

        bool OpenNETCF.Windows.Forms.IMessageFilter.PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message m)
        {
            // Only Msg, WParam and HWnd are forwarded; LParam (repeat count, scan code) is
            // dropped.
            return PreFilterMessage(m.Msg, m.WParam, m.HWnd);
        }

        #endregion

    }
}
