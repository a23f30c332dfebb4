/*
 * Raises idle notifications for the application by polling input state on a dispatcher timer.
 * Initialize starts a five-second timer at ApplicationIdle priority and hooks the main window's
 * Activated event. Each tick with no modifier key or mouse button held raises UserIdling. The same
 * tick also raises UserIdle when the idle filter's flag is set or the window was activated since
 * the last UserIdle. Firing UserIdle clears both conditions, and ShuttingDown stops the timer and
 * silences further ticks.
 */
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Threading;

namespace Peldevio.ApplicationFramework.Tools.HardCoded
{
	public abstract class ApplicationService : IApplicationService
	{
		/// <summary>
		/// Null until Initialize runs, which is why ShuttingDown checks it before stopping.
		/// </summary>
		private DispatcherTimer mIdleTimer;

		private readonly Core.Api.Utilities.ILazy<IIdleNotificationFilteringService> mIdleNotification;

		/// <summary>
		/// Set when the main window is activated and cleared by FireUserIdle; it is one of the two
		/// triggers for UserIdle.
		/// </summary>
		private bool mApplicationWasActive;

		private bool mIsShuttingDown;

		private event EventHandler mIdleEvent;

		private event EventHandler mIdlingEvent;

		/// <summary>
		/// Both services are resolved lazily, so the idle filter is looked up only on the first
		/// idle tick or request.
		/// </summary>
		public ApplicationService()
			: this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>(), ServiceContainerCF.GetServiceLazy<IIdleNotificationFilteringService>())
		{
		}

		private ApplicationService(Core.Api.Utilities.ILazy<IFeatureSecurityService> aFeatureSecurityService, Core.Api.Utilities.ILazy<IIdleNotificationFilteringService> aIdleNotification)
		{
			mIdleNotification = aIdleNotification;
			mApplicationWasActive = false;
			IsShuttingDown = false;
			EnableWindowsFormsInterop();
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void IdleTimer_Tick(object sender, EventArgs e)
		{
			if (IsShuttingDown)
			{
				return;
			}
			// Idle here means only that no modifier key and no mouse button is held at this tick;
			// pointer movement and other keys are not checked.
			if (!CheckUserInAction())
			{
				FireUserIdling();
				// UserIdling fires on every idle tick, but UserIdle needs a pending request or an
				// activation since the last UserIdle. For example, after one activation, the first
				// idle tick fires both and the next fires only UserIdling.
				if (mIdleNotification.Value.NeedToFireIdleEvent || mApplicationWasActive)
				{
					FireUserIdle();
				}
			}
		}

		private bool CheckUserInAction()
		{
			if (Keyboard.Modifiers == ModifierKeys.None && Mouse.LeftButton == MouseButtonState.Released && Mouse.MiddleButton == MouseButtonState.Released && Mouse.RightButton == MouseButtonState.Released && Mouse.XButton1 == MouseButtonState.Released && Mouse.XButton2 == MouseButtonState.Released)
			{
				return false;
			}
			return true;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		protected void FireUserIdle()
		{
			if (this.mIdleEvent != null)
			{
				this.mIdleEvent(null, EventArgs.Empty);
			}
			// Clearing both triggers after raising the event makes UserIdle one-shot until the
			// next activation or RequestIdleEvent.
			mIdleNotification.Value.Reset();
			mApplicationWasActive = false;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		private void FireUserIdling()
		{
			if (this.mIdlingEvent != null)
			{
				this.mIdlingEvent(null, EventArgs.Empty);
			}
		}

		protected virtual void Initialize()
		{
			// Must run once the main window exists, because it is fetched from the window service
			// here.
			mIdleTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
			ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService>().MainWindow.Activated += MainWindow_Activated;
			mIdleTimer.Tick += IdleTimer_Tick;
			mIdleTimer.Interval = TimeSpan.FromSeconds(5.0);
			mIdleTimer.Start();
		}

		private void MainWindow_Activated(object sender, EventArgs e)
		{
			mApplicationWasActive = true;
		}

		protected bool IsShuttingDown
		{
			get
			{
				return mIsShuttingDown;
			}
			private set
			{
				mIsShuttingDown = value;
			}
		}

		protected virtual void ShuttingDown()
		{
			IsShuttingDown = true;
			if (mIdleTimer != null)
			{
				mIdleTimer.Stop();
			}
		}

		private static void EnableWindowsFormsInterop()
		{
			WindowsFormsHost.EnableWindowsFormsInterop();
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		public void RequestIdleEvent()
		{
			mIdleNotification.Value.ForceFireIdleEvent();
		}

		event EventHandler IApplicationService.UserIdling
		{
			add
			{
				mIdlingEvent += value;
			}
			remove
			{
				mIdlingEvent -= value;
			}
		}

		event EventHandler IApplicationService.UserIdle
		{
			add
			{
				mIdleEvent += value;
			}
			remove
			{
				mIdleEvent -= value;
			}
		}

		bool IApplicationService.IsShuttingDown
		{
			get
			{
				return IsShuttingDown;
			}
		}

		void IApplicationService.ShuttingDown()
		{
			ShuttingDown();
		}

		void IApplicationService.Initialize()
		{
			Initialize();
		}
	}
}
