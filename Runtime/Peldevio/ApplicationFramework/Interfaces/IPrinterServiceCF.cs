using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Prints documents on the configured printer without blocking the caller.
    /// </summary>
    public interface IPrinterServiceCF
    {
        ITask SendToPrinterAsync(IFlowDocument document);
    }
}
