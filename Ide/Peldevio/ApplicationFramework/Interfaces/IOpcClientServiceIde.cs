using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The designer's tag and controller service: creates, imports, exports and cleans up the
    /// project's tags.
    /// </summary>
    public interface IOpcClientServiceIde : IOpcClientServiceCF
    {
        /// <summary>
        /// True when the tags were imported from the command line, so the user need not import them.
        /// </summary>
        bool TagsHaveBeenImportedFromCommandLine { get; }

        void CreateArrayTags(IGlobalDataItem globalDataItem);

        IDataItemBase CreateDataItem<T>(IControllerBase controller) where T : IDataItemBase, new();

        IDataItemBase CreateDataItem(IControllerBase controller);

        IDataItemBase GetNextDataItem(string fullName);

        int GetIndexOfController(string controllerName);

        void ImportTags(IControllerBase controllerBase);

        void ImportTags(IDataSourceContainer controllerBase, IPrimitiveReference[] tags, bool deleteInControllerNotInImportSource);

        void ExportTags(IControllerBase controllerBase, bool minimalUI);

        event EventHandler BeginDataUpdate;

        event EventHandler EndDataUpdate;

        IDataSourceContainer ShowControllerSelectionWindowAndSetController(IDataSourceContainer controller);

        bool TryAddDataItem(string dataConnection, IControllerBase controller, out IDataItemBase dataItem);

        void RefreshTargetInfoString();

        bool RemoveUnusedTags(bool showConfirmationDialog, bool isBuildingProject);

        /// <summary>
        /// Removes the tags the terminal does not support and returns their names.
        /// </summary>
        IEnumerable<string> RemoveUnsupportedTags(ITerminal terminal);

        string CreateUniqueTagName();

        void SetAllContollersDirty();

        IGlobalDataItem FindGlobalDataItem(IDataItem dataItem);

        IEnumerable<IGlobalDataItem> GetExposedGlobalDataItems();

        void SetGlobalDataItemExposure(IEnumerable<IGlobalDataItem> globalDataItems, bool shouldExpose);
    }
}
