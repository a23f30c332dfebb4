/*
 * Keeps one registered strategy per strategy interface type. Every registration goes into the
 * general table, and a strategy that does not encrypt is also added to the non-encrypting table. A
 * later registration for the same type replaces the general entry. It leaves any earlier
 * non-encrypting entry in place when the new strategy encrypts.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Assertion = Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
    public class EncryptionStrategyFactory : IEncryptionStrategyFactory
    {
        private readonly Dictionary<Type, object> _encryptionStrategies;
        private readonly Dictionary<Type, object> _nonEncryptionStrategies;

        public EncryptionStrategyFactory()
        {
            _encryptionStrategies = new Dictionary<Type, object>();
            _nonEncryptionStrategies = new Dictionary<Type, object>();
        }

        public void RegisterEncryptionStrategy<TStrategyType>(TStrategyType encryptionStrategy)
            where TStrategyType : IEncryptionStrategyBase
        {
            _encryptionStrategies[typeof (TStrategyType)] = encryptionStrategy;

            if (!encryptionStrategy.StrategyIsEncrypted)
                _nonEncryptionStrategies[typeof (TStrategyType)] = encryptionStrategy;
        }

        /// <summary>
        /// With allowsEncryption true, the strategy registered last for the type is returned
        /// whether it encrypts or not. With false, only a non-encrypting one is returned. In both
        /// cases, a type that was never registered makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public TStrategyType GetEncryptionStrategy<TStrategyType>(bool allowsEncryption)
            where TStrategyType : IEncryptionStrategyBase
        {
            if (allowsEncryption)
                return (TStrategyType) _encryptionStrategies[typeof (TStrategyType)];

            Assertion.Assert.IsTrue(_nonEncryptionStrategies.ContainsKey(typeof (TStrategyType)),
                "No non encrypting strategy has been found in the registered strategies");

            return (TStrategyType) _nonEncryptionStrategies[typeof (TStrategyType)];
        }
    }
}
