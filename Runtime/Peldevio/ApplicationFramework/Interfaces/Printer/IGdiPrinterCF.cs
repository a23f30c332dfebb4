namespace Peldevio.ApplicationFramework.Interfaces.Printer
{
    /// <summary>
    /// A printer driven through the graphics device interface, which prints documents page by page.
    /// </summary>
    public interface IGdiPrinterCF : IPrinterCF
    {
    }
}
