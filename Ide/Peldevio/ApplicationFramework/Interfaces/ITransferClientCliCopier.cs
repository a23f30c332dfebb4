using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.Transfer;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract TransferClientCliCopier and VNextTransferClientCopier and VNextTransferClientCliCopier and TransferClientCopier implement; the members its callers use.
    /// </summary>
    public interface ITransferClientCliCopier
    {
        void Copy(string targetPath, string sourcePath = null);
    }
}
