/*
 * Prints a flow document through a GDI wrapper, and is registered with the platform factory as the
 * IGdiPrinterCF implementation for the Notifier and WinCE targets. Callers set Device through the
 * IPrinterCF interface and then call PrintAllPages. That call opens a GDI document on the device
 * with the document's page orientation, lays the whole document out into pages, and brackets each
 * page's drawing with StartPage and EndPage.
 */
using System.Linq;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    /// <summary>
    /// GDI printer platform specific class.
    /// </summary>
    [PlatformFactory(typeof(GdiPrinterCF), typeof(IGdiPrinterCF))]
    [PlatformFactoryUsage(TargetPlatform.Notifier)]
    [PlatformFactoryUsage(TargetPlatform.WinCE)]
    public class GdiPrinterCF : IGdiPrinterCF
    {
        #region Member Variables

        private readonly IGdiWrapper _gdi;
        private IPrinterDevice _device;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GdiPrinterCF"/> class.
        /// </summary>
        public GdiPrinterCF()
        {
            // The parameterless constructor resolves the wrapper through the platform factory
            // service and refuses to build without one. The other constructor stores whatever
            // wrapper it is given.
            _gdi = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IGdiWrapper>();

            if (_gdi == null)
                throw new PrintException("An GdiWrapper implementation must be provided.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdiPrinterCF"/> class.
        /// </summary>
        /// <param name="wrapper">Gdi wrapper class.</param>
        public GdiPrinterCF(IGdiWrapper wrapper)
        {
            _gdi = wrapper;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        protected virtual IPrinterDevice Device
        {
            get { return _device; }
            set { _device = value; }
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="document">The document.</param>
        protected virtual void PrintAllPages(IFlowDocument document)
        {
            try
            {
                // StartDocument sits inside the try, so EndDocument in the finally runs even when
                // starting the document, the FlowDocument cast or a page draw throws. A document
                // that is not a FlowDocument fails the cast with InvalidCastException.
                _gdi.StartDocument(Device, document.PageOrientation);

                var layout = new FlowDocumentLayout(_gdi, (FlowDocument)document);

                // ToList finishes laying out every page before the first StartPage call.
                foreach (var p in layout.GetAllPages().ToList())
                {
                    _gdi.StartPage();

                    p.Draw();

                    _gdi.EndPage();
                }
            }
            finally
            {
                _gdi.EndDocument();
            }
        }
        #endregion

        #region Explicit Interface Methods

        /// <summary>
        /// Both interface members forward to the protected virtual members, so subclasses can
        /// override them.
        /// </summary>
        void IPrinterCF.PrintAllPages(IFlowDocument flowDocument)
        {
            this.PrintAllPages(flowDocument);
        }
        #endregion

        IPrinterDevice IPrinterCF.Device
        {
            get { return this.Device; }
            set { this.Device = value; }
        }
    }
}
