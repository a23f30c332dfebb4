namespace Peldevio.ApplicationFramework.Tools.Toolbox;

/// <summary>
/// Names of the tools registered in the toolbox.
/// </summary>
public static partial class ToolboxConstants
{
	public const string DriverPropertyToolName = "DriverPropertyToolName";
}
