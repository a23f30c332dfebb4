namespace Peldevio.ApplicationFramework.Controls
{
	/// <summary>
	/// Named speeds of the animated label (its AnimationSpeed is the number; 1 is the slowest).
	/// </summary>
	public enum AnimationSpeed
	{
		/// <summary>
		/// The speed a new animated label starts with.
		/// </summary>
		Middle = 50
	}
}
