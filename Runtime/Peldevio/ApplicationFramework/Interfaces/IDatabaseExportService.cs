using System;
using System.Linq;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides an interface that allows table data or queried data to be exported to a CSV file.
    /// <seealso cref="DatabaseExportService"/>  
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
    public interface IDatabaseExportService
    {
        /// <summary>
        /// Exports table data or the result of a query to a CSV file.
        /// </summary>
        /// <param name="databaseName">The name or the file name of the database.</param>
        /// <param name="tableName">The name of the table the information will be retrieved from, either with or without a query.</param>
        /// <param name="exportType">The <see cref="ExportType">type</see> of export.</param>
        /// <param name="exportDirectory">The <see cref="ExportDirectory">type</see> of directory to export to.</param>
        /// <param name="groupName">The group name of the action.</param>
        /// <param name="fileName">The name of the destination file. If this property is empty, <b>Table.CSV</b> will be used. If a complete path is used and <b>exportDirectory</b> is set to <b>FilePath</b>, the result will be stored as is.</param>
        /// <param name="targetPath">The destination path of the CSV file.</param>
        /// <param name="overWrite">If set, the results will be appended to any existing file, otherwise a new file version is created.</param>
        /// <example> Example C# code using the <see cref="IDatabaseExportService"/>.Export interface.
        /// <code>
        ///     IDatabaseExportService databaseExportService = Kernel.GetService(typeof(IDatabaseExportService)) as IDatabaseExportService;
        ///     if (databaseExportService != null)
        ///         databaseExportService.Export();
        /// </code>
        /// </example>
        [Action(true, Name = "DatabaseExport", ActionName = "Database Export", Image = "Resources.Database.png", GroupName = "DatabaseActionGroup", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DatabaseExportActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", ReferenceType = ReferenceType.Service)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        void Export(
            string databaseName,
            string tableName,
            ExportType exportType,
            ExportDirectory exportDirectory,
            string groupName,
            string fileName,
            string targetPath,
            bool overWrite
            );
    }
}
