using System.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Writes plain text to the printer device assigned to it.
    /// </summary>
    public interface IPrinterCF
    {
        /// <summary>
        /// Must be assigned before text is written.
        /// </summary>
        IPrinterDevice PrinterDevice { get; set; }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        bool WriteTextToPrinter(string message);
    }
}
