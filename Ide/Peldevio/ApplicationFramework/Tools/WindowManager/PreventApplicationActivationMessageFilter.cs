/*
 * Windows Forms message filter that swallows a fixed set of mouse messages (button down/up, move
 * and leave, client and non-client) before they are dispatched, and lets every other message
 * through unchanged.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public class PreventApplicationActivationMessageFilter : IMessageFilter
    {
        #region IMessageFilter Members

        /// <summary>
        /// Returning true stops the message from reaching its target control; WM_ACTIVATEAPP has
        /// its own case but, like the default, returns false and is still delivered.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case (int)DotNetBarMessageCode.NC_WM_LBUTTONDOWN:
                case (int)DotNetBarMessageCode.NC_WM_LBUTTONUP:
                case (int)DotNetBarMessageCode.NC_WM_MOUSEMOVE:
                case (int)DotNetBarMessageCode.NC_WM_NCLBUTTONDOWN:
                case (int)DotNetBarMessageCode.NC_WM_NCLBUTTONUP:
                case (int)DotNetBarMessageCode.NC_WM_NCMOUSEMOVE:
                case (int)DotNetBarMessageCode.NC_WM_RBUTTONDOWN:
                case (int)DotNetBarMessageCode.NC_WM_RBUTTONUP:
                case (int)DotNetBarMessageCode.NC_WM_NCMOUSELEAVE:           
                case (int)DotNetBarMessageCode.NC_WM_MOUSELEAVE:
                    return true;
                case (int)DotNetBarMessageCode.WM_ACTIVATEAPP:
                    return false;
                default:
                    return false;
            }
        }

        #endregion
    }
}
