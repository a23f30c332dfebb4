/*
 * Designer for the OPC UA server root component that writes a default XML configuration file when
 * a load finishes outside project loading. The config name comes from the project item's filename
 * with its extension changed to .xml. That name is cached and also set on the component. The file
 * content is loaded from an embedded resource and written under the project folder only if no such
 * file exists yet.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    public class OpcUaServerRootDesigner : DesignerBase
    {
        private const string FILENAME_EMBEDDED_OPCUASERVERCONFIG = @"Peldevio.ApplicationFramework.Tools.OpcUaServer.Configuration.OpcUaServerConfig.xml";
        const string XmlFileExtention = ".xml";
        private string _configFilename;

        public OpcUaServerRootDesigner() : base(typeof(OpcUaServerDesignerView))
        {
        }

        private OpcUaServerRootComponent Instance => (OpcUaServerRootComponent)base.Component;

        private string ConfigFilename
        {
            get
            {
                // Computed once on first access, for example an item file Server.opcua gives
                // Server.xml; the designer host must already provide the project item service by
                // then.
                if (_configFilename == null)
                {
                    string filename = DesignerHost.GetService<IDesignerProjectItemService>().Instance.Filename;
                    _configFilename = Path.ChangeExtension(filename, XmlFileExtention);
                    Instance.ConfigFilename = _configFilename;
                }
                return _configFilename;
            }
        }

        private IProjectManager ProjectManager => ServiceContainerCF.GetService<IProjectManager>();

        protected override void LoadCompleted()
        {

            // While a project is still loading, no config file is created.
            if (ProjectManager.IsProjectLoading)
                return;
            CreateOpcUaServerConfigFile();
        }

        private void CreateOpcUaServerConfigFile()
        {
            var file = Path.Combine(ProjectManager.Project.FolderPath, ConfigFilename);
            // An existing file is kept as is, so any edits to it are not overwritten.
            if (File.Exists(file))

                return; // Do not copy when exist 
            XDocument document = null;
            // The resource is parsed as XML and saved again, rather than copied byte for byte.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(FILENAME_EMBEDDED_OPCUASERVERCONFIG))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                    document = XDocument.Load(reader);
            }
            document.Save(file, SaveOptions.None);
        }
    }
}
