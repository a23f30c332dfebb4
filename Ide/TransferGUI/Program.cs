using System;
using System.Threading;
using System.Threading.Tasks;
using Transfer;
using Transfer.Enums;

namespace TransferGUI
{
    /// <summary>
    /// The transfer program's session: the page sets what to transfer where, then runs
    /// <see cref="NativeMain"/>, which carries the transfer out through the transfer library.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The path of the IDE's project the session belongs to; held, the transfer does not read it.
        /// </summary>
        public static string BackupProjectPath { get; set; }

        /// <summary>
        /// Held for the session; the transfer does not read it (the upload page sets its
        /// disable-timeout choice here).
        /// </summary>
        public static bool Overwrite { get; set; }

        public static TransferDirection TransferType { get; set; }

        /// <summary>
        /// The panel's address.
        /// </summary>
        public static string TargetIp { get; set; }

        /// <summary>
        /// The folder of the project files.
        /// </summary>
        public static string Path { get; set; }

        /// <summary>
        /// Runs the transfer the settings name and waits for it: 0 when it is done, 1 when not. The
        /// library's work runs off the calling (UI) thread, so waiting here cannot block its own
        /// continuations.
        /// </summary>
        public static int NativeMain()
        {
            var service = new TransferService { OutputPath = Path };
            var progress = new Progress<TransferResult>();
            var done = false;
            if (TransferType == TransferDirection.ToDevice)
            {
                done = Task.Run(() => service.TransferToPanelAsync(TargetIp, TimeoutConstants.AwaitResponseTimeout15SecondsInMs,
                    progress, CancellationToken.None)).GetAwaiter().GetResult();
            }

            return done ? 0 : 1;
        }
    }
}
