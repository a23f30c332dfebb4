namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
	/// <summary>
	/// Alpha values the colour conversion gives the older designer's colours, which carry none.
	/// </summary>
	internal enum ColorTranspareny
	{
		Opaque = 255
	}
}
