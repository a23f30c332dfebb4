namespace Peldevio.ApplicationFramework.Interfaces
{
	/// <summary>
	/// Which file dialog operation is requested: load, save or delete.
	/// </summary>
	public enum DialogKind
	{
		Load,
		Save,
		Delete
	}
}
