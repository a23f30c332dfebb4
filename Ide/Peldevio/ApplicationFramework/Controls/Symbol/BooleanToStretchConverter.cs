namespace Peldevio.ApplicationFramework.Controls.Symbol
{
	using System.Windows.Media;

	/// <summary>
	/// The stretch of a symbol's viewbox from its LockAspectRatio flag: a locked symbol scales to
	/// the largest size that keeps its aspect ratio, an unlocked one fills its area.
	/// </summary>
	public static class BooleanToStretchConverter
	{
		public static Stretch Convert(bool lockAspectRatio)
		{
			return lockAspectRatio ? Stretch.Uniform : Stretch.Fill;
		}
	}
}
