using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext.TransferCLI
{
    /// <summary>
    /// Options for one transfer run; each list property starts as null until it is set.
    /// </summary>
    public class TransferArgs
    {
        /// <summary>
        /// Specify the transfer mode
        /// </summary>
        public string Mode { get; set; }

        /// <summary>
        /// Define the targets of the transfer
        /// More than one target can be specified
        /// ex. [IP|COM];[IP|COM];
        /// </summary>
        public List<Target> Targets { get; set; }

        /// <summary>
        /// Name of the packages to transfer
        /// </summary>
        public List<string> AppPackages { get; set; }

        /// <summary>
        /// Name of the files to transfer.
        /// </summary>
        public List<string> Files { get; set; }

        /// <summary>
        /// Enables transfer to a WinCE device with a self signed certificate.
        /// </summary>
        public bool AcceptSelfSigned { get; set; }
        /// <summary>
        /// Every other property here has a summary, but SaveTo has none and no code shown here
        /// reads it.
        /// </summary>
        public string SaveTo { get; set; }
    }
}
