namespace Peldevio.ApplicationFramework.Interfaces
{
	/// <summary>
	/// Define Gradient ColorTyp
	/// </summary>
	public enum GradientColorType
	{
        /// <summary>
        /// Gradient color type start color
        /// </summary>
        StartColor,
        /// <summary>
        /// Gradient color type end color
        /// </summary>
        EndColor,
        /// <summary>
        /// The names the brush adapters use for the same colours
        /// </summary>
        Start = StartColor,
        End = EndColor
    };
}
