using System;

namespace HardCoded.Tools
{
    /// <summary>
    /// The IDE's application service: tells when the IDE is shutting down.
    /// </summary>
    public interface IApplicationServiceIde
    {
        event EventHandler ShuttingDownApplication;
    }
}
