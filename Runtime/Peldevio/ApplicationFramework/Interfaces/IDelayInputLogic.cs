namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    /// <summary>
    /// This interface implements the logic for a delay input control. 
    /// </summary>
    public interface IDelayInputLogic
    {
        /// <summary>
        /// Set the properties of the control.
        /// </summary>
        /// <param name="mouseScreenPositionLeft">Left coordinate of the screen position where the mouse was pressed.</param>
        /// <param name="mouseScreenPositionTop">Top coordinate of the screen position where the mouse was pressed.</param>
        void OnMouseDown(int mouseScreenPositionLeft, int mouseScreenPositionTop);
        
        /// <summary>
        /// This function needs to be called on MouseUp to perform necessary actions.
        /// </summary>
        void OnProgressMouseUp();

        /// <summary>
        /// Gets or sets the time to wait for a click before executing the action.
        /// </summary>
        TimeSpan DelayTime { get; set; }

        /// <summary>
        /// Gets a value indicating whether we are waiting for a MouseUp action.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the application is waiting for a mouse up; otherwise, <c>false</c>.
        /// </value>
        bool IsRunning { get; }

        /// <summary>
        /// Fires when the timer has expired and it is time to execute the action.
        /// </summary>
        event EventHandler<PositionEventArgs> SendMouseDown;
    }
}
