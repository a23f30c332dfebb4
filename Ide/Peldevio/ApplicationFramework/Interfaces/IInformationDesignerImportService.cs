using System.Collections.Generic;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the information designer import servie 
    /// </summary>
    /// <remarks>
    /// The members are the ones InformationDesignerImportService implements and the import's converters and
    /// options dialog read and set (an older form held ImportProject()/ImportProject(string)/EndImportProject,
    /// which nothing implements or calls).
    /// </remarks>
    public interface IInformationDesignerImportService
    {
        /// <summary>
        /// The project file used by the last or current import.
        /// </summary>
        string ProjectFileName { get; }

        /// <summary>
        /// The terminal the project is imported for.
        /// </summary>
        ITerminal TargetType { get; }

        double ScaleFactorX { get; set; }

        double ScaleFactorY { get; set; }

        IDictionary<int, int> CustomColorMap { get; }

        bool SourcePanelIsMonochrome { get; set; }

        Size SourcePanelScreenSize { get; set; }

        int NumberOfKeyFields { get; set; }

        int KeyFieldsPadding { get; set; }

        string TemplateScreenName { get; set; }

        Size KeyPanelTemplateScreenSize { get; set; }

        Point ImportAreaOffset { get; set; }

        bool IsKeyPanelTemplateConversionInProgress { get; set; }

        IProjectItem KeyPanelImportProjectItem { get; set; }

        bool ProjectImportIsInProgress { get; set; }

        /// <summary>
        /// Imports the Graphic Project file to the Information Project
        /// </summary>
        /// <returns>true if import succeeded</returns>
        bool ImportProject(string inputFileName, ITerminal terminal, bool showMessageOnErrors);

        /// <summary>
        /// Shows the open file dialog.
        /// </summary>
        /// <returns>returns the chosen file</returns>
        string ShowOpenFileDialog();

        bool ShowImportOptionsDialog(ITerminal terminal);

        void SaveImportOptions(ITerminal terminal);

        void ShowProgressDialog();

        /// <summary>
        /// Gets a value indicating whether this instance is import supported.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is import supported; otherwise, <c>false</c>.
        /// </value>
        bool IsImportSupported { get; }

    }
}
