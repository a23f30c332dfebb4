namespace Peldevio.ApplicationFramework.Common
{
	/// <summary>
	/// What a hooked mouse message did to its button: nothing set yet (None), a message without
	/// a button (NoButton, e.g. a move), a press (Down) or a release (Up).
	/// </summary>
	public enum MouseButtonStatus
	{
		None,
		NoButton,
		Down,
		Up
	}
}
