namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    using System.Collections.Generic;

    /// <summary>
    /// Comparer of two <see cref="DatabaseViewerColumn"/>
    /// </summary>
    public class DatabaseViewerColumnEqualityComparer : IEqualityComparer<DatabaseViewerColumn>
    {
        /// <summary>
        /// Check whether this two column class are the same bases
        /// </summary>
        /// <param name="x">first one</param>
        /// <param name="y">second one</param>
        /// <returns>if they are same or not</returns>
        public bool Equals(DatabaseViewerColumn x, DatabaseViewerColumn y)
        {
            return x.Screen.Equals(y.Screen) && x.Database.Equals(y.Database)
                && x.Table.Equals(y.Table)
                && x.Control.Equals(y.Control)
                && x.ColumnName.Equals(y.ColumnName);
        }

        /// <summary>
        /// Gets the current hash code
        /// </summary>
        /// <param name="obj">the object that needs to calculate the hashcode</param>
        /// <returns>hash code</returns>
        public int GetHashCode(DatabaseViewerColumn obj)
        {
            return unchecked((((((int)2166136261 * 16777619 ^ obj.Screen.GetHashCode()) * 16777619
                  ^ obj.Control.GetHashCode()) * 16777619
                  ^ obj.Database.GetHashCode()) * 16777619
                  ^ obj.Table.GetHashCode()) * 16777619
                  ^ obj.ColumnName.GetHashCode());
        }
    }
}
