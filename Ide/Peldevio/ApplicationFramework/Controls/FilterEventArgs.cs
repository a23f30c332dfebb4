using System;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// The text a <see cref="FilterControl"/> filters by when it raises its events.
    /// </summary>
    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(string filterText)
        {
            FilterText = filterText;
        }

        /// <summary>The text typed into the filter box; empty once it is cleared.</summary>
        public string FilterText { get; }
    }
}
