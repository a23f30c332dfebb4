using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTagsViewer
{
    /// <summary>
    /// Tag Entity interface.
    /// </summary>
    public interface ITagEntity : IName
    {
        /// <summary>
        /// Gets children.
        /// </summary>
        IEnumerable<ITagEntity> Children { get; }
    }
}
