using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
	public class ObjectSerializerFactoryIde : IObjectSerializerFactoryIde, IObjectSerializerFactoryLightIde
	{
		private readonly ILazy<IEncryptionStrategyFactory> _encryptionStrategyFactory;

        /// <summary>
        /// Creates an object serializer for the IDE. If possible, call this via the service container
        /// instead of directly, so that other implementations of IObjectSerializerFactoryIde can be
        /// used by the application developer.
        /// </summary>
		public ObjectSerializerFactoryIde() : this(ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>())
		{
		}

		public ObjectSerializerFactoryIde(ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory)
		{
			_encryptionStrategyFactory = encryptionStrategyFactory;
		}

        /// <summary>
        /// The strategy is fetched on every call through the lazy factory. A null creator gives a
        /// serializer with no component creation hooks.
        /// </summary>
        public IObjectSerializer GetSerializer(ISerializedObjectComponentCreator serializedObjectComponentCreator, bool allowEncryption)
		{
            // Gets the encryption strategy via the encrytion strategy factory instead of the
            // constructor injection so that the serializer can be replaced by the service container.
            var objectSerializer = new ObjectSerializer(_encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(allowEncryption), serializedObjectComponentCreator);
            return objectSerializer;
		}

		public IXDocumentLoader GetXDocumentLoader()
		{
            var factory = new XDocumentLoaderFactory(_encryptionStrategyFactory);
			return factory.GetXDocumentLoader();
		}

		public IObjectSerializer GetSerializer()
		{
			// The parameterless overload never enables encryption and has no component creator.
			return GetSerializer(null, false);
		}
	}
}
