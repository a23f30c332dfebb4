using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// The versions of a project's storage tables, as deployed with the project.
    /// </summary>
    public interface IStorageTableVersions
    {
        Guid ProjectGuid { get; }

        IEnumerable<IStorageTableVersion> Versions { get; }
    }
}
