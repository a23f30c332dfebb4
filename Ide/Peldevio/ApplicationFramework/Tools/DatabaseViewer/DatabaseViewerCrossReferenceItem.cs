/*
 * A cross-reference item that adds data table and database names to the base item's fields.
 * DatabaseViewerCrossReferenceFinder fills these names, and they are exposed through
 * ICustomCrossReferenceItem.
 */
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DatabaseViewer
{
    public sealed class DatabaseViewerCrossReferenceItem : CrossReferenceItem, ICustomCrossReferenceItem
    {
        private string _dataTable;
        private string _database;

        #region ICustomCrossReferenceItem Members

        /// <summary>
        /// Plain getters and setters with no checks; null is accepted here, although the finder
        /// only sets non-empty values.
        /// </summary>
        public string DataTable
        {
            get { return _dataTable; }
            set { _dataTable = value; }
        }

        public string Database
        {
            get { return _database; }
            set { _database= value; }
        }

        #endregion
    }
}
