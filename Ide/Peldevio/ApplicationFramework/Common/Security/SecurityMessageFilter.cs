/*
 * Adapts the Windows Forms IMessageFilter contract to SecurityMessageFilterBase. Each incoming
 * Message is unpacked into its fields and handed to the base PreFilterMessage, whose result
 * decides whether the message is filtered out.
 */
namespace Peldevio.ApplicationFramework.Common.Security
{
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;    
    using Peldevio.ApplicationFramework.Common;
    using Core.Api.DI.PlatformFactory;

    /// <summary>
    /// IMessageFilter Interface for SecurityMessageFilterBase
    /// </summary>
    [PlatformFactory(typeof(SecurityMessageFilter), typeof(SecurityMessageFilterBase), null, 0)]
    [PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.Any, CpuArchitecture.Any)]
    public class SecurityMessageFilter : SecurityMessageFilterBase, IMessageFilter
    {
        [DebuggerStepThrough]
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // The fields go in the order Msg, WParam, HWnd, LParam that the base method takes;
            // returning true stops the message from being dispatched.
            return base.PreFilterMessage(m.Msg, m.WParam, m.HWnd, m.LParam);
        }
    }
}
