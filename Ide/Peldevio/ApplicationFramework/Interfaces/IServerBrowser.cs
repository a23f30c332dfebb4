using System.Collections.Generic;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ServerBrowserOpc and ServerBrowserOpcUa implement; the members its callers use.
    /// </summary>
    public interface IServerBrowser
    {
        Task<IEnumerable<ITagImportReference>> BrowseAsync(bool multiSelect);
        void Import(ITagImportReference[] nodes);
    }
}
