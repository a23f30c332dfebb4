using System;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.DelayInput
{
	/// <summary>
	/// Mouse input logic. 
    /// Starts a timer on mouse down; when the delay time has elapsed the original mouse down is sent.
    /// When the mouse is released before the time is up, nothing is sent.
	/// </summary>
    public class DelayMouseInputLogicCF : IDelayInputLogic
	{
		/// <summary>
        /// Value between 1 .. the (settable) delay time for a single progressbar increase.
		/// </summary>
		public const int ProgressbarRefreshTime = 250;

        /// <summary>
        /// Distance in pixels between the mouse position and the progress window.
        /// </summary>
        private const int ProgressWindowOffset = 20;

		/// <summary>
		/// Timer for the progressbar.
		/// </summary>
		private System.Windows.Forms.Timer timerOutput;

		/// <summary>
		/// The progress window.
		/// </summary>
		private IDelayInputProgressWindow progressWindow;

		/// <summary>
		/// The event args for the SendMouseDown event. These values represent the position of the mouse.
		/// </summary>
		private PositionEventArgs mouseDownPositionEventArgs;

		/// <summary>
		/// Indicates whether the logic is already waiting for the mouse up. Is set to false when the delay time has
		/// elapsed or when the mouse is released.
		/// </summary>
		private bool isProcessing;

        /// <summary>
        /// Counts the progressed milliseconds. You can use this value to calculate the progress in percent.
        /// </summary>
        private int progressedMilliseconds;

        /// <summary>
        /// Indicates whether the delay time has elapsed and the mouse down was sent. The progress window is hidden
        /// on the next timer tick.
        /// </summary>
        private bool isDelayElapsed;

        /// <summary>
        /// The delay time.
        /// </summary>
        private TimeSpan delayTime;

        /// <summary>
        /// The event that is fired when the delay time has elapsed.
        /// </summary>
        private EventHandler<PositionEventArgs> sendMouseDownEvent;

		/// <summary>
		/// Initializes a new instance of the DelayMouseInputLogic type.
		/// </summary>
		/// <param name="progressWindow">The progress window.</param>
		public DelayMouseInputLogicCF(IDelayInputProgressWindow progressWindow)
		{
            ISettings globals = GlobalsBase.Instance;
            this.delayTime = TimeSpan.FromMilliseconds(globals.ProjectSettings.InputDelay);
            this.progressWindow = progressWindow;

            this.mouseDownPositionEventArgs = new PositionEventArgs();

            this.timerOutput = new System.Windows.Forms.Timer();
            this.timerOutput.Interval = ProgressbarRefreshTime;
            this.timerOutput.Tick += new System.EventHandler(this.OnTimerOutputTick);

            progressWindow.Initialize(this);
		}
        #region Event Handling
        /// <summary>
        /// This is the timer method for the refreshment of the progress window.
        /// </summary>
        /// <param name="sender">
        /// This is the method signature for any given event handling method delegate,
        /// according to the framework guidelines.
        /// The first parameter passed is the sender.
        /// </param>
        /// <param name="e">
        /// This is the method signature for any given event handling method delegate,
        /// according to the framework guidelines.
        /// The second parameter passed is the event arguments.
        /// </param>
        private void OnTimerOutputTick(object sender, EventArgs e)
        {
            if (this.progressedMilliseconds < this.DelayTime.TotalMilliseconds)
            {
                this.progressWindow.IncreaseProgress(
                    (100 * this.progressedMilliseconds) / Convert.ToInt32(this.DelayTime.TotalMilliseconds));
                this.progressedMilliseconds += ProgressbarRefreshTime;
                return;
            }

            if (this.isDelayElapsed)
            {
                this.timerOutput.Enabled = false;
                this.isDelayElapsed = false;
                this.HideProgressWindow();
                return;
            }

            this.isProcessing = false;
            this.isDelayElapsed = true;
            PeldevioApplication.InvokeSynchronized(new Action(this.SendMouseDownPosition));
        }

        /// <summary>
        /// Indirectly sends the mouse down message.
        /// It releases the mouse input of the progress window, raises the SendMouseDown event with the mouse down position
        /// and fills the progress bar.
        /// </summary>
        private void SendMouseDownPosition()
        {
            this.progressWindow.ReleaseMouseInput();

            if (this.sendMouseDownEvent != null)
            {
                this.sendMouseDownEvent(this, this.mouseDownPositionEventArgs);
            }

            this.progressWindow.IncreaseProgress(100);
        }

        /// <summary>
        /// Hides the progress window.
        /// </summary>
        private void HideProgressWindow()
        {
            this.progressWindow.Hide();
        }

        /// <summary>
        /// Gets a location for the progress window close to the mouse position where the window is completely visible.
        /// </summary>
        /// <param name="mouseScreenPositionLeft">The left mouse position in pixels.</param>
        /// <param name="mouseScreenPositionTop">The top mouse position in pixels.</param>
        /// <returns>The location of the progress window, or the origin when no visible location was found.</returns>
        private Point GetProgressWindowLocation(int mouseScreenPositionLeft, int mouseScreenPositionTop)
        {
            Rectangle progressWindowBounds = new Rectangle(0, 0, this.progressWindow.Width, this.progressWindow.Height);

            // above the mouse, centered
            progressWindowBounds.Y = mouseScreenPositionTop - progressWindowBounds.Height - ProgressWindowOffset;
            progressWindowBounds.X = mouseScreenPositionLeft - progressWindowBounds.Width / 2;
            if (this.IsWithinVisibleArea(progressWindowBounds))
            {
                return progressWindowBounds.Location;
            }

            // above the mouse, to the left
            progressWindowBounds.X = mouseScreenPositionLeft - progressWindowBounds.Width - ProgressWindowOffset;
            if (this.IsWithinVisibleArea(progressWindowBounds))
            {
                return progressWindowBounds.Location;
            }

            // above the mouse, to the right
            progressWindowBounds.X = mouseScreenPositionLeft + ProgressWindowOffset;
            if (this.IsWithinVisibleArea(progressWindowBounds))
            {
                return progressWindowBounds.Location;
            }

            // below the mouse, to the left
            progressWindowBounds.Y = mouseScreenPositionTop + ProgressWindowOffset;
            progressWindowBounds.X = mouseScreenPositionLeft - (progressWindowBounds.Width + ProgressWindowOffset);
            if (this.IsWithinVisibleArea(progressWindowBounds))
            {
                return progressWindowBounds.Location;
            }

            // below the mouse, to the right
            progressWindowBounds.X = mouseScreenPositionLeft + ProgressWindowOffset;
            if (this.IsWithinVisibleArea(progressWindowBounds))
            {
                return progressWindowBounds.Location;
            }

            return new Point(0, 0);
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// This method is called when the mouse button is pressed down and tells the logic to start the mouse down cycle.
        /// </summary>
        /// <param name="mouseScreenPositionLeft">The left mouse position in pixels in client coordinates.</param>
        /// <param name="mouseScreenPositionTop">The top mouse position in pixels in client coordinates.</param>
        protected virtual void OnMouseDown(int mouseScreenPositionLeft, int mouseScreenPositionTop)
        {
            this.progressedMilliseconds = 0;

            // the default delay time is 0 and this should disable the feature
            if (this.DelayTime.TotalMilliseconds <= 0)
            {
                return;
            }

            this.mouseDownPositionEventArgs = new PositionEventArgs(mouseScreenPositionLeft, mouseScreenPositionTop);

            Point progressWindowLocation = this.GetProgressWindowLocation(mouseScreenPositionLeft, mouseScreenPositionTop);
            this.timerOutput.Enabled = true;
            this.isProcessing = true;
            this.progressWindow.Show(progressWindowLocation.X, progressWindowLocation.Y);
            this.progressWindow.CaptureMouseInput();
        }

        /// <summary>
        /// Checks whether a given rectangle is completely visible in the <see cref="Screen.PrimaryScreen"/> Bounds.
        /// Normally used to check whether the IDelayProgressWindow is visible and isn't out of the screen border 
        /// when its position is set by the DelayLogic.
        /// </summary>
        /// <param name="progressWindowBounds">Area to check</param>
        /// <returns>True if the rectangle is completely within the screen's bounds</returns>
        protected virtual bool IsWithinVisibleArea(Rectangle progressWindowBounds)
        {
            return Screen.PrimaryScreen.Bounds.Contains(progressWindowBounds);
        }

        /// <summary>
        /// This method is called when the mouse button is raised and tells the logic to interrupt the mouse down cycle.
        /// </summary>
        protected virtual void OnProgressMouseUp()
        {
            if (!this.isProcessing)
            {
                return;
            }

            this.timerOutput.Enabled = false;
            this.isProcessing = false;
            this.progressWindow.ReleaseMouseInput();
            this.HideProgressWindow();
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Gets or sets the delay time. Setting it initializes the progress window again.
        /// </summary>
        protected virtual TimeSpan DelayTime
        {
            get { return this.delayTime; }
            set
            {
                this.delayTime = value;
                this.progressWindow.Initialize(this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the logic is already waiting for the mouse up. Is set to false when the delay time has elapsed or the mouse is released.
        /// </summary>
        protected virtual bool IsRunning
        {
            get { return this.isProcessing; }
        }
        #endregion
        #region IDelayInputLogic Members
        /// <summary>
        /// This method is called when the mouse button is raised and tells the logic to interrupt the mouse down cycle.
        /// </summary>
        void IDelayInputLogic.OnProgressMouseUp()
        {
            this.OnProgressMouseUp();
        }
        /// <summary>
        /// Gets or sets the delay time.
        /// </summary>
        TimeSpan IDelayInputLogic.DelayTime
        {
            get { return this.DelayTime; }
            set { this.DelayTime = value; }
        }
        /// <summary>
        /// Gets a value indicating whether the logic is already waiting for the mouse up. Is set to false when the delay time has elapsed or the mouse is released.
        /// </summary>
        bool IDelayInputLogic.IsRunning
        {
            get { return this.IsRunning; }
        }
        /// <summary>
        /// The event that is fired when the delay time has elapsed.
        /// </summary>
        event EventHandler<PositionEventArgs> IDelayInputLogic.SendMouseDown
        {
            add { this.sendMouseDownEvent += value; }
            remove { this.sendMouseDownEvent -= value; }
        }
        /// <summary>
        /// This method is called when the mouse button is pressed down and tells the logic to start the mouse down cycle.
        /// </summary>
        /// <param name="mouseScreenPositionLeft">The left mouse position in pixels.</param>
        /// <param name="mouseScreenPositionTop">The top mouse position in pixels.</param>
        void IDelayInputLogic.OnMouseDown(int mouseScreenPositionLeft, int mouseScreenPositionTop)
        {
            this.OnMouseDown(mouseScreenPositionLeft, mouseScreenPositionTop);
        }
        #endregion
    }
}
