/*
 * Creates a new MessageRecorderView on every request; the explicit interface method forwards to a
 * protected virtual method that subclasses can override.
 */
using System.Diagnostics;

namespace Peldevio.ApplicationFramework.Tools.MessageRecorder
{
    public class MessageRecorderViewFactory : IMessageRecorderViewFactory
    {
        protected virtual IMessageRecorderView CreateMessageRecorderView()
        {
            return new MessageRecorderView();
        }

        #region IMessageRecorderViewFactory Members

        [DebuggerStepThrough]
        IMessageRecorderView IMessageRecorderViewFactory.CreateMessageRecorderView()
        {
            return CreateMessageRecorderView();
        }
        #endregion
    }
}
