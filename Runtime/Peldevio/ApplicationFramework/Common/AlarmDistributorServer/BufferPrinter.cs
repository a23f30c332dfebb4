/*
 * Collects printable content in a FlowDocument and, when PrintAllText runs, sends the whole
 * document to the printer service and starts a fresh empty one. PrinterServiceCF and Logger must
 * be assigned before PrintAllText meets a non-empty document, because it calls both directly.
 * TotalSize is a running figure kept by callers and reset to zero after each print. PrintAllText's
 * object parameter matches the timer and thread-pool callback signature and is not read.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Thickness = Peldevio.ApplicationFramework.Interfaces.Printer.Thickness;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    /// <summary>
    /// Buffers a document and sends it to the printer
    /// </summary>
    internal class BufferPrinter
    {
        #region Private Declarations

        /// <summary>
        /// The orientation is kept so that every document created after a print gets the same
        /// orientation as the first.
        /// </summary>
        private readonly OrientationType m_PageOrientation;
        private FlowDocument m_Document;
        /// <summary>
        /// Set by callers and cleared to zero only when a print is attempted.
        /// </summary>
        private int m_TotalSize;
        private IPrinterServiceCF PrinterService;
        private IAlarmDistributorServerLogger m_Logger;

        #endregion

        #region Constructior

        /// <summary>
        /// Constructior of BufferPrinter Class
        /// </summary>
        /// <param name="orientationType">OrientationType property of Printer</param>
        public BufferPrinter(OrientationType orientationType)
        {
            m_PageOrientation = orientationType;
            CreateDocument();
        }

        #endregion

        #region Public Properties

        public FlowDocument Document
        {
            get { return m_Document; }
            set { m_Document = value; }
        }

        public int TotalSize
        {
            get { return m_TotalSize; }
            set { m_TotalSize = value; }
        }
        public IPrinterServiceCF PrinterServiceCF
        {
            get { return PrinterService; }
            set { PrinterService = value; }
        }
        public IAlarmDistributorServerLogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sends the buffered document to the printer and starts a new one
        /// </summary>
        /// <param name="stateInfo"></param>            
        public void PrintAllText(object stateInfo)
        {
            // A null document or one with zero blocks does nothing: there is no log entry, no send
            // and no reset.
            var doc = Document;
            if (doc != null && Document.Blocks.Count != 0)
            {
                Logger.Log(TextsCF.PrintingMessage.GetTranslation());
                try
                {
                    // Wait blocks the calling thread until the asynchronous send finishes, and any
                    // exception from it is caught and discarded.
                    PrinterServiceCF.SendToPrinterAsync(Document).Wait();
                }
                catch (Exception)
                {
                   
                }
                // The buffer is replaced whether or not the send succeeded, so the same content is
                // never sent twice.
                CreateDocument();
                TotalSize = 0;
            }
        }

        #endregion

        #region Private Methods

        private void CreateDocument()
        {
            Document = new FlowDocument();
            Document.PageOrientation = m_PageOrientation;
            // Fixed margins applied to each new document.
            Document.PageMargins = new Thickness(49, 54, 49, 54);
        }
        #endregion

    }

}
