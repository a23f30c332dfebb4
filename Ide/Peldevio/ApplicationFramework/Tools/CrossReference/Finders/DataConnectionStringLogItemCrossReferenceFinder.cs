/*
 * Reuses the data connection string scan under the log item category, but records a reference only
 * when the connection type implements ILogItem, in place of the global data item and proxy test.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;


namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class DataConnectionStringLogItemCrossReferenceFinder : DataConnectionStringCrossReferenceFinder
    {
        public DataConnectionStringLogItemCrossReferenceFinder() : base(nameof(CrossReferenceTypes.LogItem))
        {
        }

        /// <inheritdoc/>
        protected override bool ShouldAddItemToCrossReference(Type connectionType)
        {
            return connectionType.GetInterface(typeof(ILogItem).FullName) != null;
        }
    }
}
