/*
 * Registers the IDE's serialization, encryption and document-conversion services, and the tool
 * itself serves object deserialization. RegisterServices builds one serializer factory and one
 * encryption strategy factory, and shares each across several registrations. It then loads
 * non-encrypting strategies into the encryption factory, and hands the conversion services over as
 * lambdas instead of building them. Stop releases the XML converter service only when it was
 * resolved. Each deserializer request creates a fresh factory and serializer.
 */
using System;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Interfaces;
using Peldevio.ApplicationFramework.Tools.MessageBox;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Core.Api.Tools;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Serialization;

[Export(typeof(ITool))]
[DependentUpon(typeof(MessageBoxToolIde), typeof(ProjectManager.ProjectManager))]
public class ObjectSerializationTool : ToolBaseIde, IObjectDeserializationService
{
    protected override bool HasAccess
    {
        get
        {
            return true;
        }
    }

    protected override void Init()
    {
        // The name is assigned before base.Init runs, so the base initialisation already sees it.
        Name = nameof(ObjectSerializationTool);
        base.Init();
    }

    protected override void RegisterServices()
    {
        ObjectSerializerFactoryIde objectSerializerFactory = new ObjectSerializerFactoryIde();

        var encryptionStrategyFactory = new EncryptionStrategyFactory();

        // One factory instance backs both the full and the light interface, so both resolve to the
        // same object.
        RegisterService<IObjectSerializerFactoryIde>(objectSerializerFactory);
        RegisterService<IObjectSerializerFactoryLightIde>(objectSerializerFactory);
        // Registered by type only, with no instance passed here.
        RegisterService(typeof(IObjectDeserializationService));
        RegisterService<IFilePathLogic>(new Peldevio.ApplicationFramework.Common.FileLogic.FilePathLogic());
        RegisterService<IEncryptionStrategyFactory>(encryptionStrategyFactory);
        // The XML serializer factory and the registered encryption service hold the same strategy
        // factory, so the strategies added below reach both.
        RegisterService<IRunTimeXmlSerializerFactory>(new RunTimeXmlSerializerFactoryCF(encryptionStrategyFactory));
        RegisterService<ISerializedDesignerExtractor>(new SerializedDesignerExtractor(objectSerializerFactory));
        // Strategies go into the factory instance already passed to the registrations above, so
        // registering them after those calls still affects those services.
        encryptionStrategyFactory.RegisterEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(new CSharpNonEncryptionStrategy());
        encryptionStrategyFactory.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlNonEncryptionStrategyDesigntime());
        encryptionStrategyFactory.RegisterEncryptionStrategy<IXmlEncryptionStrategyRuntime>(new XmlNonEncryptionStrategyRuntime());

        // Each service is given as a lambda, so none of these converters is constructed here.
        RegisterServiceLazy<IXmlConverterService>(() => new XmlConverterService());
        RegisterServiceLazy<IConvertersProvider>(() => new ConvertersProvider());
        RegisterServiceLazy<IDocumentIoHelper>(() => new DocumentIoHelper());
        RegisterServiceLazy<IProjectConversionReferenceHelper>(() => new ProjectConversionReferenceHelper());
        RegisterServiceLazy<IConversionPipeline>(() => new ConversionPipeline());
        RegisterServiceLazy<IDeprecatedFeaturesProvider>(() => new DeprecatedFeaturesProvider());
        RegisterServiceLazy<IPeldevioDocumentConversionHelper>(() => new PeldevioDocumentConversionHelper());
        RegisterServiceLazy<IDesignerConversionService>(() => new DesignerConversionService());
        // With no type argument, the registration uses the lambda's return type,
        // XamlConversionService.
        RegisterServiceLazy(() => new XamlConversionService());
        RegisterServiceLazy<IUnsupportedFeaturesDetector>(() => new UnsupportedFeaturesDetector());
        RegisterServiceLazy<IXmlModifier>(() => new XamlConverter());
        RegisterServiceLazy(() => new ProjectConversionService());

        base.RegisterServices();
    }

    protected override void Stop()
    {
        // Checking resolution first keeps shutdown from constructing an unused converter service
        // just to dispose it.
        if (IsServiceResolved<IXmlConverterService>())
        {
            // Only an instance that implements IDisposable is released; anything else is left as
            // is.
            if (GetServiceSafe<IXmlConverterService>() is IDisposable xmlConverterService)
            {
                xmlConverterService.Dispose();
            }
        }


        // The base shutdown runs after the converter service has been disposed.
        base.Stop();
    }

    /// <summary>
    /// Explicit implementation, reachable only through IObjectDeserializationService; each call
    /// creates a new factory, which returns a new ObjectSerializer.
    /// </summary>
    IObjectDeserializer IObjectDeserializationService.GetObjectDeserializer()
    {
        return GetObjectDeserializerFactory().CreateObjectDeserializer();
    }

    /// <summary>
    /// Static and stateless: every call returns a new factory, and nothing is cached between
    /// requests.
    /// </summary>
    private static IObjectDeserializerFactory GetObjectDeserializerFactory()
    {
        return new ObjectDeserializerFactory();
    }
}
