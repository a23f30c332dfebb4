// Stand-in for StoreSoftwareManagerLibrary's store client (the maker's online software store): no store is reached, every lookup finds nothing.
using System;
using System.Threading.Tasks;

namespace StoreSoftwareManagerLibrary
{
    public class ClientInfo
    {
        public ClientInfo(string productId, Version version)
        {
            ProductId = productId;
            Version = version;
        }

        public string ProductId { get; }

        public Version Version { get; }
    }

    public interface IStoreSoftwareManager
    {
        Task<StoreSoftwareInfo> GetSoftwareInformationAsync(string softwareId, Version version);
    }

    public class StoreSoftwareManager : IStoreSoftwareManager
    {
        public StoreSoftwareManager(ClientInfo clientInfo, bool ignoreCertificateErrors)
        {
        }

        public Task<StoreSoftwareInfo> GetSoftwareInformationAsync(string softwareId, Version version)
        {
            return Task.FromResult<StoreSoftwareInfo>(null);
        }
    }
}
