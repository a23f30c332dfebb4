namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    using Document;
    using Interfaces.Printer;

    /// <summary>
    /// Factory class for creating new instance of <see cref="IPrintImageToGdiConverter"/>.
    /// </summary>
    public class PrintImageToGdiConverterFactory
    {
        /// <summary>
        /// Factory method for creating <see cref="IPrintImageToGdiConverter"/>.
        /// </summary>
        /// <param name="gdi">GDI implementation.</param>
        /// <param name="printImage">Represents a <see cref="PrintImage"/>.</param>
        /// <returns>An <see cref="IPrintImageToGdiConverter"/> implementation.</returns>
        public IPrintImageToGdiConverter CreateConverter(IGdiWrapper gdi, PrintImage printImage)
        {
            if (printImage as GdiImage != null)
            {
                return new NullPrintImageToGdiConverter(printImage as GdiImage);
            }

            if (printImage as BitmapImage != null)
            {
                return new BitmapPrintImageToGdiConverter(gdi, printImage as BitmapImage);
            }

            throw new PrintException("PrinterException_Invalid_Printimage_" + printImage.GetType().ToString() + ".");
        }
    }
}
