/*
 * Designer-configurable root component that owns the embedded web server's lifecycle. Port, the
 * basic-authentication switch and the credentials are plain settable properties. The explicit
 * IStartup and IStoppable members forward to the virtual Init, Run and Stop, which must run in
 * that order. Init creates the website folder, registers an authenticator in the global service
 * container based on the credential settings, and constructs the server on the configured port.
 * Run starts listening and turns socket errors into a controlled shutdown request. Stop halts the
 * server and disposes it.
 */
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication.Forms;
using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WebServer;
using System.Net.Sockets;
using Core.Api.Lifecycle;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Component.Api;
using Core.Api.DI;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Tools.WebServer.Website;


namespace Peldevio.ApplicationFramework.Tools.WebServer
{
#pragma warning disable 0169
#pragma warning disable 0649
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.WebServer.WebServerRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.WebServer.WebServerSettingsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", IsFirstPage = true, Title = "WebServerSettingsPropertyPageTitle")]
    [DesignerMetadata(typeof(System.ComponentModel.Component), typeof(WebServerRootComponent), AllowMultiple = false, Deletable = true, LoadOnStartup = false, Scriptable = false, AlwaysHidden = true)]
    [DesignerPresentation("Functions")]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, true, "WebServerRootComponent", null)]
    [Peldevio.ApplicationFramework.Attributes.VNextGap(true, true)]
    [CopyToOutput("Newtonsoft.Json.Compact.dll", false, false, Core.Api.DI.PlatformFactory.CpuArchitecture.All)]
    [CopyToOutput("RemObjects.InternetPack.dll", false, false, Core.Api.DI.PlatformFactory.CpuArchitecture.All)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class WebServerRootComponent : DesignerItemBase, IWebServerRootComponent, IStartup, IStoppable
    {
        /// <summary>
        /// These backing fields are read only in Init, so changing them later does not affect a
        /// server that is already built: the port has already been copied into the server, and the
        /// authenticator is created once.
        /// </summary>
        private int _port;
        private bool _useBasicAuthentication;
        private string _userName;
        private string _password;

        /// <summary>
        /// The server is created in Init, and both Run and Stop use it, so Init must have run
        /// before either of them is called.
        /// </summary>
        private PeldevioWebServer _webserver;

        public virtual int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public virtual bool UseBasicAuthentication
        {
            get { return _useBasicAuthentication; }
            set { _useBasicAuthentication = value; }
        }

        public virtual string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public virtual string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// The explicit interface members forward to the virtual properties, so a subclass override
        /// also applies when the component is accessed through IWebServerRootComponent.
        /// </summary>
        int IWebServerRootComponent.Port
        {
            get { return Port; }
            set { Port = value; }
        }

        bool IWebServerRootComponent.UseBasicAuthentication
        {
            get { return UseBasicAuthentication; }
            set { UseBasicAuthentication = value; }
        }

        string IWebServerRootComponent.UserName
        {
            get { return UserName; }
            set { UserName = value; }
        }

        string IWebServerRootComponent.Password
        {
            get { return Password; }
            set { Password = value; }
        }

        protected virtual void Init()
        {
            CreatePeldevioWebSiteDirectory();
            // The authenticator is registered before the server and its pipeline are constructed
            // on the next line.
            ServiceContainerCF.Instance.AddService(typeof (IAuthenticator), GetIAuthenticatorService());
            _webserver = new PeldevioWebServer(Port, new DefaultConfiguration());
        }

        private void CreatePeldevioWebSiteDirectory()
        {
            // The result is StartupPath, then ApplicationPath, then WebSiteFolderName, joined in
            // that order. Directory.CreateDirectory also creates any missing parent folders and
            // does nothing if the folder already exists.
            var websitePath = Path.Combine(Path.Combine(PeldevioApplication.StartupPath, WebServerConstants.ApplicationPath),
                DirectoryConstants.WebSiteFolderName);

            Directory.CreateDirectory(websitePath);
        }

        private IAuthenticator GetIAuthenticatorService()
        {
            // When basic authentication is off, the stored user name and password are ignored and
            // an AnonymousAuthentication is returned.
            if (!_useBasicAuthentication)
            {
                return new AnonymousAuthentication();
            }

            // The dictionary holds exactly one user and password pair. Dictionary.Add throws
            // ArgumentNullException if the user name is null, so enabling authentication requires
            // a user name.
            var users = new Dictionary<string, string>(1);
            users.Add(_userName, _password);
            return new FormsAuthentication(users);
        }

        protected virtual void Run()
        {
            try
            {
                // A SocketException raised while the server activates is rethrown as
                // ControlledRequestForShutdownException. It carries the localized message and
                // keeps the original exception as its inner exception.
                _webserver.Start();
            }
            catch (SocketException ex)
            {
                throw new ControlledRequestForShutdownException(TextsCF.WebServerSocketException, ex);
            }
            
        }

        protected virtual void Stop()
        {
            // The server is deactivated and then disposed, so a later Run needs a new Init to
            // create a fresh server.
            _webserver.Stop();
            _webserver.Dispose();
        }

        void IStartup.Init()
        {
            Init();
        }

        void IStartup.Run()
        {
            Run();
        }

        void IStoppable.Stop()
        {
            Stop();
        }
    }
}
