using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.TextIdBrowser
{
    /// <summary>
    /// The grid cell editor of a text that can be a multi-language text ID: its drop-down lists the
    /// project's text IDs (ID and reference text) of the text ID service, filtered by what is typed;
    /// GridControl is the grid whose cells it edits.
    /// </summary>
    public class TextIdBrowserContainerEdit : RepositoryItemPopupContainerEdit
    {
        public GridControl GridControl { get; set; }

        /// <summary>
        /// The project's text IDs whose ID or reference text holds <paramref name="filter"/> (any
        /// case), in ID order; all for an empty filter, none while no text ID service is registered.
        /// </summary>
        public IEnumerable<ITextIDResourceItem> GetTextIds(string filter)
        {
            var service = ServiceContainerCF.GetServiceSafe<ITextIdService>();
            return service == null ? Enumerable.Empty<ITextIDResourceItem>() : FilterTextIds(service.TextIDResourceItems, filter);
        }

        public static IEnumerable<ITextIDResourceItem> FilterTextIds(IEnumerable<ITextIDResourceItem> items, string filter)
        {
            var found = (items ?? Enumerable.Empty<ITextIDResourceItem>()).Where(item => item != null);
            if (!string.IsNullOrEmpty(filter))
            {
                found = found.Where(item => item.TextID.ToString().StartsWith(filter, StringComparison.Ordinal)
                    || (Convert.ToString(item.ReferenceValue) ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            return found.OrderBy(item => item.TextID).ToList();
        }
    }
}
