using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Application lifetime events and user-idle notifications.
    /// </summary>
    public interface IApplicationService
    {
        event EventHandler UserIdle;
        /// <summary>
        /// UserIdling is raised only while RequestIdleEvent keeps being called.
        /// </summary>
        event EventHandler UserIdling;

        void ShuttingDown();
        void Initialize();

        /// <summary>
        /// Must be called successively to generate UserIdling events.
        /// </summary>
        /// <seealso cref="Peldevio.ApplicationFramework.Interfaces.IApplicationService.UserIdling"/>
        void RequestIdleEvent();

        /// <summary>
        /// Lets code skip work while the application is closing.
        /// </summary>
        bool IsShuttingDown { get; }        
    }
}
