namespace Peldevio.ApplicationFramework.Controls.Layout
{
	/// <summary>
	/// The places of the application's global settings in <see cref="AppInfomation.GlobalObjects"/>.
	/// </summary>
	public enum eInfoOfGlobal
	{
		/// <summary>
		/// Whether moving and resizing an element may change its properties that have dynamics.
		/// </summary>
		RESIZE_FLAG,

		/// <summary>
		/// The same for the direct members of a group.
		/// </summary>
		FOR_GROUP_OBJECT_RESIZE_FLAG
	}
}
