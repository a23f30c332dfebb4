using System;
using System.IO.Ports;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The configured printer: how it is connected (a serial port or a network path) and how
    /// pages are laid out.
    /// </summary>
    public interface IPrinterDevice : IOutputDevice
    {
        ConnectionType PrinterConnection { get; set; }

        PrinterType Printer { get; set; }

        string PrinterPath { get; set; }

        string UserName { get; set; }

        string Password { get; set; }

        HandshakeType Handshake { get; set; }

        NewLineCharType NewLineChar { get; set; }

        int PageLength { get; set; }

        int PageWidth { get; set; }

        bool SupportsPCL5c { get; set; }

        int CodePage { get; set; }

        PaperSizeType PaperSize { get; set; }

        OrientationType Orientation { get; set; }

        ColorType ColorType { get; set; }

        string COMPort { get; set; }

        int BaudRate { get; set; }

        int DataBit { get; set; }

        Parity ParityType { get; set; }

        StopBits StopBit { get; set; }

        [Obsolete]
        void LegacyShowPrinterConfiguration();
    }
}
