namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// Text keys the meters name with <c>nameof</c>: each key is its member's own name.
	/// </summary>
	internal static class Localization
	{
		public const string Property_Orientation = nameof(Property_Orientation);
		public const string IndicatorColorPropertyPageTitle = nameof(IndicatorColorPropertyPageTitle);
	}
}
