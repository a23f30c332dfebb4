using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A node of a tree that holds its child nodes.
    /// </summary>
    public interface ITreeNode<T>
    {
        IList<T> Children { get; }
    }
}
