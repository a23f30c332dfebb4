namespace Peldevio.ApplicationFramework.Interfaces.Printer
{
    /// <summary>
    /// A printer reached over a serial port, which prints documents as plain text.
    /// </summary>
    public interface ISerialPrinterCF : IPrinterCF
    {
    }
}
