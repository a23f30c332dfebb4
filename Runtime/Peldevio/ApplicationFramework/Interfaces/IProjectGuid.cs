using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The guid of the project that created the item.
    /// </summary>
    public interface IProjectGuid
    {
        Guid ProjectGuid { get; set; }
    }
}
