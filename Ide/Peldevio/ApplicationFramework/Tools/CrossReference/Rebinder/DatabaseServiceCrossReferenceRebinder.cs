/*
 * Rebinds action references when a database name changes, by rewriting table and file names inside
 * database actions through a renamer object.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action;
using JetBrains.Annotations;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    [UsedImplicitly]
    public class DatabaseServiceCrossReferenceRebinder : ICrossReferenceRebinder
    {
        #region Private class members
        /// <summary>
        /// One renamer is created per rebinder and reused by every Rebind call.
        /// </summary>
        private readonly ActionRenamer actionRenamer;
        #endregion

        #region Public constructor and methods
        public DatabaseServiceCrossReferenceRebinder()
        {
            this.actionRenamer = new ActionRenamer();
        }
        #endregion

        #region Implemented interfaces       
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            // Requires both an action item and the DatabaseName category. A Tag or Symbol rename
            // of an action item is matched by ActionCrossReferenceRebinder instead.
            return (crossReferenceItem is Interfaces.IActionCrossReferenceItem) 
                ? categoryName == CrossReferenceTypes.DatabaseName.ToString() : false;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            // Returns the renamer's result unchanged; the old name comes before the new one here.
            return actionRenamer.UpdateTableNameAndFileNameInDatabaseActions(target, oldName, newName);
        }
        #endregion
    }
}
