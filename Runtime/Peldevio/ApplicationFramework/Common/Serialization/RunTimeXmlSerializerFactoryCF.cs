/*
 * Hands out serializers. Each GetSerializer call builds a new RunTimeXmlSerializationWrapperCF
 * around the factory given to the constructor, so each wrapper resolves its own encryption
 * strategy from that shared factory.
 */
#region Using Directives

using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Serialization;

#endregion

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public class RunTimeXmlSerializerFactoryCF : IRunTimeXmlSerializerFactory
    {
        private readonly IEncryptionStrategyFactory encryptionStrategyFactory_m;

        public RunTimeXmlSerializerFactoryCF(IEncryptionStrategyFactory encryptionStrategyFactoryCF)
        {
            encryptionStrategyFactory_m = encryptionStrategyFactoryCF;
        }

        private IRunTimeXmlSerializationWrapper GetSerializerCF()
        {
            return new RunTimeXmlSerializationWrapperCF(encryptionStrategyFactory_m);
        }

        /// <summary>
        /// This is an explicit implementation, so it is reachable only through
        /// IRunTimeXmlSerializerFactory.
        /// </summary>
        IRunTimeXmlSerializationWrapper IRunTimeXmlSerializerFactory.GetSerializer()
        {
            return GetSerializerCF();
        }
    }
}
