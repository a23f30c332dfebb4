using System.Collections.Generic;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.OpcClient;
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
        IEnumerable<string> Warnings { get; set; }
        bool HasError { get; set; }
        IEnumerable<string> Errors { get; set; }
    }
}
