using System.Collections;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Describes the <see cref="object"/>s that are contained  by a container.
    /// </summary>
    public interface ISubItemsBase
    {
        /// <summary>
        /// The items of <see cref="ISubItemsBase"/> class.
        /// </summary>
        ICollection Items { get; }
    }
}
