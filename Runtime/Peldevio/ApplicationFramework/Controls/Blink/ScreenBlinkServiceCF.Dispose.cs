using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Blink
{
    public partial class ScreenBlinkServiceCF : System.IDisposable
    {
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected virtual void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }
            foreach (int registeredCallbackInterval in registeredCallbackIntervals.Keys)
            {
                this.TimerService.Unregister(registeredCallbackInterval / 2, this.BlinkCallback); // / 2 for toggle between true and false
            }

            registeredCallbackIntervals.Clear();
            m_IsDisposed = true;
        }

        void System.IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
