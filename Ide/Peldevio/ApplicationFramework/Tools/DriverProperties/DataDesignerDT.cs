namespace Peldevio.ApplicationFramework.Tools.DriverProperties;

/// <summary>
/// Names of the data designer's help folder and file, below the application install folder.
/// No code shows their values: they stand as their own names.
/// </summary>
internal static class DataDesignerDT
{
	public const string AppHelpFolderName = "AppHelpFolderName";
	public const string AppHelpFileName = "AppHelpFileName";
}
