using System;
using System.Threading;
using Core.Api.Notification;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF
{
    /// <summary>
    /// What the swap services share: work that runs while a notification tells what is done.
    /// </summary>
    public abstract class IntegratorSwapActiveProjectServiceBase
    {
        private readonly ILazy<INotifierService> m_NotifierService;

        protected IntegratorSwapActiveProjectServiceBase()
            : this(ServiceContainerCF.GetServiceLazy<INotifierService>())
        {
        }

        protected IntegratorSwapActiveProjectServiceBase(ILazy<INotifierService> notifierService)
        {
            m_NotifierService = notifierService;
        }

        /// <summary>
        /// Runs the work on a worker thread with the message shown, and returns when it is done:
        /// the user interface takes no input meanwhile.
        /// </summary>
        protected void RunAsyncBlockUI(Action action, string message)
        {
            INotification notification = ShowNotification(message);
            try
            {
                Thread worker = new Thread(new ThreadStart(action));
                worker.Start();
                worker.Join();
            }
            finally
            {
                HideNotification(notification);
            }
        }

        /// <summary>
        /// Shows a notification with the message until HideNotification takes it away.
        /// </summary>
        protected INotification ShowNotification(string message)
        {
            INotification notification = m_NotifierService.Value.CreateNotification();
            notification.Message = message;
            m_NotifierService.Value.Add(notification);
            return notification;
        }

        protected void HideNotification(INotification notification)
        {
            m_NotifierService.Value.Remove(notification);
        }
    }
}
