/*
 * Provides the printer service. It registers a printer device and registers itself as
 * IPrinterServiceCF, then prints flow documents on a task scheduler it owns. The printer wrapper
 * is created lazily from the output device reported by the device manager; if no device is
 * configured, the user sees a translated warning instead. Print failures are logged as warnings,
 * and the caller receives them through the returned task.
 */
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Printer;
using System.Threading;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Printer
{
   public class PrinterToolCF : ToolBase, IPrinterServiceCF
   {
      private static readonly ILog log = LogManager.GetLogger(typeof(PrinterToolCF));
      /// <summary>
      /// All print jobs from this tool share this scheduler, which is created with the lowest
      /// thread priority.
      /// </summary>
      private readonly ITaskScheduler taskScheduler = new ThreadPoolTaskScheduler(1, ThreadPriority.Lowest);

      private IPrinterCF printer;

      protected override void Init()
      {
         base.Init();

         Name = "PrinterTool";
      }

      protected override void RegisterServices()
      {
         base.RegisterServices();

         RegisterService<IPrinterDevice>(new PrinterDevice());
         // The tool registers itself, so service lookups for IPrinterServiceCF reach
         // SendToPrinterAsync.
         RegisterService<IPrinterServiceCF>(this);
      }

      protected virtual ITask SendToPrinterAsync(IFlowDocument document)
      {
         // The wrapper is created on first use; if no device is configured the field stays null
         // and the next call tries again.
         if (printer == null)
         {
            InitializePrinter();
         }

         var task = new Task(() => printer.PrintAllPages(document));

         task.Start(taskScheduler);

         // The continuation logs a faulted print and hands back the original task.
         return task.ContinueWith(t => 
         {
            if (t.Status == TaskStatus.Faulted)
            {
               log.Warn("SendToPrinterAsync failed", t.Exception);
            }

            // Returning t and unwrapping gives the caller a task that follows the print task
            // itself rather than the logging step.
            return t;
         }).Unwrap();
      }

      private IPrinterDevice Printer
      {
         get
         {
            // The device manager is looked up on each access, and null comes back when that
            // service is not registered.
            var deviceManager = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
            if (deviceManager == null)
            {
               return null;
            }

            return deviceManager.GetOutputDevice<IPrinterDevice>();
         }
      }

      private IMessageBoxServiceCF MessageBox
      {
         get
         {
            return ServiceContainerCF.GetService<IMessageBoxServiceCF>();
         }
      }

      private void InitializePrinter()
      {
         if (Printer == null)
         {
            var message = TextsCF.NoPrinterConfigured.GetTranslation();
            string title = TextsCF.Warning;
            MessageBox.Show(message, title.GetTranslation(), true);
            // The method returns without creating a wrapper, leaving the printer field null.
            return;
         }

         printer = PrinterFactory.Instance.Create(Printer);
      }

      ITask IPrinterServiceCF.SendToPrinterAsync(IFlowDocument document)
      {
         return SendToPrinterAsync(document);
      }
   }
}
