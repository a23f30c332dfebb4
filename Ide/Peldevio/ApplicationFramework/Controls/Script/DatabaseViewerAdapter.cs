/*
 * Lets scripts configure and query a database viewer control. The adapter keeps its own typed
 * reference, set during binding, and every member forwards to it.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.DatabaseViewer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class DatabaseViewerAdapter : ElementAdapter
    {
        private DatabaseViewerFX databaseViewer;

        public override object AdaptedObject
        {
            get
            {
                return databaseViewer;
            }

            // Unlike the button and numeric adapters, this setter does no one-time check, so a
            // later assignment rebinds the adapter. The direct cast throws InvalidCastException
            // for any other type. The typed field is set before the base setter runs.
            set
            {
                this.databaseViewer = (DatabaseViewerFX)value;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string DataTableName
        {
            get
            {
                return this.databaseViewer.DataTableName;
            }

            set
            {
                this.databaseViewer.DataTableName = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string DatabaseName
        {
            get
            {
                return this.databaseViewer.DatabaseName;
            }

            set
            {
                this.databaseViewer.DatabaseName = value;
            }
        }

        /// <summary>
        /// The script-facing name IsControlVisible maps to the viewer's IsControlsVisible.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual bool IsControlVisible
        {
            get
            {
                return this.databaseViewer.IsControlsVisible;
            }

            set
            {
                this.databaseViewer.IsControlsVisible = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void ShowData()
        {
            this.databaseViewer.ShowData();
        }

        /// <summary>
        /// Forwards both arguments as given. The query runs against the supplied path, not against
        /// DatabaseName.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void SendSelectQuery(string sqlQuery, string databasePath)
        {
            this.databaseViewer.SendSelectQuery(sqlQuery, databasePath);
        }
    }
}
