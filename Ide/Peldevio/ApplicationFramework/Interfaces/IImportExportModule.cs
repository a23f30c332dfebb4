using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Common settings and file inspection shared by import and export modules.
    /// </summary>
    public interface IImportExportModule
    {
        /// <summary>
        /// Gets or sets the separator.
        /// </summary>
        /// <value>The separator.</value>
        string Separator { get; set; }

        /// <summary>
        /// Gets the file extension of the import/export module.
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// Gets the file dialog filter.
        /// </summary>
        string FileDialogFilter { get;}

        /// <summary>
        /// Get the title to be used in the open file dialog
        /// </summary>
        string FileDialogTitle { get; }

        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        /// <value>The properties.</value>
        string[] Properties { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        string FileName { get; set; }

        /// <summary>
        /// Gets or sets the window handle.
        /// </summary>
        /// <value>The window handle.</value>
        IntPtr WindowHandle { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is file name supported.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is file name supported; otherwise, <c>false</c>.
        /// </value>
        bool SupportFileName { get; }

        /// <summary>
        /// Tells the UI whether the user may edit which columns or properties are included.
        /// </summary>
        bool SupportColumnEditing { get; }

        /// <summary>
        /// When false, the Separator setting is not offered to the user.
        /// </summary>
        bool SupportSeparator { get; }

        /// <summary>
        /// Shows the settings.
        /// </summary>
        void ShowSettings();

        /// <summary>
        /// Gets the file separator.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        string GetFileSeparator( string filename );

        /// <summary>
        /// Gets the file preview.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        string[] GetFilePreview( string filename );

        /// <summary>
        /// Gets the file preview.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="firstRow">first row of the file to return</param>
        /// <returns></returns>
        string[] GetFilePreview( string filename, int firstRow );

        /// <summary>
        /// Gets the file header.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        string GetFileHeader( string filename );

        /// <summary>
        /// Tries to get an application property from the given properties.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        string TryGetApplicationProperty( string[] properties, string property );

        /// <summary>
        /// When false, the template path, extension and folder settings are not used.
        /// </summary>
        bool SupportTemplates { get; }

        /// <summary>
        /// The full path of the template file in use, as opposed to DefaultTemplateFolder, which is
        /// where templates are saved.
        /// </summary>
        string TemplateFilePath { get; set; }

        /// <summary>
        /// The extension used when looking for or saving template files.
        /// </summary>
        string TemplateFileExtension { get; set; }

        /// <summary>
        /// Gets or sets the default folder that is used to save template files.
        /// </summary>
        /// <value>The default template folder.</value>
        string DefaultTemplateFolder { get; set; }

        /// <summary>
        /// Maps a property name to an integer position, such as a column in the file.
        /// </summary>
        Dictionary<string, int> PropertyMapping { get; set; }

        /// <summary>
        /// Properties that an imported file must provide for the import to go ahead.
        /// </summary>
        IList<string> RequiredImportProperties { get; set; }

        /// <summary>
        /// Gets or sets if this module is always going to be the default import/export module
        /// </summary>
        /// <value>If <c>true</c> then is the default module otherwise <c>false</c>.</value>
        bool IsDefaultModule { get; set; }

        int ControllerIndex { get; set; }
    }
}
