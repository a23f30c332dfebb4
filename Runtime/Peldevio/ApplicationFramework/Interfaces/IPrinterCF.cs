using System.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Prints documents on the printer device assigned to it.
    /// </summary>
    public interface IPrinterCF
    {
        /// <summary>
        /// Must be assigned before a document is printed.
        /// </summary>
        IPrinterDevice Device { get; set; }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        void PrintAllPages(IFlowDocument flowDocument);
    }
}
