using System;
using System.ComponentModel.Design.Serialization;
using System.IO;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Persists a designer document: the layout through the IDE's object serializer (the components
    /// are created in the loading host by a component creator bound to it) and the script as plain
    /// text beside it.
    /// </summary>
    public sealed class DesignerPersistenceService : IDesignerPersistenceService
    {
        private readonly ILazy<IObjectSerializerFactoryIde> objectSerializerFactory;

        public DesignerPersistenceService() : this(ServiceContainerCF.GetServiceLazy<IObjectSerializerFactoryIde>())
        {
        }

        public DesignerPersistenceService(ILazy<IObjectSerializerFactoryIde> objectSerializerFactory)
        {
            this.objectSerializerFactory = objectSerializerFactory;
        }

        public void SaveRootComponentToFile(string fileName, IDesignerLoaderHost designerHost)
        {
            GetSerializer(designerHost).SerializeToFile(designerHost.RootComponent, fileName);
        }

        /// <summary>
        /// The components are added to the host while the file is read, the first being the root.
        /// </summary>
        public Type LoadRootComponentFromFile(string fileName, IDesignerLoaderHost designerHost)
        {
            var rootComponent = GetSerializer(designerHost).DeseralizeFile(fileName);
            return rootComponent == null ? null : rootComponent.GetType();
        }

        public void SaveScriptToFile(string fileName, string scriptText)
        {
            File.WriteAllText(fileName, scriptText);
        }

        /// <summary>
        /// An empty script is not saved, so a missing script file reads as no script.
        /// </summary>
        public string LoadScriptFromFile(string fileName)
        {
            return File.Exists(fileName) ? File.ReadAllText(fileName) : null;
        }

        private IObjectSerializer GetSerializer(IDesignerLoaderHost designerHost)
        {
            return objectSerializerFactory.Value.GetSerializer(new SerializedObjectComponentCreator(designerHost), true);
        }
    }
}
