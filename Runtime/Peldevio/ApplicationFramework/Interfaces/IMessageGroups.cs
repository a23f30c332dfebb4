using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The message groups of a message library.
    /// </summary>
    public interface IMessageGroups : IList<IMessageGroup>
    {
    }
}
