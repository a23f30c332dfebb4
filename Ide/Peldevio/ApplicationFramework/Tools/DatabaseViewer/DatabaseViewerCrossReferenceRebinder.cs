namespace Peldevio.ApplicationFramework.Tools.DatabaseViewer
{
    using System.Linq;

    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Storage;

    using Core.Api.CrossReference;
    using Core.Api.Utilities;

    using Peldevio.ApplicationFramework.Controls.DatabaseViewer;
    using global::Core.Utilities.Assertion;

    /// <summary>
    /// Used to correctly change the reference properties if a cross reference rebind occurs.
    /// </summary>
    internal sealed class DatabaseViewerCrossReferenceRebinder : ICrossReferenceRebinder
    {
        /// <summary>
        /// Stored as a lazy wrapper so the storage source service is only resolved on the first
        /// rebind, not when the rebinder is built.
        /// </summary>
        private readonly ILazy<IStorageSourceServiceIde> storageSourceService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseViewerCrossReferenceRebinder"/> class.
        /// </summary>
        /// <param name="storageSourceServiceLazy">A lazy service that can be used to check if references are still valid.</param>
        public DatabaseViewerCrossReferenceRebinder(ILazy<IStorageSourceServiceIde> storageSourceServiceLazy)
        {
            // Fails at construction, so a missing service never surfaces later as a null
            // dereference during a rebind.
            Assert.IsNotNull(storageSourceServiceLazy, nameof(storageSourceServiceLazy));

            this.storageSourceService = storageSourceServiceLazy;
        }

        /// <summary>
        /// Determine if this rebinder can rebind the given item.
        /// </summary>
        /// <param name="item">The cross reference item to check if rebinding is supported.</param>
        /// <param name="crossReferenceType">The type of cross references to check if rebinding is supported for.</param>
        /// <returns>true if rebinding is supported by this rebinder for this item.</returns>
        bool ICrossReferenceRebinder.CanRebind(ICrossReferenceItem item, string crossReferenceType)
        {
            // Only table-name references on database viewer items are handled; every other cross
            // reference type is left to other rebinders.
            var rebind = item is DatabaseViewerCrossReferenceItem
                && crossReferenceType == CrossReferenceTypes.TableName.ToString();

            return rebind;
        }

        /// <summary>
        /// Change the given item to match the new name. This method just reassigns the DataTableName.
        /// </summary>
        /// <param name="target">The parent of the item to rebind.</param>
        /// <param name="item">The item to update.</param>
        /// <param name="crossReferenceType">The type of cross reference to rebind.</param>
        /// <param name="newName">New name for the cross reference.</param>
        /// <returns>true if the rebind was successful.</returns>
        bool ICrossReferenceRebinder.Rebind(object target, ICrossReferenceItem item, string crossReferenceType, string newName)
        {
            // Anything other than a DatabaseViewerFX becomes null through the cast, so such
            // targets report failure instead of throwing.
            if (ApplyReferencedValidDatabase(target as DatabaseViewerFX, newName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Will apply the database to the given viewer if it is a valid database.
        /// </summary>
        /// <param name="databaseViewer">The database viewer to apply the database onto.</param>
        /// <param name="newName">New name of the table cross reference.</param>
        /// <returns>true if the database was applied to the viewer.</returns>
        private bool ApplyReferencedValidDatabase(DatabaseViewerFX databaseViewer, string newName)
        {
            if (databaseViewer == null)
            {
                return false;
            }

            // The new name must match an existing table exactly and case-sensitively; if several
            // tables share the name, the first one listed wins.
            var tableInfo = this.storageSourceService.Value.GetStorageSourceItemInfos<IStorageTableSourceIde>().FirstOrDefault(r => r.Name == newName);

            // A name that matches no known table leaves the viewer unchanged and reports failure.
            if (tableInfo == null)
            {
                return false;
            }

            // Both names are taken from the same table info, so the viewer always points at the
            // database that actually owns the table.
            databaseViewer.DataTableName = tableInfo.Name;
            databaseViewer.DatabaseName = tableInfo.DatabaseName;

            return true;
        }
    }
}
