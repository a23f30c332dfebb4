using DevExpress.Data;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl
    {
        // The columns the other parts read that the designer file does not create: the explorer
        // name, symbol name, tag type and filter columns are filled by OnCustomDataSource; the
        // audit columns are shown by UpdateBands, the duplicate events column by
        // AddPreventDuplicateEventsColumn.
        private PeldevioGridColumn npb;
        private PeldevioGridColumn npn;
        private PeldevioGridColumn npx;
        private PeldevioGridColumn nqf;
        private PeldevioGridColumn createdByColumn;
        private PeldevioGridColumn changedByColumn;
        private PeldevioGridColumn preventDuplicateEventsColumn;

        // The index register column; its choices are the index register look-up's.
        private PeldevioGridColumn indexRegisterColumn;

        /// <summary>
        /// Creates the columns above, each bound to the tag property its name
        /// gives (the computed ones are unbound strings), and puts them and the public column in the view.
        /// </summary>
        private void InitializeColumns()
        {
            npb = new PeldevioGridColumn { Name = nameof(npb), FieldName = nameof(npb), UnboundType = UnboundColumnType.String };
            npn = new PeldevioGridColumn { Name = nameof(npn), FieldName = nameof(npn), UnboundType = UnboundColumnType.String };
            npx = new PeldevioGridColumn { Name = nameof(npx), FieldName = nameof(npx), UnboundType = UnboundColumnType.String };
            nqf = new PeldevioGridColumn { Name = nameof(nqf), FieldName = nameof(nqf), UnboundType = UnboundColumnType.String };
            createdByColumn = new PeldevioGridColumn { Name = nameof(createdByColumn), FieldName = "CreatedBy" };
            changedByColumn = new PeldevioGridColumn { Name = nameof(changedByColumn), FieldName = "ChangedBy" };
            preventDuplicateEventsColumn = new PeldevioGridColumn { Name = nameof(preventDuplicateEventsColumn), FieldName = nameof(IGlobalDataItem.PreventDuplicateEvents) };

            foreach (PeldevioGridColumn column in new[] { npb, npn, npx, nqf, createdByColumn, changedByColumn, NoPublicColumn })
            {
                bandedGridView.Columns.Add(column);
            }
        }

        /// <summary>
        /// Creates the index register column over the tag's register number, edited with the
        /// index register look-up (InitializeLookUpEdits creates it first).
        /// </summary>
        private void InitializeIndexRegisterColumn()
        {
            indexRegisterColumn = new PeldevioGridColumn { Name = nameof(indexRegisterColumn), FieldName = nameof(IDataItemBase.IndexRegisterNumber), ColumnEdit = repositoryItemLookUpEditSignalItemIndex };
            bandedGridView.Columns.Add(indexRegisterColumn);
        }
    }
}
