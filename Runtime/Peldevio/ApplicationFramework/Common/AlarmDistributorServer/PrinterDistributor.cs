/*
 * Prints alarm events on the printer output device, either at once as a one-paragraph document or
 * by collecting them in a buffer that all instances share. SendMessage checks the printer service,
 * the receiver type and the enable flags, and then sendUsingPrinter picks the path. Serial
 * printers and unbuffered settings print each alarm at once through sendAsProjectSetting, and
 * otherwise reserveSend appends the alarm to the static BufferPrinter. The buffer is printed when
 * it reaches BufferMaxAlarms or when a periodic timer fires after BufferWaitingTime minutes.
 * resetTime stops that timer and zeroes the count, so the next buffered alarm starts a new timer.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Peldevio.ApplicationFramework.Resources.Texts;
using IPrinterService = Peldevio.ApplicationFramework.Interfaces.IPrinterServiceCF;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    public class PrinterDistributor : Distributor, IPrinterDistributor, IDistributor
    {
        #region Private Static Variables
        /// <summary>
        /// Shared by every PrinterDistributor, so all buffered distributors append to the same
        /// document and count; setBuffer creates it once and reuses it after flushes.
        /// </summary>
        private static BufferPrinter bufferPrinter = null;
        /// <summary>
        /// Periodic flush timer, created by setTimerToStopWaiting and disposed by resetTime.
        /// </summary>
        private static System.Threading.Timer bufferTimer = null;
        /// <summary>
        /// The waiting time, in minutes, that the running timer was started with; reserveSend
        /// compares it with BufferWaitingTime to restart the timer when the setting changes.
        /// </summary>
        private static int lastBufferWaitingTime = 0;
        private static bool enabled = true;
        /// <summary>
        /// True while a flush timer is running; setTimerToStopWaiting sets it and resetTime clears
        /// it.
        /// </summary>
        private static bool bufferPrinterInstantiated = false;
        #endregion

        #region Private Variables
        private int fontSize = 10;
        /// <summary>
        /// Default body text, which is passed through FormatMessage with the alarm event object
        /// before printing.
        /// </summary>
        private string body = "%DevInfo.PeldevioTagByCode=1.Name";
        private int bufferMaxAlarms = 100;
        /// <summary>
        /// Minutes between timed buffer flushes.
        /// </summary>
        private int bufferWaitingTime = 5;
        private bool isBufferRequired = false;
        /// <summary>
        /// When true, SendMessage logs that printing is disabled and reports failure, whatever
        /// Enabled says.
        /// </summary>
        private bool overrideAndStopCommunication = false;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Chains to the parameterless constructor before it stores the flag.
        /// </summary>
        public PrinterDistributor(bool overrideAndStopCommunication) : this()
        {
            this.overrideAndStopCommunication = overrideAndStopCommunication;
        }

        public PrinterDistributor()
        {
        }
        #endregion
        #region IDistributor Members
        public override string Name => Peldevio.ApplicationFramework.Resources.Texts.TextsCF.Printer;

        /// <summary>
        /// Static, so setting it through any instance, including through IDistributor.Enabled,
        /// turns printing on or off for every PrinterDistributor.
        /// </summary>
        public static bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                enabled = value;
            }
        }

        /// <summary>
        /// Looked up through the device manager each time it is read; its connection type and
        /// orientation decide how a send is printed.
        /// </summary>
        private IPrinterDevice Device => ServiceContainerCF.GetService<IDeviceManagerServiceCF>().GetOutputDevice<IPrinterDevice>();

        public void SetOverrideAndStopCommunication(bool overrideAndStopCommunication)
        {
            this.overrideAndStopCommunication = overrideAndStopCommunication;
        }
        #endregion

        #region IPrinterDistributor Members
        /// <summary>
        /// This setter and the ones below raise PropertyChanged only when the value actually
        /// changes, so assigning the current value sends no notification.
        /// </summary>
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }

            set
            {
                if (this.fontSize != value)
                {
                    this.fontSize = value;
                    this.FirePropertyChanged("FontSize");
                }
            }
        }

        /// <summary>
        /// This message must not be null.
        /// </summary>
        public string Body
        {
            get
            {
                return this.body;
            }

            set
            {
                if (this.body != value)
                {
                    this.body = value;
                    this.FirePropertyChanged("Body");
                }
            }
        }

        public bool IsBufferRequired
        {
            get
            {
                return this.isBufferRequired;
            }

            set
            {
                if (this.isBufferRequired != value)
                {
                    this.isBufferRequired = value;
                    this.FirePropertyChanged("IsBufferRequired");
                }
            }
        }

        public int BufferWaitingTime
        {
            get
            {
                return this.bufferWaitingTime;
            }

            set
            {
                if (this.bufferWaitingTime != value)
                {
                    this.bufferWaitingTime = value;
                    this.FirePropertyChanged("BufferWaitingTime");
                }
            }
        }

        public int BufferMaxAlarms
        {
            get
            {
                return this.bufferMaxAlarms;
            }

            set
            {
                if (this.bufferMaxAlarms != value)
                {
                    this.bufferMaxAlarms = value;
                    this.FirePropertyChanged("BufferMaxAlarms");
                }
            }
        }
        #endregion

        #region Protected override Method(s)
        /// <summary>
        /// Returns the new result untouched when no printer service is registered or the receiver
        /// is not a PrinterReceiver; otherwise Message is cleared and SendOK shows whether the
        /// alarm was printed or buffered.
        /// </summary>
        protected override SendResult SendMessage(IReceiver receiver, ITransferAlarmEvent alarmEvent)
        {
            IPrinterService c = null;
            PrinterReceiver pr = null;
            SendResult result = new SendResult();

            c = ServiceContainerCF.GetServiceSafe<IPrinterService>();
            pr = receiver as PrinterReceiver;
            if (c == null || pr == null) { return result; }

            result.Message = string.Empty;
            if (!Enabled || this.overrideAndStopCommunication)
            {
                AlarmDistributorServerLogger?.Log(TextsCF.PrinterDistributionDisabled.GetTranslation());
                result.SendOK = false;
                return result;
            }

            this.sendUsingPrinter(alarmEvent, result, c);
            return result;
        }

        /// <summary>
        /// Depending on the printer connection calls sendAsProjectSetting() or processSend().
        /// <para>- sendAsProjectSetting() :</para>
        /// <para>  Sends the alarm message as defined in project settings.</para>
        /// <para>- processSend()          :</para>
        /// <para>  Sends the alarm message directly, or adds it to the buffer when a buffer is required.</para>
        /// </summary>
        /// <param name="alarmEvent"></param>
        /// <param name="sendResult"></param>
        /// <param name="printerService"></param>
        private void sendUsingPrinter(ITransferAlarmEvent alarmEvent, SendResult sendResult, IPrinterService printerService)
        {
            // Serial printers always print at once and skip the buffer, even when IsBufferRequired
            // is true.
            if (this.Device.PrinterConnection == ConnectionType.Serial) { sendResult.SendOK = this.sendAsProjectSetting(alarmEvent, printerService); return; }

            this.processSend(alarmEvent, sendResult, printerService);
        }

        private void processSend(ITransferAlarmEvent alarmEvent, SendResult sendResult, IPrinterService printerService)
        {
            if (!this.IsBufferRequired) { sendResult.SendOK = this.sendAsProjectSetting(alarmEvent, printerService); return; }

            this.reserveSend(alarmEvent, sendResult, printerService);
        }

        /// <summary>
        /// Appends the alarm to the shared buffer and reports success straight away; the printing
        /// itself happens later, when the buffer is flushed.
        /// </summary>
        private void reserveSend(ITransferAlarmEvent alarmEvent, SendResult sendResult, IPrinterService printerService)
        {
            // Starts a timer on the first buffered alarm after creation or after a flush; if the
            // waiting time has changed since the timer started, the old timer is stopped (which
            // also restarts the count) and a new one starts with the new period.
            if (!bufferPrinterInstantiated)
            {
                this.setBuffer(printerService);
            }
            else if (lastBufferWaitingTime != this.BufferWaitingTime)
            {
                this.resetTime();
                this.setBuffer(printerService);
            }

            // Buffer connected, just add message to the buffer.
            if (bufferPrinter.TotalSize++ > 0) { bufferPrinter.Document.Blocks.Add(new Paragraph("<'cr>")); }
            bufferPrinter.Document.Blocks.Add(this.getParagraphForPrint(alarmEvent));

            sendResult.SendOK = true;

            // With BufferMaxAlarms at 100, the 100th alarm stops the timer, zeroes the count and
            // prints everything; the next alarm then finds no timer running and starts a new one
            // through setBuffer.
            if (bufferPrinter.TotalSize >= this.BufferMaxAlarms)
            {
                this.resetTime();
                AlarmDistributorServerLogger.Log(TextsCF.PrintingMessage.GetTranslation());
                bufferPrinter.PrintAllText(null);
            }
        }

        private Paragraph getParagraphForPrint(ITransferAlarmEvent alarmEvent)
        {
            // Body is expanded against the alarm event object and printed at FontSize, with long
            // lines wrapped.
            Paragraph message = new Paragraph(this.FormatMessage(this.Body, alarmEvent.GetAlarmEventObject()),
                new FontStyle()
                {
                    Size = this.FontSize
                });

            message.TextWrapping = TextWrapping.Wrap;

            return message;
        }

        private void setBuffer(IPrinterService printerService)
        {
            // The BufferPrinter is created only once, with the orientation the device had at that
            // moment; later calls only refresh its logger and printer service and start a timer.
            if (bufferPrinter == null)
            {
                bufferPrinter = new BufferPrinter(
                    this.Device.Orientation);
            }

            bufferPrinter.Logger = this.AlarmDistributorServerLogger;
            this.setTimerToStopWaiting(bufferPrinter);
            bufferPrinter.PrinterServiceCF = printerService;
            lastBufferWaitingTime = this.BufferWaitingTime;
        }

        /// <summary>
        /// Prints alarm message.
        /// Note that this method must not throw any exception.
        /// </summary>
        /// <param name="alarmEvent">Alarm event object.</param>
        /// <returns>True if no error, false otherwise.</returns>
        private bool sendAsProjectSetting(ITransferAlarmEvent alarmEvent, IPrinterService printerService)
        {
            FlowDocument doc = null;

            // A direct print first stops any running buffer timer and zeroes the buffered count.
            if (bufferPrinterInstantiated)
            {
                resetTime();
            }
            this.AlarmDistributorServerLogger.Log(TextsCF.PrintingMessage.GetTranslation());

            doc = new FlowDocument();
            doc.PageMargins = new Thickness(49, 54, 49, 54);
            doc.PageOrientation = this.Device.Orientation;
            doc.Blocks.Add(this.getParagraphForPrint(alarmEvent));

            try
            {
                // Blocks until the asynchronous send finishes; any exception, including the
                // wrapped one thrown by Wait, is caught and turned into a false result.
                printerService.SendToPrinterAsync(doc).Wait();
                return true;
            }
            catch (Exception)
            {
                // Valid functionality
            }

            // Return false if failed.
            return false;
        }

        /// <summary>
        /// Buffer has its own time out mechanism. Sets a Timer to send the alarms waiting in buffer when
        /// buffer waiting time is elapsed. Note that received alarm is also sent with this alarm when the
        /// buffer flush is occured.
        /// </summary>
        /// <param name="obj"></param>
        private void setTimerToStopWaiting(BufferPrinter obj)
        {
            // Converts minutes to milliseconds: a BufferWaitingTime of 5 gives 5 * 60 * 1000 =
            // 300000 ms, used as both the first delay and the period, so the buffer is printed
            // every five minutes while the timer runs.
            long waitingTime = this.BufferWaitingTime * 60 * 1000; // in milli second
            using (System.Threading.AutoResetEvent autoEvent = new System.Threading.AutoResetEvent(false))
            {
                // The timer calls PrintAllText on the buffer printer with the event as its state;
                // the static field holds the timer so that resetTime can dispose it.
                bufferTimer = new System.Threading.Timer(new System.Threading.TimerCallback(obj.PrintAllText),
                    autoEvent, waitingTime, waitingTime);
            }

            bufferPrinterInstantiated = true;
        }

        /// <summary>
        /// Disposes Timer.
        /// </summary>
        private void resetTime()
        {
            // If no timer has ever been created there is nothing to reset, so the flag and the
            // count are left as they are.
            if (bufferTimer == null) { return; }
            bufferTimer.Dispose();
            bufferPrinterInstantiated = false;
            bufferPrinter.TotalSize = 0;
        }
        #endregion

        #region Explicit IPrinterDistributor Implementation (Property Bag)
        /// <summary>
        /// The explicit interface members forward to the public properties, so changes made through
        /// IPrinterDistributor also raise PropertyChanged.
        /// </summary>
        int IPrinterDistributor.FontSize
        {
            get
            {
                return this.FontSize;
            }
            set
            {
                this.FontSize = value;
            }
        }

        string IPrinterDistributor.Body
        {
            get
            {
                return this.Body;
            }
            set
            {
                this.Body = value;
            }
        }

        bool IPrinterDistributor.IsBufferRequired
        {
            get
            {
                return this.IsBufferRequired;
            }
            set
            {
                this.IsBufferRequired = value;
            }
        }

        int IPrinterDistributor.BufferWaitingTime
        {
            get
            {
                return this.BufferWaitingTime;
            }
            set
            {
                this.BufferWaitingTime = value;
            }
        }

        int IPrinterDistributor.BufferMaxAlarms
        {
            get
            {
                return this.BufferMaxAlarms;
            }
            set
            {
                this.BufferMaxAlarms = value;
            }
        }
        #endregion

        #region Explicit IPrinterDistributor Implementation (Method Bag)
        bool IDistributor.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        /// <summary>
        /// Forwards to the protected override, so IDistributor callers get the same checks and the
        /// same printing path.
        /// </summary>
        SendResult IDistributor.SendMessage(IReceiver receiver, ITransferAlarmEvent alarmEvent)
        {
            return this.SendMessage(receiver, alarmEvent);
        }
        #endregion
    }
}
