namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
   using System;
   using System.Windows.Forms;

   /// <summary>
   /// This class filters out a set of different type of Input Messages.In general these are called WinKeys, used to generate Win Events
   /// </summary>
   [Core.Api.DI.PlatformFactory.PlatformFactory(typeof(MessageFilterSimulation), typeof(MessageFilter))]
   [Core.Api.DI.PlatformFactory.PlatformFactorySimulationUsage]
   public class MessageFilterSimulation : MessageFilter, IMessageFilter
   {
      #region IMessageFilter members

      /// <summary>
      /// Allows Prefiltering logic for simulation
      /// </summary>
      /// <param name="m">Message Requested to be Filtered</param>
      /// <returns>True Filter the message and prevent it from dispatched to windows</returns>
      [System.Diagnostics.DebuggerStepThrough]
      bool IMessageFilter.PreFilterMessage(ref Message m)
      {
         long delta;

         IntPtr wParam = m.WParam;

         delta = wParam.ToInt64();

         // The adjusted WParam is only used while Shift alone is held; any other modifier
         // combination falls through unchanged.
         if (Control.ModifierKeys == Keys.Shift && delta >= 32768 && delta <= 5)
         {
            delta += 1;

            return base.PreFilterMessage(m.Msg, (IntPtr)delta, m.HWnd);
         }

         // In all other cases the message is forwarded to the runtime filter exactly as received.
         return base.PreFilterMessage(m.Msg, m.WParam, m.HWnd);
      }
      #endregion
   }
}
