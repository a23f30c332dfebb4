/*
 * A selection service that manages other selection services: it sets the active one write-only,
 * deactivates or creates them, forces the selected components, checks whether all selected objects
 * are of one type, and fires selection-changed when needed.
 */
using System.Collections;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IGlobalSelectionService : ISelectionService
    {
        #region Methods

        ISelectionService ActiveSelectionService { set; }
        void Deactivate(ISelectionService selectionService);
        ISelectionService CreateSelectionService();
        void ForceSetSelectedComponents(ICollection components);
        bool IsAllSelectedObjectsOfType<TTypeToVerifyWith>();
        void FireSelectionChangedIfNeeded();

        #endregion
    }
}
