using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// The contract StorageTableVersionsServiceIde implements; the members its callers use.
    /// </summary>
    public interface IStorageTableVersionsServiceIde
    {
        IStorageTableVersions GetStorageTableVersions();

        void SerializeStorageTableVersionsFile(string resourcesDir);
    }
}
