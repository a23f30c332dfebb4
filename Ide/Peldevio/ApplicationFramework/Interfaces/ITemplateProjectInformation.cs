using System;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.Terminal;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract TemplateProjectInformation implements; the members its callers use.
    /// </summary>
    public interface ITemplateProjectInformation
    {
        string ZipFileName { get; }
        long ZipFileTicks { get; }
        Guid ProjectGuid { get; }
        Guid TemplateProjectGuid { get; }
        string ProjectName { get; }
        string TerminalResolution { get; }
        int ScreenRotationAngle { get; }
        ITerminal Terminal { get; }
        bool IsValidProject { get; }
        IProject ReferenceProject { get; set; }
        bool IsValidProjectVersion { get; }
        bool HasProjectVersion { get; }
        bool IsHeadless { get; }
    }
}
