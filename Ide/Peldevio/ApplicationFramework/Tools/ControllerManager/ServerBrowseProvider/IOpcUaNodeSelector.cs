using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    /// <summary>
    /// Represents a selector used to select one or multiple OpcUa nodes.
    /// </summary>
    public interface IOpcUaNodeSelector
    {
        /// <summary>
        /// Selects one or multiple OpcUa nodes
        /// </summary>
        /// <param name="multiSelect"><code>true</code> if multiselect is intended, <code>false</code> otherwise</param>
        /// <returns>A task of type <see cref="IList{IOpcUaNode}"/> newly selected nodes</returns>
        Task<IList<IOpcUaNode>> NodeSelectionAsync(bool multiSelect);

        /// <summary>
        /// Returns already imported tag instances that have to be deleted in case of a reimport of browse data.
        /// </summary>
        /// <returns>An enumerable of <see cref="IStructuredTagInstance"/></returns>
        /// <exception cref="ObjectDisposedException">Thrown if this instance was previously disposed</exception>
        IEnumerable<Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities.IStructuredTagInstance> GetTagInstancesToBeDeleted();
    }
}
