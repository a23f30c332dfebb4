using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// A document to be printed: its blocks flow over as many pages as they need.
    /// </summary>
    public class FlowDocument : BlockCollection, IFlowDocument
    {
        /// <summary>
        /// The margins of every page.
        /// </summary>
        public Thickness PageMargins { get; set; }

        /// <summary>
        /// The orientation the document is printed in, whatever the printer's own is.
        /// </summary>
        public OrientationType PageOrientation { get; set; }
    }
}
