namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Filename parses action strings, while FilenameActual returns the argument without parsing
    /// them.
    /// </summary>
    public interface ICommandLineService
    {
        /// <summary>
        /// Gets or sets the command line arguments for the service.
        /// </summary>
        string[] Arguments { get; set; }

        /// <summary>
        /// Gets the filename argument from the list of command line arguments.
        /// </summary>
        string Filename { get; }

        /// <summary>
        /// Gets the filename argument from the list of command line arguments without parsing action strings.
        /// </summary>
        string FilenameActual { get; }

        /// <summary>
        /// Check if a commandline argument switch exists in the list of supplied command line arguments.
        /// </summary>
        /// <param name="commandLineArgument">The commandline swtich to check e.g. StartupWithoutScreenSaver</param>
        /// <returns>True if the command line switch exists, otherwise false</returns>
        bool CheckSwitch(string commandLineArgument);

        /// <summary>
        /// Returns the parameter given with a switch.
        /// </summary>
        string GetSwitchArgumentParameter(string commandLineArgument);
    }
}
