/*
 * Forwards each message added or removed, including the high-priority flag, to a
 * SplashMessageQueue owned by this instance. The PlatformFactory attribute pairs the class with
 * ISplashService as the type to create.
 */
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
    [PlatformFactory(typeof(SplashService), typeof(ISplashService))]
    [PlatformFactoryUsage]
    public class SplashService : ISplashService
    {
        private readonly SplashMessageQueue _messageQueue;
        public SplashService()
        {
            _messageQueue = new SplashMessageQueue();
        }

        #region Implementation of ISplashService

        public void AddMessage(string message, bool highPriority = false)
        {
            _messageQueue.AddMessage(message, highPriority);
        }

        public void RemoveMessage(string message)
        {
            _messageQueue.RemoveMessage(message);
        }

        public void Hide()
        {
        }

        #endregion
    }
}
