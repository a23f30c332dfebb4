namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters
{
    using System.Windows.Forms;
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Platform;
    using WM = Peldevio.ApplicationFramework.Interfaces.WindowMessages;
    using Peldevio.ApplicationFramework.Common.MessageFilter;

    /// <summary>
    /// A keyup keydown message filter
    /// </summary>
    [PlatformFactory(
        typeof(KeyUpDownMessageFilter),
        typeof(KeyUpDownMessageFilterBase),
        exportTypePriorityOrder: 0)]
    [PlatformFactoryUsage(
        platform: TargetPlatform.Windows)]
    public sealed class KeyUpDownMessageFilter : KeyUpDownMessageFilterBase, System.Windows.Forms.IMessageFilter
    {
        /// <summary>
        /// Filters out a message before it is dispatched.
        /// </summary>
        /// <param name="m">The message to be dispatched. You cannot modify this message.</param>
        /// <returns>
        /// true to filter the message and stop it from being dispatched; false to allow the message to continue to the next filter or control.
        /// </returns>
        bool System.Windows.Forms.IMessageFilter.PreFilterMessage(ref Message m)
        {
            // Only key press and release messages reach the shared base logic; all others are
            // passed on unfiltered.
            var x = m.Msg;
            // Returning false lets the message continue to the next filter or control, so non-key
            // messages are never blocked here.
            return ((x == WM.WM_KEYDOWN) || (x == WM.WM_KEYUP)) ?
                base.PreFilterMessage(new FilterMessage(m.HWnd, m.Msg, m.WParam, m.LParam)) :
                false;
        }
    }
}
