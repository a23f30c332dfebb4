namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
   /// <summary>
   /// This class filters the mouse messages on PC.
   /// </summary>
   [Core.Api.DI.PlatformFactory.PlatformFactory(typeof(DelayMouseInputMessageFilter), typeof(DelayMouseInputMessageFilterBase))]
   [Core.Api.DI.PlatformFactory.PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.All, Core.Api.DI.PlatformFactory.CpuArchitecture.All)]
   public class DelayMouseInputMessageFilter : DelayMouseInputMessageFilterBase, System.Windows.Forms.IMessageFilter
   {
      /// <summary>
      /// used to handle windows messages
      /// </summary>
      /// <param name="m">Message Requested to be Filtered</param>
      /// <returns>True Filter the message and prevent it from dispatched to windows</returns>
      bool System.Windows.Forms.IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message m)
      {
         // Unlike the other filters, the handle is passed first and both WParam and LParam are
         // forwarded.
         return this.PreFilterMessage(m.HWnd, m.Msg, m.WParam, m.LParam);
      }
   }
}
