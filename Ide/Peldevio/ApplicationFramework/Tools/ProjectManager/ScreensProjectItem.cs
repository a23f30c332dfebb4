namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	/// <summary>
	/// The project's folder of screens: new screen groups are added under it.
	/// </summary>
	public class ScreensProjectItem : GroupProjectItem
	{
		public ScreensProjectItem()
		{
		}

		public ScreensProjectItem(string name) : base(name)
		{
		}
	}
}
