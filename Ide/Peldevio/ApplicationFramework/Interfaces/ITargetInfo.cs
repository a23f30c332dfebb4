namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The paths and terminal for one target. All of them can be changed.
    /// </summary>
    public interface ITargetInfo
    {
        /// <summary>
        /// Gets or sets the path to the project.
        /// </summary>
        /// <value>The project path.</value>
        string ProjectPath { get; set; }

        /// <summary>
        /// Gets or sets the temp path used by the target.
        /// </summary>
        /// <value>The temp path.</value>
        string TempPath { get; set; }

        /// <summary>
        /// Gets or sets the build files path used by the target.
        /// </summary>
        /// <value>The output path.</value>
        string BuildFilesPath { get; set; }

        /// <summary>
        /// Gets or sets the output path used by the target.
        /// </summary>
        /// <value>The output path.</value>
        string OutputPath { get; set; }

        /// <summary>
        /// Gets or sets the path to the symbols folder that system or device relies on
        /// </summary>
        string SymbolsPath { get; set; }

        /// <summary>
        /// Gets or sets the project files path.
        /// </summary>
        /// <value>The project files path.</value>
        string ProjectFilesPath { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ITerminal"/>.
        /// </summary>
        ITerminal Terminal { get; set; }
    }
}
