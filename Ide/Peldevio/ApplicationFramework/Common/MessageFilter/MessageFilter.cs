namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
   /// <summary>
   /// This class filters out a set of different type of Input Messages.In general these are called WinKeys, used to generate Win Events
   /// </summary>
   [Core.Api.DI.PlatformFactory.PlatformFactory(typeof(MessageFilter), typeof(MessageFilterBase))]
   [Core.Api.DI.PlatformFactory.PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.All, Core.Api.DI.PlatformFactory.CpuArchitecture.All)]
   public class MessageFilter : MessageFilterBase, System.Windows.Forms.IMessageFilter
   {
      #region IMessageFilter members

      /// <summary>
      /// used to handle windows messages
      /// </summary>
      /// <param name="m">Message Requested to be Filtered</param>
      /// <returns>True Filter the message and prevent it from dispatched to windows</returns>
      bool System.Windows.Forms.IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message m)
      {
         // The return value decides whether the message is consumed; true stops it from being
         // dispatched.
         return base.PreFilterMessage(m.Msg, m.WParam, m.HWnd);
      }
      #endregion
   }
}
