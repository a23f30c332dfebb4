/*
 * Holds the IXSATO command-line switch texts as internal constants, each written with a leading
 * slash. They fall into three groups: project start switches, import parameters, and switches for
 * project creation, targets and folders.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO
{
	internal class IXSATOCommandLineSwitches
	{
		#region Constants
		/// <summary>
		/// These are compile-time constants, so their values are copied into code that uses them,
		/// and that code must be rebuilt for a change here to take effect.
		/// </summary>
		internal const string OPEN_PROJECT = "/OpenProject";
		internal const string CREATE_NEW_PROJECT = "/NewProject";
		internal const string LOAD_FROM_TARGET = "/LoadFromTarget";

		internal const string IMPORT = "/Import";
		internal const string DESTINATION = "/Destination";
		internal const string PANEL_TYPE = "/PanelType";
		internal const string ADDRESS = "/Address";

		// The switches IXSATOCommandLineParser reads; no other code names their text, so each is its own name.
		internal const string CreateStandardProject = "/CreateStandardProject";
		internal const string CreateSmartControllerProject = "/CreateSmartControllerProject";
		internal const string CreateMultiportProject = "/CreateMultiportProject";
		internal const string CreateSiemensTia = "/CreateSiemensTia";
		internal const string CreateCompactProject = "/CreateCompactProject";
		internal const string ProjectTarget = "/ProjectTarget";
		internal const string TerminalTarget = "/TerminalTarget";
		internal const string ProjectFolder = "/ProjectFolder";
		internal const string ProjectDocumentation = "/ProjectDocumentation";
		internal const string MultiportFolder = "/MultiportFolder";
		#endregion
	}
}
