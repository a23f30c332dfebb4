/*
 * Progress window shown while a click is delayed. A storyboard animates the progress bar's Value
 * from 0 to 0.5, over 0.3 s by default and over the logic's DelayTime once Initialize has run, so
 * IncreaseProgress does nothing. A mouse-up on the window is reported to the logic. Mouse capture
 * can be taken and later handed back to whichever element held it before.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;
using EventManager=System.Windows.EventManager;
using System.Windows.Media.Animation;


namespace Peldevio.ApplicationFramework.Tools.DelayInput
{
    public partial class DelayWindow : Window, IDelayInputProgressWindow
    {
        private IDelayInputLogic mDelayMouseInputLogic;
        private readonly DoubleAnimation mFadeInProgressBarAnimation;
        private readonly Storyboard mFadeInStoryboard;
        private IInputElement mInputCaptureSource;
        /// <summary>
        /// Only used to build the animation before Initialize replaces its duration.
        /// </summary>
        private readonly TimeSpan mDefaultDuration = TimeSpan.FromSeconds(0.3);
        
        
        public DelayWindow()
        {
            InitializeComponent();

            mFadeInProgressBarAnimation = new DoubleAnimation(0.0, 0.5, new Duration(mDefaultDuration));
            Storyboard.SetTarget(mFadeInProgressBarAnimation, m_ProgressBar);

            mFadeInStoryboard = new Storyboard();
            mFadeInStoryboard.Children.Add(mFadeInProgressBarAnimation);
            Storyboard.SetTargetProperty(mFadeInProgressBarAnimation, new PropertyPath(ProgressBar.ValueProperty));
        }


        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            // Requires Initialize to have run first, since the logic field is set only there.
            mDelayMouseInputLogic.OnProgressMouseUp();
        }


        protected virtual void Show(int screenPositionLeft, int screenPositionTop)
        {
            // Top is set before Show, and Left only after the fade-in has started.
            Top = screenPositionTop;
            
            Show();
            
            mFadeInStoryboard.Begin();

            Left = screenPositionLeft;
        }


        protected virtual void Initialize(IDelayInputLogic logic)
        {
            mDelayMouseInputLogic = logic;
            // Stretches the animation to the delay, e.g. a DelayTime of 300 ms animates Value from
            // 0 to 0.5 over 300 ms.
            mFadeInProgressBarAnimation.Duration = new Duration(logic.DelayTime);
        }


        protected virtual void CaptureMouseInput()
        {
            // Remembers the element that held capture, possibly none, so ReleaseMouseInput can
            // give capture back to it.
            mInputCaptureSource = System.Windows.Input.Mouse.Captured;
            CaptureMouse();
        }


        protected virtual void ReleaseMouseInput()
        {
            ReleaseMouseCapture();

            if (mInputCaptureSource != null)
            {
                mInputCaptureSource.CaptureMouse();
            }
        }


        void IDelayInputProgressWindow.Initialize(IDelayInputLogic logic)
        {
            Initialize(logic);
        }


        void IDelayInputProgressWindow.Show(int screenPositionLeft, int screenPositionTop)
        {
            Show(screenPositionLeft, screenPositionTop);
        }


        void IDelayInputProgressWindow.Hide()
        {
            Hide();
        }


        void IDelayInputProgressWindow.CaptureMouseInput()
        {
            CaptureMouseInput();
        }


        void IDelayInputProgressWindow.ReleaseMouseInput()
        {
            ReleaseMouseInput();
        }


        int IDelayInputProgressWindow.Height
        {
            // The casts truncate fractional sizes, e.g. a Height of 40.7 is reported as 40.
            get { return (int)Height; }
        }


        int IDelayInputProgressWindow.Width
        {
            get { return (int)Width; }
        }


        void IDelayInputProgressWindow.IncreaseProgress(int amount)
        {
            // do nothing - use animated progress bar
        }
    }
}
