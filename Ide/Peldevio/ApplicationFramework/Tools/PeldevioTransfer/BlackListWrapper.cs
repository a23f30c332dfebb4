using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Utilities;
using Transfer;

namespace Peldevio.ApplicationFramework.Tools.PeldevioTransfer
{
    /// <summary>
    /// Wraps the file black list service to implement IBlacklistService.
    /// </summary>
    public sealed class BlackListWrapper : IBlacklistService
    {
        /// <summary>
        /// The blacklist service is resolved lazily, so the container is only queried the first
        /// time a file is checked.
        /// </summary>
        private readonly ILazy<IFileBlacklistService> m_BlacklistService;

        public BlackListWrapper()
        : this(ServiceContainerCF.GetServiceLazy<IFileBlacklistService>())
        {

        }

        /// <summary>
        /// Lets a caller supply the lazy service directly instead of resolving it from the service
        /// container.
        /// </summary>
        internal BlackListWrapper(ILazy<IFileBlacklistService> blacklistService)
        {
            m_BlacklistService = blacklistService;
        }

        /// <summary>
        /// Returns whether to ignore the file or not.
        /// </summary>
        /// <param name="filePath">Path to the file.</param>
        /// <returns>Whether to ignore the file or not.</returns>
        bool IBlacklistService.IgnoreFile(string filePath)
        {
            return m_BlacklistService.Value.IgnoreFile(filePath);
        }
    }
}
