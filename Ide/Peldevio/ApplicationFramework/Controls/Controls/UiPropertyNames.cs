namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// Names the meters register their dependency properties under: each is the name of the CLR
	/// property it backs, as WPF bindings and XAML need.
	/// </summary>
	internal static class UiPropertyNames
	{
		public const string ValuePropertyName = "Value";
	}
}
