namespace Peldevio.ApplicationFramework.Tools.Printer.Properties
{
    /// <summary>
    /// Names of the printer device's properties, as its property changes give them.
    /// </summary>
    internal static class Resources
    {
        internal const string PrinterConnection = "ConnectionType";
        internal const string Printer = "PrinterType";
        internal const string PrinterPclVersion = "SupportsPCL5c";
        internal const string PrinterColor = "ColorType";
        internal const string PrinterPaperSize = "PaperSize";
        internal const string PrinterOrientation = "Orientation";
        internal const string PrinterNetworkPath = "NetworkPath";
        internal const string PrinterUserName = "UserName";
        internal const string PrinterPassword = "Password";
        internal const string PrinterHandshake = "HandshakeType";
        internal const string PrinterNewLine = "NewLineCharType";
        internal const string PrinterPageLength = "PageLength";
        internal const string PrinterPageWidth = "PageWidth";
        internal const string COMPort = "COMPort";
        internal const string BaudRate = "BaudRate";
        internal const string DataBit = "DataBit";
        internal const string ParityType = "ParityType";
        internal const string StopBit = "StopBit";
        internal const string PrinterRetrySending = "RetrySending";
        internal const string PrinterTimeInterval = "TimeInterval";
        internal const string PrinterCodePage = "CodePage";
    }
}
