using System;
using Transfer.Communication;

namespace Transfer.Project
{
    /// <summary>
    /// Works out which files of a built project are sent to a terminal, and which are kept there.
    /// </summary>
    public interface IProjectOutputFileProvider
    {
        string ProjectPath { get; set; }

        string OutputPath { get; set; }

        bool KeepIfDestinationIsNewer { get; set; }

        bool KeepIfOnlyExistsOnDestination { get; set; }

        bool AcceptPossibleConflicts { get; set; }

        bool OverwriteDatabaseIfModified { get; set; }

        ProjectOutputFiles GenerateFilePaths(ITerminalInfoSubset terminalInfoSubset, bool isProjectGuidsMatch, bool isDatabaseMatch);

        void AttachProgress(IProgress<TransferResult> progress);
    }
}
