/*
 * Keeps encryption strategies registered by type and returns them on request, with both methods
 * constrained to IEncryptionStrategyBase.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
    public interface IEncryptionStrategyFactory
    {
        void RegisterEncryptionStrategy<TStrategyType>(TStrategyType encryptionStrategy)
            where TStrategyType : IEncryptionStrategyBase;

        TStrategyType GetEncryptionStrategy<TStrategyType>(bool allowsEncryption)
            where TStrategyType : IEncryptionStrategyBase;
    }
}
