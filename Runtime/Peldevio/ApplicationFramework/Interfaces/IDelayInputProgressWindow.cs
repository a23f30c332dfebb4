namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// View interface for the Delay Input.
    /// </summary>
    public interface IDelayInputProgressWindow
    {
        /// <summary>
        /// Initialzes the delay input.
        /// </summary>
        /// <param name="logic">The delay input logic.</param>
        void Initialize(IDelayInputLogic logic);

        /// <summary>
        /// This function displays the control at a specific point on the display based on the specified parameters.
        /// </summary>
        /// <param name="screenPositionLeft">Left coordinate of the screen position where the mouse was pressed.</param>
        /// <param name="screenPositionTop">Top coordinate of the screen position where the mouse was pressed.</param>
        void Show(int screenPositionLeft, int screenPositionTop);

        /// <summary>
        /// This function hides the Delay Input control.
        /// </summary>
        void Hide();

        /// <summary>
        /// Gets the Height.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Gets the Width.
        /// </summary>
        int Width { get; }

        /// <summary>
        /// This function captures all input from the console.
        /// </summary>
        void CaptureMouseInput();

        /// <summary>
        /// This function releases the console from the control.
        /// Call this from the OnMouseUp method of the control.
        /// </summary>
        void ReleaseMouseInput();

        /// <summary>
        /// Increases the progress.
        /// </summary>
        /// <param name="percentage">The percentage.</param>
        void IncreaseProgress(int percentage);
    }
}
