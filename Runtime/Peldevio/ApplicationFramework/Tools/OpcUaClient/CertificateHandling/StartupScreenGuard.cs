/*
 * Holds back an action until the startup screen has been shown, or runs it at once if no startup
 * screen type is set. When the screen is not ready, the action is stored and a Windows Forms timer
 * checks again every 500 ms, runs the action on the first tick that finds it ready, and then
 * disposes itself. Only one action is held at a time, and CancelPending or Dispose drops it and
 * stops the timer.
 */
using System;
using System.Windows.Forms;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    /// <summary>
    ///     Wraps a <see cref="Timer"/> that waits until <see cref="IScreenManager.StartupScreenHasBeenShown"/> returns true
    ///     before invoking an action. This prevents messages from surfacing behind the splash screen during application startup.
    /// </summary>
    internal sealed class StartupScreenGuard : IDisposable
    {
        private const int RetryIntervalMs = 500;
        private readonly Core.Api.Utilities.ILazy<IScreenManager> m_ScreenManager;
        private System.Windows.Forms.Timer? m_RetryTimer;
        private Action? m_PendingAction;

        public StartupScreenGuard(Core.Api.Utilities.ILazy<IScreenManager> screenManager)
        {
            m_ScreenManager = screenManager;
        }

        /// <summary>
        /// Runs the action synchronously on the caller's thread when ready. Otherwise it queues the
        /// action and returns.
        /// </summary>
        public void ExecuteWhenReady(Action action)
        {
            if (IsMainWindowReady())
            {
                StopRetryTimer();
                action();
                return;
            }

            // Replaces any action that has not run yet, so only the most recent request is kept.
            m_PendingAction = action;
            ScheduleRetry();
        }

        private void ScheduleRetry()
        {
            // At most one timer exists, so repeated calls while waiting do not start more timers.
            if (m_RetryTimer is not null)
            {
                return;
            }

            // A Windows Forms timer raises Tick through the message loop of the thread that
            // created it, so the pending action runs on that UI thread.
            m_RetryTimer = new System.Windows.Forms.Timer { Interval = RetryIntervalMs };
            m_RetryTimer.Tick += OnRetryTimerTick;
            m_RetryTimer.Start();
        }

        private void OnRetryTimerTick(object? sender, EventArgs e)
        {
            if (!IsMainWindowReady())
            {
                return;
            }

            StopRetryTimer();

            var action = m_PendingAction;
            // The field is cleared before invoking, so an action that itself calls
            // ExecuteWhenReady and queues a new action does not lose it.
            m_PendingAction = null;

            action?.Invoke();
        }

        private void StopRetryTimer()
        {
            if (m_RetryTimer is not null)
            {
                m_RetryTimer.Stop();
                m_RetryTimer.Tick -= OnRetryTimerTick;
                m_RetryTimer.Dispose();
                m_RetryTimer = null;
            }
        }

        public void CancelPending()
        {
            StopRetryTimer();
            m_PendingAction = null;
        }

        private bool IsMainWindowReady()
        {
            var screenManager = m_ScreenManager.Value;
            // A screen manager that is not available yet counts as not ready, so the timer keeps
            // retrying.
            if (screenManager is null)
            {
                return false;
            }

            // No start-up screen configured - treat as ready
            if (screenManager.StartUpScreenType is null)
            {
                return true;
            }

            return screenManager.StartupScreenHasBeenShown;
        }

        public void Dispose()
        {
            StopRetryTimer();
            m_PendingAction = null;
        }
    }
}
