namespace Peldevio.ApplicationFramework.Controls
{
	/// <summary>
	/// Named places in the object library's order (<see cref="Core.Controls.Api.ControlMetadataAttribute.Priority"/>)
	/// for controls that take one by name rather than by number.
	/// </summary>
	internal static class ControlPriority
	{
		/// <summary>
		/// The animated label's place among the key panel's objects, after the numbered ones.
		/// </summary>
		public const int ObjectLibraryPanel_KeyPanel = 44;
	}
}
