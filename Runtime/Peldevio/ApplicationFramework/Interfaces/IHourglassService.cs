using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface defining the HourglassService
    /// </summary>
    public interface IHourglassService
    {
        #region Properties

        /// <summary>
        /// Gets or sets if the Hourglass is enabled for this Runtime instance.
        /// </summary>
        /// <value>True to enable the Hourglass, false to disable</value>
        bool PaintHourGlass { get; set; }

        /// <summary>
        /// Gets the Hourglass's Rectangle.
        /// </summary>
        /// <value>The Rectangle for the Hourglass</value>
        Rectangle HourglassRect { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the current Interfaces support the Hourglass
        /// </summary>
        /// <returns><c>true</c> when supported, <c>false</c> otherwise</returns>
        bool SupportingHourglass();

        /// <summary>
        /// Shows the Hourglass
        /// </summary>
        void ShowHourglass();
        #endregion

        /// <summary>
        /// Shows the hourglass without using the delay used by "ShowHourglass".
        /// Primarly used when only the OSK is visible and cannot see the other
        /// windows anyway.
        /// </summary>
        /// <param name="xCenterPosition">AppWindow X coordinate</param>
        /// <param name="yCenterPosition">AppWindow Y coordinate</param>
        void ShowHourglassNoDelay(int xCenterPosition, int yCenterPosition);

        /// <summary>
        /// Sets a new center position for the hourglass.
        /// </summary>
        /// <param name="point">The point indicating the new center position of the hourglass.</param>
        void SetCenterPos(Point point);
    }
}
