namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
	/// <summary>
	/// The older designer's border effect names the colour conversion turns into bevels; no code
	/// shows their values, so each stands as its own name.
	/// </summary>
	internal static class EffectTypes
	{
		public const string Raised = "Raised";

		public const string Bump = "Bump";

		public const string Etched = "Etched";

		public const string Sunken = "Sunken";

		public const string Emboss = "Emboss";
	}
}
