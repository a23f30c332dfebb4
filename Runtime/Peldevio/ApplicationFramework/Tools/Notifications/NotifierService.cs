/*
 * Keeps a locked list of notifications and shows or hides a topmost notifier window that never
 * takes focus, depending on whether the list is empty. Every list change raises ListChanged, which
 * BindingListListChanged moves onto the UI thread. There it hides the view when the list is empty
 * and shows it otherwise, but only once the service reports ready. Readiness needs both the owner
 * link to the main window and a full-screen placement, and both are set up in MainScreenShown,
 * which Init hooks through IScreenManager. When the project setting asks for it, a background loop
 * keeps the display awake while notifications exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Core.Api.GlobalReference;
using Core.Api.Notification;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using GWL_STYLE = Peldevio.ApplicationFramework.Interfaces.GWL_STYLE;

namespace Peldevio.ApplicationFramework.Tools.Notifications
{
    public class NotifierService : ToolBase, INotifierService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NotifierService));
        /// <summary>
        /// Delay between PreventSleep calls in the background loop; the loop checks for
        /// cancellation between delays.
        /// </summary>
        private static readonly TimeSpan AutoReshowInterval = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Win32 ShowWindow commands passed to the native API.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOWNOACTIVATE = 4;

        /// <summary>
        /// Every read and write goes through a lock on this list, and its ListChanged events drive
        /// the view's visibility.
        /// </summary>
        private readonly BindingList<INotification> bindingList = new BindingList<INotification>();
        /// <summary>
        /// Set while the list has entries and reset when it empties, so the background loop only
        /// runs while notifications exist.
        /// </summary>
        private readonly AsyncManualResetEvent asyncManualResetEvent = new AsyncManualResetEvent();
        private readonly ILazy<INativeAPI> nativeApiTool;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        private NotifierView notifierForm;
        private Task backgroundTask;
        private CancellationTokenSource cancellationTokenSource;
        private bool isCenteredOnScreen;
        private bool isOwnerForNotifierViewSet;
        private bool isShownInFullscreen;
        private bool isReady;

        public NotifierService()
        {
            nativeApiTool = ServiceContainerCF.GetServiceLazy<INativeAPI>();
            globalReferenceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
            bindingList.ListChanged += BindingListListChanged;
            IsShownInFullscreen = false;
            IsOwnerForNotifierViewSet = false;
            IsReady = false;
        }

        /// <summary>
        /// Reading NotifierView here can create the form on first use; a form that is already
        /// disposed is reported as not visible.
        /// </summary>
        public bool IsViewVisible
        {
            get
            {
                try
                {
                    return nativeApiTool.Value.IsWindowVisible(NotifierView.Handle);
                }
                catch (ObjectDisposedException)
                {
                    return false;
                }
            }
        }

        private bool IsCenteredOnScreen
        {
            get { return isCenteredOnScreen; }
            set { isCenteredOnScreen = value; }
        }

        private bool IsOwnerForNotifierViewSet
        {
            get { return isOwnerForNotifierViewSet; }
            set { isOwnerForNotifierViewSet = value; }
        }

        private bool IsShownInFullscreen
        {
            get { return isShownInFullscreen; }
            set { isShownInFullscreen = value; }
        }

        private bool IsReady
        {
            get { return isReady; }
            set { isReady = value; }
        }

        private INotifierService This
        {
            get { return this; }
        }

        private NotifierView NotifierView
        {
            get
            {
                // Created once, on the UI thread; reading Handle forces the native window to
                // exist, so handle-based calls work before the form is first shown.
                if (notifierForm == null)
                {
                    var alarmServer = globalReferenceService.Value.GetObject<IAlarmServer>("AlarmServer");
                    PeldevioApplication.InvokeSynchronized(() =>
                    {
                        notifierForm = new NotifierView(this, alarmServer.AlarmIndicator);
                        notifierForm.Location = new Point(3, 3);
                        _ = notifierForm.Handle;
                    });
                }

                return notifierForm;
            }
        }

        /// <summary>
        /// Gets the main PELDEVIO window handle.
        /// </summary>
        private static IntPtr PeldevioWindowHandle
        {
            get
            {
                // Zero means no screen manager or no main screen yet, and callers treat it as
                // "nothing to attach to".
                IMainScreen mainScreen = MainScreen;
                if (mainScreen == null)
                {
                    return IntPtr.Zero;
                }

                return mainScreen.WindowHandle;
            }
        }
        
        private static IMainScreen MainScreen
        {
            get
            {
                var screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
                // A missing screen manager yields null rather than an exception.
                return screenManager?.MainScreen;
            }
        }

        #region Public methods
        public bool IsNotifierViewVisible()
        {
            // Re-enters itself on the UI thread synchronously and unboxes the bool it returns.
            if (PeldevioApplication.InvokeRequired)
            {
                return (bool) PeldevioApplication.InvokeSynchronized(new VisibilityQuery(IsNotifierViewVisible));
            }

            return IsViewVisible;
        }
        #endregion

        #region Protected methods
        protected virtual void AddString(string message)
        {
            // Goes through the interface Add so the duplicate check and ListChanged handling
            // apply.
            INotification notification = This.CreateNotification();
            notification.Message = message;
            This.Add(notification);
        }

        protected virtual void RemoveFirst()
        {
            // Removes the oldest entry and does nothing on an empty list.
            lock (bindingList)
            {
                if (bindingList.Count == 0)
                {
                    return;
                }

                bindingList.RemoveAt(0);
            }
        }
        #endregion

        #region ToolBase overrides
        protected override void RegisterServices()
        {
            RegisterService(This);
        }

        protected override void Init()
        {
            // The MainScreenShown hook is registered whether or not the keep-awake loop is
            // started.
            base.Init();
            ShowNotifierOnceMainScreenHasBeenShown();

            // With the setting off, no loop starts and backgroundTask stays null, which Stop
            // relies on.
            if (!((ISettings)GlobalsBase.Instance).ProjectSettings.KeepDisplayOnWhileNotifierWindowIsVisible)
            {
                return;
            }

            cancellationTokenSource = new CancellationTokenSource();
            backgroundTask = RunAutoReshowBackgroundTask(cancellationTokenSource.Token);
        }

        protected override void Stop()
        {
            base.Stop();

            // cancellationTokenSource is only created together with backgroundTask, so it is
            // non-null here.
            if (backgroundTask != null)
            {
                cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Each pass waits, without a token, until the list is non-empty, then prevents sleep and
        /// waits 20 seconds. Cancellation during the delay ends the task with a
        /// TaskCanceledException.
        /// </summary>
        private async Task RunAutoReshowBackgroundTask(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                await asyncManualResetEvent.WaitAsync();
                ExecutionStateNative.PreventSleep();
                await Task.Delay(AutoReshowInterval, cancellationToken);
            }
        }

        private void ShowNotifierOnceMainScreenHasBeenShown()
        {
            // Register with IScreenManager instead of hooking into PELDEVIO.MainScreen since main screen is set later and can't be relied on when Init() is called.
            var screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
            if (screenManager == null)
            {
                return;
            }

            // Showing is deferred to this event because the main screen is not yet available
            // during Init.
            screenManager.MainScreenShown += MainScreenShown;
        }

        private void MainScreenShown(object sender, EventArgs e)
        {
            // Sets the owner first, so the readiness check in the list handler can pass.
            EnsureViewDockedInPeldevioControl();
            IsShownInFullscreen = notifierForm.UpdateLocation();
            // Replays a Reset change so that notifications queued before readiness are shown now.
            BindingListListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
        #endregion

        #region Event handlers
        private void BindingListListChanged(object sender, ListChangedEventArgs e)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                // Queued to the UI thread with the same arguments, and the current thread returns
                // at once.
                PeldevioApplication.InvokeAsynchronous(new ListChangedInvoker(BindingListListChanged), new object[] { sender, e });
                return;
            }

            // An empty list hides the view and parks the keep-awake loop.
            if (This.Count == 0)
            {
                IsReady = false;
                HideView();
                asyncManualResetEvent.Reset();
                return;
            }

            // Set before the readiness check, so the display is kept awake even while the view
            // still waits to be shown.
            asyncManualResetEvent.Set();
            if (!This.IsReady)
            {
                return;
            }
            
            ShowView();
        }
        #endregion
        
        #region Private helpers
        /// <summary>
        /// Ensures that the notifier form is displayed on top of the PELDEVIO window.
        /// </summary>
        private void EnsureViewDockedInPeldevioControl()
        {
            // Without a main window there is nothing to own the view, so the call returns before
            // any marshalling.
            if (PeldevioWindowHandle == IntPtr.Zero)
            {
                return;
            }

            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(new WindowStyleAction(EnsureViewDockedInPeldevioControl));
                return;
            }

            PresetNotifierView();
        }

        private void PresetNotifierView()
        {
            // Runs at most once; after the owner is set, later calls return early.
            if (IsOwnerForNotifierViewSet)
            {
                return;
            }

            if (nativeApiTool == null)
            {
                return;
            }

            if (MainScreen == null)
            {
                return;
            }

            // Setting GWL_HWNDPARENT on a top-level window sets its owner, which keeps the view
            // above the main window.
            nativeApiTool.Value.SetWindowLong(NotifierView.Handle, GWL_STYLE.GWL_HWNDPARENT, PeldevioWindowHandle);
            IsOwnerForNotifierViewSet = true;
        }

        private void ShowView()
        {
            // Skips showing if the view is already visible.
            if (IsViewVisible)
            {
                return;
            }
            
            try
            {
                // -1 is HWND_TOPMOST, and the NOMOVE and NOSIZE flags keep the location chosen by
                // SetLocation or UpdateLocation.
                nativeApiTool.Value.ShowWindow(NotifierView.Handle, SW_SHOWNOACTIVATE);
                // Always put the notifier form on top, but never make it active
                nativeApiTool.Value.SetWindowPos(NotifierView.Handle, 
                    new IntPtr(-1), 0, 0, 0, 0, 
                    SetWindowPosFlags.SWP_NOACTIVATE | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_SHOWWINDOW | SetWindowPosFlags.SWP_NOSIZE);
            }
            catch (ObjectDisposedException e)
            {
                // A disposed form is logged and not rethrown, so list handling continues.
                Log.Error("Object disposed on notifier view", e);
            }
        }

        private void HideView()
        {
            // Skips hiding if the view is already hidden.
            if (!IsViewVisible)
            {
                return;
            }
            
            try
            {
                nativeApiTool.Value.ShowWindow(NotifierView.Handle, SW_HIDE);
            }
            catch (ObjectDisposedException e)
            {
                Log.Error("Object disposed on notifier view", e);
            }
        }
        #endregion

        #region INotifierService members
        void INotifierService.Add(INotification notification)
        {
            lock (bindingList)
            {
                // Duplicates are decided by the notification's equality and silently ignored;
                // ListChanged fires while the lock is held.
                if (bindingList.Contains(notification))
                {
                    return;
                }

                bindingList.Add(notification);
            }
        }

        void INotifierService.Clear()
        {
            lock (bindingList)
            {
                // Raises a Reset change, which hides the view and resets the event.
                bindingList.Clear();
            }
        }

        int INotifierService.Count
        {
            get { lock (bindingList) { return bindingList.Count;  } }
        }

        INotification INotifierService.CreateNotification()
        {
            return new Notification();
        }

        INotification INotifierService.GetNotification(int index)
        {
            lock (bindingList)
            {
                // An index outside the list throws ArgumentOutOfRangeException from BindingList.
                return bindingList[index];
            }
        }

        void INotifierService.Remove(INotification notification)
        {
            lock (bindingList)
            {
                // Removing an absent notification is a no-op and raises no change event.
                if (bindingList.Contains(notification))
                {
                    bindingList.Remove(notification);
                }
            }
        }

        void INotifierService.SetFocusOnOwner()
        {
            MainScreen?.Focus();
        }

        /// <summary>
        /// The lock is taken on the first MoveNext and held until enumeration finishes or is
        /// disposed, which blocks writers on other threads meanwhile.
        /// </summary>
        IEnumerable<INotification> INotifierService.Notifications
        {
            get
            {
                lock (bindingList)
                {
                    foreach (INotification notification in bindingList)
                    {
                        yield return notification;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribers attach directly to the list, so they receive events on whatever thread
        /// changed it, not marshalled to the UI thread.
        /// </summary>
        event ListChangedEventHandler INotifierService.ListChanged
        {
            [DebuggerStepThrough]
            add { bindingList.ListChanged += value; }
            [DebuggerStepThrough]
            remove { bindingList.ListChanged -= value; }
        }

        bool INotifierService.Contains(INotification notification)
        {
            lock (bindingList)
            {
                return bindingList.Contains(notification);
            }
        }

        bool INotifierService.IsReady
        {
            // True only after MainScreenShown has set the owner and UpdateLocation has reported a
            // full-screen placement.
            get { return IsShownInFullscreen && IsOwnerForNotifierViewSet; }
        }

        void INotifierService.CenterOnScreen()
        {
            // The flag is set only when SetLocation reports success.
            if (NotifierView.SetLocation(AlarmIconPosition.Center))
            {
                IsCenteredOnScreen = true;
            }
        }

        void INotifierService.PlaceInUpperLeftCorner()
        {
            NotifierView.SetLocation(AlarmIconPosition.LeftCorner);
        }

        bool INotifierService.IsCenteredOnScreen
        {
            get { return IsCenteredOnScreen; }
        }
        #endregion

        /// <summary>
        /// Delegates used to marshal these methods onto the UI thread through PeldevioApplication.
        /// </summary>
        private delegate bool VisibilityQuery();

        private delegate void ListChangedInvoker(object sender, ListChangedEventArgs e);

        private delegate void WindowStyleAction();
    }
}
