using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeControls
{
    /// <summary>
    /// The persistence service DesignerHostTool registers saves a document's root component and
    /// reads it back into the loading host.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class DesignerPersistenceServiceTests
    {
        public class PanelRoot : Component
        {
            public string Caption { get; set; }
        }

        [Fact]
        public void ASavedRootComponentIsLoadedIntoTheHost()
        {
            ServiceContainerCF.Instance.Clear();
            var encryptionStrategyFactory = new EncryptionStrategyFactory();
            encryptionStrategyFactory.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlNonEncryptionStrategyDesigntime());
            ServiceContainerCF.Instance.AddService(typeof(IObjectSerializerFactoryIde), new ObjectSerializerFactoryIde(new LazyWrapper<IEncryptionStrategyFactory>(() => encryptionStrategyFactory)));
            var tool = new DesignerHostTool();
            ((ITool)tool).Owner = ServiceContainerCF.Instance;
            typeof(DesignerHostTool).GetMethod("RegisterServices", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tool, null);
            var persistence = ServiceContainerCF.GetService<IDesignerPersistenceService>();

            string file = Path.GetTempFileName();
            try
            {
                var saving = new Container();
                saving.Add(new PanelRoot { Caption = "Pumps" }, "Screen1");
                persistence.SaveRootComponentToFile(file, Host(saving));

                var loading = new Container();
                var rootType = persistence.LoadRootComponentFromFile(file, Host(loading));

                Assert.Equal(typeof(PanelRoot), rootType);
                Assert.Equal("Pumps", ((PanelRoot)loading.Components["Screen1"]).Caption);
                Assert.Null(persistence.LoadScriptFromFile(file + ".Script.cs"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static IDesignerLoaderHost Host(Container container)
        {
            return new ServiceDouble<IDesignerLoaderHost>()
                .On("get_Container", args => container)
                .On("get_RootComponent", args => container.Components.Count == 0 ? null : container.Components[0])
                .On("CreateComponent", args =>
                {
                    // as DesignerHost.CreateComponent: the new component is sited under the name
                    var component = (IComponent)System.Activator.CreateInstance((System.Type)args[0]);
                    container.Add(component, (string)args[1]);
                    return component;
                })
                .Service;
        }
    }
}
