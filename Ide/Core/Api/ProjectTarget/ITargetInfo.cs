/*
 * Declares the path strings for the current project target plus its terminal description, with an
 * event that lets consumers learn when that terminal changes.
 */
using System;

namespace Core.Api.ProjectTarget
{
    public interface ITargetInfo
    {
        string ProjectPath { get; set; }

        string TempPath { get; set; }

        string BuildFilesPath { get; set; }

        string OutputPath { get; set; }

        string SymbolsPath { get; set; }

        string ProjectFilesPath { get; set; }

        string GeneratedPath { get; set; }

        ITerminalDescription TerminalDescription { get; set; }

        event EventHandler<TerminalEventArgs> TerminalChanged;
    }
}
