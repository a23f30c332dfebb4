using System;
using System.Collections;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Event information that will be provided when data is pasted.
    /// </summary>
    public class DataPastedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the pasted Data.
        /// </summary>
        public IList Data { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPastedEventArgs" /> class.
        /// </summary>
        /// <param name="data">The pasted data.</param>
        public DataPastedEventArgs(IList data)
        {
            // The list is kept by reference, not copied.
            Data = data;
        }
    }
}
