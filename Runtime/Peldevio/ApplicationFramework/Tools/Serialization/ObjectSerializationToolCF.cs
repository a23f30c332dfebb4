/*
 * Registers this tool's services: one encryption factory holding a non-encrypting XML strategy,
 * which is both handed to the runtime XML serializer factory and registered itself, plus the tool
 * as the deserialization service.
 */
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization {

	public class ObjectSerializationToolCF : ToolBase, IObjectDeserializationService {

		protected override void RegisterServices() {
			var encryptionFactory = new EncryptionStrategyFactory();
			encryptionFactory.RegisterEncryptionStrategy<IXmlEncryptionStrategyRuntime>(new XmlNonEncryptionStrategyRuntime());
			RegisterService(typeof(IObjectDeserializationService));
			RegisterService<IRunTimeXmlSerializerFactory>(new RunTimeXmlSerializerFactoryCF(encryptionFactory));
			RegisterService<IEncryptionStrategyFactory>(encryptionFactory);
		}

		/// <summary>
		/// Each call builds a new factory and a new deserializer, so no deserializer is cached
		/// between callers.
		/// </summary>
		IObjectDeserializer IObjectDeserializationService.GetObjectDeserializer() => CreateDeserializerFactory().CreateObjectDeserializer();

		private static IObjectDeserializerFactory CreateDeserializerFactory() => new ObjectDeserializerFactoryCF();
	}
}
