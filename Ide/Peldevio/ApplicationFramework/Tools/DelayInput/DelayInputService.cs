/*
 * Delays mouse clicks on elements flagged for delayed input. Start builds a DelayWindow and its
 * DelayMouseInputLogic, then attaches a preview mouse-down handler to the main screen, waiting for
 * MainScreenShown if that screen is not shown yet. Popups are attached and detached through
 * HookupPopup and UnhookPopup. A qualifying click is marked handled and passed to the logic with
 * its screen position. When the logic raises SendMouseDown, a native left-button press is sent at
 * that position, and mStarted lets that synthetic press through unhandled.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.DelayInput;
using Peldevio.ApplicationFramework.Common.Runtime;
using Core.Api.Utilities;


namespace Peldevio.ApplicationFramework.Tools.DelayInput
{
    public class DelayInputService : IDelayInputService
    {

        public DelayInputService()
        {
            // Resolved lazily; the native API is first used when a delayed click is replayed.
            mNativeApiLazy = ServiceContainerCF.GetServiceLazy<INativeAPI>();
        }


        protected virtual void Start()
        {
            mStarted = true;
            
            mDelayWindow = new DelayWindow();
            mDelayMouseInputLogic = new DelayMouseInputLogic(mDelayWindow);
            mDelayMouseInputLogic.SendMouseDown += HandleSendMouseDown;
            
            mScreenManager = ServiceContainerCF.GetService<IScreenManager>();
            
            
            if (mScreenManager.MainScreen == null)
            {
                // Wait until main screen has been shown before handling mouse clicks
                mScreenManager.MainScreenShown += HandleMainScreenShown;
            }
            else
            {
                SetMouseDownHandlers();
            }
        }



        private void HandleSendMouseDown(object sender, PositionEventArgs e)
        {
            // Clearing the flag marks the next mouse-down, the one sent below, as replayed, so
            // HandleMouseDownEvent lets it pass instead of delaying it again.
            mStarted = false;

            mNativeApiLazy.Value.SendMouseInput(INPUT_FLAGS.MOUSEEVENTF_LEFTDOWN, e.X, e.Y);
            
        }


        private void HandleMainScreenShown(object sender, EventArgs e)
        {
            // Unsubscribes first so the main screen handler is attached only once.
            mScreenManager.MainScreenShown -= HandleMainScreenShown;

            SetMouseDownHandlers();
        }


        private void SetMouseDownHandlers()
        {
            Mouse.AddPreviewMouseDownHandler(mScreenManager.MainScreen as Window, HandleMouseDownEvent);
        }


        protected virtual void HookupPopup(Window popupWindow)
        {
            Mouse.AddPreviewMouseDownHandler(popupWindow, HandleMouseDownEvent);
        }


        protected virtual void UnhookPopup(Window popupWindow)
        {
            Mouse.RemovePreviewMouseDownHandler(popupWindow, HandleMouseDownEvent);
        }


        private void HandleMouseDownEvent(object sender, MouseButtonEventArgs e)
        {
            // A cleared flag means this press is the replayed one; it is let through and the flag
            // is set again for later clicks.
            if (!mStarted)
            {
                mStarted = true;
                return;
            }

            FrameworkElement source = e.Source as FrameworkElement;

            // When the source is not itself a FrameworkElement, the nearest FrameworkElement
            // ancestor is used.
            FrameworkElement sourceElement = source ??
                                                (e.Source as DependencyObject).FindAncestor<FrameworkElement>();

            if (sourceElement == null)
                return;
            

            if (!Peldevio.ApplicationFramework.Controls.Logic.DelayInputEvents.GetDelayMouseInput(sourceElement))
                return;


            // Use the element's own delay period, otherwise the project's input delay
            int mouseDelayPeriod = Peldevio.ApplicationFramework.Controls.Logic.DelayInputEvents.GetDelayMouseInputPeriod(sourceElement);
            // A period above 1 ms wins; 0 or 1 falls back to the project's InputDelay, e.g. period
            // 0 with InputDelay 300 gives a 300 ms delay.
            mDelayMouseInputLogic.DelayTime = TimeSpan.FromMilliseconds((mouseDelayPeriod > 1 ? mouseDelayPeriod : ((ISettings)GlobalsBase.Instance).ProjectSettings.InputDelay));


            Point screenClickPoint = sourceElement.PointToScreen(e.GetPosition(sourceElement));

            // Delays of 5 ms or less leave the event unhandled, so the click goes through
            // immediately without showing the window.
            if (mDelayMouseInputLogic.DelayTime.TotalMilliseconds <= 5)
            {
                return;
            }

            e.Handled = true;

            mDelayMouseInputLogic.OnMouseDown((int)screenClickPoint.X, (int)screenClickPoint.Y);
        }


        void IDelayInputService.Start()
        {
            Start();
        }


        void IDelayInputService.HookupPopup(Window popupWindow)
        {
            HookupPopup(popupWindow);
        }


        void IDelayInputService.UnhookPopup(Window popupWindow)
        {
            UnhookPopup(popupWindow);
        }
        

        private IScreenManager mScreenManager;
        private DelayWindow mDelayWindow;
        private IDelayInputLogic mDelayMouseInputLogic;
        private bool mStarted;
        private readonly ILazy<INativeAPI> mNativeApiLazy;
    }
}
