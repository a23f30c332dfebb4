/*
 * Wraps messages, exceptions and percentages in TransferResult objects and reports them through an
 * IProgress, holding one shared lock so Report calls from different threads run one at a time.
 */
namespace Transfer.Communication
{
    using System;

    public static class ReportExtensions
    {
        public static readonly object SyncObj = new object();

        public static void ReportProgress(this IProgress<TransferResult> progress, string message, TransferStatus messageType = TransferStatus.Success)
        {
            var result = new TransferResult();
            result.Message = message;
            result.Status = messageType;

            lock (SyncObj)
            {
                progress.Report(result);
            }
        }

        public static void ReportProgress(this IProgress<TransferResult> progress, Exception e)
        {
            var msg = e.Message;
            lock (SyncObj)
            {
                // The nested ReportProgress call takes the same lock again, which Monitor allows
                // on the same thread; only the exception's Message is reported.
                progress.ReportProgress(msg, TransferStatus.Exception);
            }
        }

        public static void ReportProgressPercentage(this IProgress<TransferResult> progress, int value)
        {
            var result = new TransferResult();
            result.Message = string.Empty;
            result.Status = TransferStatus.Percentage;
            // Percentage reports carry an empty message, so consumers must read ProgressPercentage
            // instead.
            result.ProgressPercentage = value;

            lock (SyncObj)
            {
                progress.Report(result);
            }
        }
    }
}
