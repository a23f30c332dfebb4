namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using global::Core.Utilities.Utilities;
    using Peldevio.ApplicationFramework.Controls.DataGrids;

    /// <summary>
    /// Helper class to apply styles in <see cref="DataGrid"/> column via <see cref="DatabaseViewerColumn"/>
    /// </summary>
    internal sealed class DataGridStylingHelper : IDisposable
    {
        /// <summary>
        /// Width used for a column that has no stored setting
        /// </summary>
        private const int DefaultColumnWidth = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridStylingHelper"/> class
        /// </summary>
        public DataGridStylingHelper()
        {
            this.columnsDictionary =
                new LazyCF<Dictionary<DatabaseViewerColumn, CustomDataGridTextBoxColumn>>(
                    () => new Dictionary<DatabaseViewerColumn, CustomDataGridTextBoxColumn>(new DatabaseViewerColumnEqualityComparer()));
        }

        /// <summary>
        /// Gets the configured colored column.
        /// </summary>
        /// <param name="column">the <see cref="DatabaseViewerColumn"/></param>
        /// <returns>Configured Column</returns>
        public CustomDataGridTextBoxColumn GetColumn(DatabaseViewerColumn column)
        {
            if (this.columnsDictionary.Value.ContainsKey(column))
            {
                return this.columnsDictionary.Value[column];
            }

            var searchColumn = this.ColumnSetting.Find(column);
            if (searchColumn == null)
            {
                column.ColumnWidth = DefaultColumnWidth;
                searchColumn = column;
            }

            var outputColumn = new CustomDataGridTextBoxColumn
            {
                HeaderText = column.ColumnName,
                MappingName = column.ColumnName,
                Width = searchColumn.ColumnWidth
            };

            this.columnsDictionary.Value.Add(searchColumn, outputColumn);
            return outputColumn;
        }

        /// <summary>
        /// Update the new column event if there is any changes.
        /// </summary>
        public void UpdateChanges()
        {
            foreach (var item in this.columnsDictionary.Value)
            {
                var column = item.Key;
                column.ColumnWidth = item.Value.Width;

                this.ColumnSetting.Update(column);
            }

            if (this.columnsDictionary.Value != null && this.columnsDictionary.Value.Count > 0)
            {
                this.ColumnSetting.Save();
            }
        }

        /// <summary>
        /// Saves the widths of the columns shown so far and forgets them (another table is shown next).
        /// </summary>
        public void Reset()
        {
            this.UpdateChanges();
            this.columnsDictionary.Value.Clear();
        }

        /// <summary>
        /// Gets the column setting repository.
        /// </summary>
        private DatabaseViewerColumnRepository ColumnSetting
        {
            get
            {
                if (this.columnSetting != null)
                {
                    return this.columnSetting;
                }

                var fileName = string.Format(Text.DatabaseViewerColumnSettingFilePath, PeldevioApplication.StartupPath);

                if (!ServiceContainerCF.Instance.IsServicePresent<DatabaseViewerColumnRepository>())
                {
                    ServiceContainerCF.Instance.AddService(typeof(DatabaseViewerColumnRepository), new DatabaseViewerColumnRepository(fileName));
                }

                this.columnSetting = ServiceContainerCF.GetService<DatabaseViewerColumnRepository>();
                return this.columnSetting;
            }
        }

        /// <summary>
        /// Saves the style of columns.
        /// </summary>
        public void Dispose()
        {
            this.UpdateChanges();
            if (this.columnSetting == null)
            {
                return;
            }

            this.columnSetting.Dispose();
        }

        /// <summary>
        /// Represents an instance of column setting
        /// </summary>
        private DatabaseViewerColumnRepository columnSetting;

        /// <summary>
        /// Dictionary to gurantte the that only same column instances style can be applied
        /// </summary>
        private readonly LazyCF<Dictionary<DatabaseViewerColumn, CustomDataGridTextBoxColumn>> columnsDictionary;
    }
}
