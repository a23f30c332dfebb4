namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
   /// <summary>
   /// This class filters messages from winkeys, and beep them
   /// </summary>
   public class BeepMessageFilter : BeepMessageFilterBase, System.Windows.Forms.IMessageFilter
   {
      #region IMessageFilter members
      /// <summary>
      /// used to handle windows messages
      /// </summary>
      /// <param name="message">Message Requested to be Filtered</param>
      /// <returns>True Filter the message and prevent it from dispatched to windows</returns>
      bool System.Windows.Forms.IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message message)
      {
         // Only the message id, LParam and window handle are passed on; WParam is not used by the
         // beep handling.
         return this.PreFilterMessage(message.Msg, message.LParam, message.HWnd);
      }
      #endregion
   }
}
