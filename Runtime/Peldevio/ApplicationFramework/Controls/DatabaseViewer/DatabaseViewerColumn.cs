namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Column Information for the 'ColumnSetting.csv'
    /// </summary>
    public class DatabaseViewerColumn : IEquatable<DatabaseViewerColumn>
    {
        /// <summary>
        /// Separator between the fields of a line
        /// </summary>
        private const string Separator = ";";

        /// <summary>
        /// Member variable screen name of the given script application
        /// </summary>
        private string screen;

        /// <summary>
        /// Member variable control name of the given script application
        /// </summary>
        private string control;

        /// <summary>
        /// Member variable database name of the given script application
        /// </summary>
        private string database;

        /// <summary>
        /// Member variable table name of the given script application
        /// </summary>
        private string table;

        /// <summary>
        /// Member variable column name of the table in the given application
        /// </summary>
        private string columnName;

        /// <summary>
        /// Member variable column width of the table in the given application
        /// </summary>
        private int columnWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseViewerColumn"/> class.
        /// </summary>
        public DatabaseViewerColumn()
        {
        }

        /// <summary>
        /// Gets or sets the screen name
        /// </summary>
        public string Screen
        {
            get
            {
                return this.screen;
            }

            set
            {
                this.screen = value;
            }
        }

        /// <summary>
        /// Gets or sets the control name coresspond to the screen in application
        /// </summary>
        public string Control
        {
            get
            {
                return this.control;
            }

            set
            {
                this.control = value;
            }
        }

        /// <summary>
        /// Gets or sets the database name that the table columns coresspond to
        /// </summary>
        public string Database
        {
            get
            {
                return this.database;
            }

            set
            {
                this.database = value;
            }
        }

        /// <summary>
        /// Gets or sets the table name coresspond to the application database
        /// </summary>
        public string Table
        {
            get
            {
                return this.table;
            }

            set
            {
                this.table = value;
            }
        }

        /// <summary>
        /// Gets or sets the column name
        /// </summary>
        public string ColumnName
        {
            get
            {
                return this.columnName;
            }

            set
            {
                this.columnName = value;
            }
        }

        /// <summary>
        /// Gets or sets the column width
        /// </summary>
        public int ColumnWidth
        {
            get
            {
                return this.columnWidth;
            }

            set
            {
                this.columnWidth = value;
            }
        }

        /// <summary>
        /// Parse the line in *ColumnSetting.csv to an instance of <see cref="DatabaseViewerColumn"/>
        /// </summary>
        /// <param name="line">line in the file</param>
        /// <returns><see cref="DatabaseViewerColumn"/>DatabaseViewerColumn</returns>
        public static DatabaseViewerColumn Parse(string line)
        {
            var column = new DatabaseViewerColumn();
            if (string.IsNullOrEmpty(line))
            {
                return column;
            }

            var separator = Text.UserGroupCsvDelimiter.ToCharArray();
            var splitLine = line.Split(separator);

            try
            {
                if (!string.IsNullOrEmpty(splitLine[0]))
                {
                    column.Screen = splitLine[0];
                }

                if (!string.IsNullOrEmpty(splitLine[1]))
                {
                    column.Control = splitLine[1];
                }

                if (!string.IsNullOrEmpty(splitLine[2]))
                {
                    column.Database = splitLine[2];
                }

                if (!string.IsNullOrEmpty(splitLine[3]))
                {
                    column.Table = splitLine[3];
                }

                if (!string.IsNullOrEmpty(splitLine[4]))
                {
                    column.ColumnName = splitLine[4];
                }

                if (splitLine.Length <= 5)
                {
                    return column;
                }

                if (!string.IsNullOrEmpty(splitLine[5]))
                {
                    column.ColumnWidth = int.Parse(splitLine[5]);
                }
            }
            catch (IndexOutOfRangeException)
            {
                // If user modify file manually, ignore this error
            }

            return column;
        }

        /// <summary>
        /// To determine whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">the object to compare with current object</param>
        /// <returns>the result</returns>
        public bool Equals(DatabaseViewerColumn other)
        {
            if (other == null)
            {
                return false;
            }

            return (this.Screen == other.Screen)
                && (this.Control == other.Control)
                && (this.Database == other.Database)
                && (this.Table == other.Table)
                && (this.ColumnName == other.ColumnName);
        }

        /// <summary>
        /// Format the string in csv
        /// </summary>
        /// <returns>the string</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder(100);
            stringBuilder.Append(this.Screen).Append(Text.UserGroupCsvDelimiter)
                .Append(this.Control).Append(Text.UserGroupCsvDelimiter)
                .Append(this.Database).Append(Text.UserGroupCsvDelimiter)
                .Append(this.Table).Append(Text.UserGroupCsvDelimiter)
                .Append(this.ColumnName).Append(Text.UserGroupCsvDelimiter)
                .Append(this.ColumnWidth.ToString(CultureInfo.CurrentUICulture));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Get the hash code for the string
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return unchecked((((((int)2166136261 * 16777619 ^ this.Screen.GetHashCode()) * 16777619
                  ^ this.Control.GetHashCode()) * 16777619
                  ^ this.Database.GetHashCode()) * 16777619
                  ^ this.Table.GetHashCode()) * 16777619
                  ^ this.ColumnName.GetHashCode());
        }

        /// <summary>
        /// To determine whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">the object to compare with current object</param>
        /// <returns>the result</returns>
        public override bool Equals(object obj)
        {
            var columnObj = obj as DatabaseViewerColumn;
            if (columnObj == null)
            {
                return false;
            }

            return this.Screen.Equals(columnObj.Screen)
                   && this.Control.Equals(columnObj.Control)
                   && this.Database.Equals(columnObj.Database)
                   && this.Table.Equals(columnObj.Table)
                   && this.ColumnName.Equals(columnObj.ColumnName);
        }
    }
}
