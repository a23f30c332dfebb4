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
        EndColor
    };
}
