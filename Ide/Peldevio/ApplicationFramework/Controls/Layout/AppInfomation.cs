namespace Peldevio.ApplicationFramework.Controls.Layout
{
	/// <summary>
	/// The application's global settings, by their place (<see cref="eInfoOfGlobal"/>). A setting
	/// nothing has stored is null.
	/// </summary>
	public static class AppInfomation
	{
		public static readonly object[] GlobalObjects = new object[System.Enum.GetValues(typeof(eInfoOfGlobal)).Length];
	}
}
