using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model
{
    /// <summary>
    /// The store of the component library's components, which the component library window lists
    /// and adds to.
    /// </summary>
    public interface IComponentRepository
    {
        IEnumerable<IComponentInfo> Components { get; }

        IComponentInfo AddComponent(string filePath);
    }
}
