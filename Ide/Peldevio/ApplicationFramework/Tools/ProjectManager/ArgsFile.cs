namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Collections.Generic;
    using Target = vNext.TransferCLI.Target;

    /// <summary>
    /// The transfer program's arguments file (argsFile.json), as the transfer copiers fill it and
    /// Newtonsoft writes it: the packages and files to transfer, the (empty) target to be filled by
    /// the client's UI and the client's menu options.
    /// </summary>
    public class ArgsFile
    {
        public string Mode { get; set; }

        public List<Target> Targets { get; set; }

        public string[] AppPackages { get; set; }

        public string[] Files { get; set; }

        public bool AcceptSelfSigned { get; set; }

        public string SaveTo { get; set; }

        public bool OverwriteFiles { get; set; }

        public UIConfiguration UIConfiguration { get; set; }
    }
}
