namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters
{
    using System.Windows.Forms;
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Platform;
    using WM = Peldevio.ApplicationFramework.Interfaces.WindowMessages;

    /// <summary>
    /// A mouseup mousedown message filter
    /// </summary>
    [PlatformFactory(
        typeof(MouseUpDownMessageFilter),
        typeof(MouseUpDownMessageFilterBase),
        exportTypePriorityOrder: 0)]
    [PlatformFactoryUsage(
        platform: TargetPlatform.Windows)]
    public sealed class MouseUpDownMessageFilter : MouseUpDownMessageFilterBase, IMessageFilter
    {
        /// <summary>
        /// Filters out a message before it is dispatched.
        /// </summary>
        /// <param name="m">The message to be dispatched. You cannot modify this message.</param>
        /// <returns>
        /// true to filter the message and stop it from being dispatched; false to allow the message to continue to the next filter or control.
        /// </returns>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // Only left button press and release are handled; right and middle buttons and mouse
            // moves bypass the base filter.
            var x = m.Msg;
            // The base decides whether a left button message is swallowed; every other message
            // returns false and continues dispatching.
            return ((x == WM.WM_LBUTTONDOWN) || (x == WM.WM_LBUTTONUP)) ?
                this.PreFilterMessage(new Common.MessageFilter.FilterMessage(m.HWnd, m.Msg, m.WParam, m.LParam)) :
                false;
        }
    }
}
