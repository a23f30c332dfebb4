namespace Peldevio.ApplicationFramework.Tools.MessageRecorder
{
    /// <summary>
    /// Interface for the  message recorder view factory.
    /// </summary>
    public interface IMessageRecorderViewFactory
    {
        /// <summary>
        /// Creates the message recorder view.
        /// </summary>
        /// <returns></returns>
        IMessageRecorderView CreateMessageRecorderView();
    }
}
