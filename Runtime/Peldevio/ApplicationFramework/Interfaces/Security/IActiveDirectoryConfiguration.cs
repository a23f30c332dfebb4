using System;

namespace Peldevio.ApplicationFramework.Interfaces.Security
{
    /// <summary>
    /// The Windows domain whose users may log in.
    /// </summary>
    public interface IActiveDirectoryConfiguration
    {
        string Domain { get; set; }
        Guid ProjectGuid { get; set; }
    }
}
