namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Distributes alarms to the printer. With buffering on, alarms are collected until
    /// BufferMaxAlarms are waiting or BufferWaitingTime has passed.
    /// </summary>
    public interface IPrinterDistributor : IDistributor
    {
        int FontSize { get; set; }

        string Body { get; set; }

        bool IsBufferRequired { get; set; }

        int BufferWaitingTime { get; set; }

        int BufferMaxAlarms { get; set; }

        /// <summary>
        /// While set, nothing is sent to the printer.
        /// </summary>
        void SetOverrideAndStopCommunication(bool overrideAndStopCommunication);
    }
}
