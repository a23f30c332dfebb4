/*
 * Wraps one DesignerHost as an IDesignerDocument. It builds the host from the given services and
 * forwards load, save, delete and code generation to the host and its CodeDomDesignerLoader. It
 * also registers the host with the designer event service so the host's view is shown and can
 * become active. The file name, display name and executable path are kept here, and the name is
 * pushed into the loader and host whenever a loader exists. Close and Dispose both release the
 * host and set the field to null, after which DesignerLoader returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Windows;
using Core.Api.Utilities;
using Core.Component.Api;
using Core.Component.Api.Design;
using Core.Component.Engine.Service;
using Core.Utilities;
using Core.Utilities.Assertion;

namespace Core.Component.Engine.Design
{
    public sealed class DesignerDocument :
        IDesignerDocument, IDisposable
    {
        #region Constants

        /// <summary>
        /// Extension of the single file dependency: "Main.dsn" gives "Main.ref".
        /// </summary>
        private const string TypeReferenceFileExtension = ".ref";

        #endregion

        #region Members

        private DesignerHost m_DesignerHost;
        private readonly IServiceContainer m_ServiceContainer;
        /// <summary>
        /// Filled lazily by the DesignerEventService property from the host's services.
        /// </summary>
        private DesignerEventService m_DesignerEventService;
        private string m_Filename;
        private string m_Executable;
        private string m_Name;

        #endregion

        #region Methods

        /// <summary>
        /// The lambda reads m_DesignerHost only when it runs, so the ReferenceService receives the
        /// host only if the factory is called after this constructor has assigned the field.
        /// </summary>
        public DesignerDocument(IServiceContainer serviceContainer,
            IDesignerPersistenceService designerPersistenceService,
            ILazy<INameCreationService> nameCreationService,
            Func<ISelectionService> selectionServiceFactory,
            ILazy<IReferenceProvider> referenceProvider,
            IEnumerable<IDesignerSerializationProvider> externalDesignerSerializationProviders)
        {
            Assert.IsNotNull(serviceContainer, "The value cannot be null");
            Assert.IsNotNull(designerPersistenceService, "The value cannot be null");
            Assert.IsNotNull(nameCreationService, "The value cannot be null");
            Assert.IsNotNull(selectionServiceFactory, "The value cannot be null");
            Assert.IsNotNull(referenceProvider, "The value cannot be null");
            Assert.IsNotNull(externalDesignerSerializationProviders, "The value cannot be null");
            
            m_ServiceContainer = serviceContainer;
            m_DesignerHost = new DesignerHost(m_ServiceContainer, designerPersistenceService, nameCreationService, selectionServiceFactory,
                () => new ReferenceService(m_DesignerHost, referenceProvider), externalDesignerSerializationProviders);
        }

        // ReSharper disable UnusedMember.Local
        public DesignerDocument(
            IDesignerPersistenceService designerPersistenceService,
            ILazy<INameCreationService> nameCreationService,
            Func<ISelectionService> selectionServiceFactory,
            ILazy<IReferenceProvider> referenceProvider,
            IEnumerable<IDesignerSerializationProvider> externalDesignerSerializationProviders) :
                this(DesignerHostServiceContainer.Instance, designerPersistenceService, nameCreationService, selectionServiceFactory, referenceProvider, externalDesignerSerializationProviders)
        {
        }

        internal IPeldevioDesignerHost DesignerHost
        {
            get
            {
                return m_DesignerHost;
            }
        }

        private string Filename
        {
            get
            {
                return m_Filename;
            }

            set
            {
                m_Filename = value;
            }
        }

        private string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                // The name reaches the loader and host only when a loader already exists;
                // otherwise it is only stored, and CreateNewDesigner later passes it to the host.
                m_Name = value;

                if (DesignerLoader != null)
                {
                    DesignerLoader.BaseClassName = value;
                    m_DesignerHost.RootComponentClassName = value;
                }
            }
        }

        /// <summary>
        /// Returns exactly one path, the design file name with its extension replaced by .ref. A
        /// null Filename yields a null entry, because Path.ChangeExtension returns null for null.
        /// </summary>
        private string[] GetFileDependencies()
        {
            return (new List<string> { Path.ChangeExtension(Filename, TypeReferenceFileExtension) }).ToArray();
        }
        // ReSharper restore UnusedMember.Local

        private DesignerEventService DesignerEventService
        {
            get
            {
                // Only a non-null result is cached. If the host has no such service, or it is not
                // a DesignerEventService, the lookup repeats on every access.
                return m_DesignerEventService ?? (m_DesignerEventService =
                   ((IServiceProvider) m_DesignerHost).GetService(typeof (IDesignerEventService)) as DesignerEventService);
            }
        }

        /// <summary>
        /// The view is loaded before the host is activated, and the host becomes the active
        /// designer only after activation.
        /// </summary>
        private void ActivateView()
        {
            EnsureViewIsLoaded();
            m_DesignerHost.Activate();

            if (DesignerEventService != null)
            {
                DesignerEventService.SetActiveDesigner(m_DesignerHost);
            }
        }

        private void EnsureViewIsLoaded()
        {
            DesignerHost.LoadView();
        }

        // ReSharper disable UnusedMember.Local
        private void DeactivateView()
        {
            ((IPeldevioDesignerHost) m_DesignerHost).Deactivate();
        }

        private void Save(string fileName)
        {
            // Records the file name before saving so that a later parameterless Save writes to the
            // same file.
            m_Filename = fileName;
            m_DesignerHost.SaveDesigner(fileName);
        }

        private void Load(string fileName)
        {
            m_Filename = fileName;

            // Loads the design into the host, then makes its view visible and registers the host
            // with the event service.
            m_DesignerHost.LoadDesigner(fileName);
            HostDesignerView();
        }

        private static void Delete(string fileName)
        {
            Core.Component.Engine.Design.DesignerHost.DeleteDesigner(fileName);
        }

        private void Close()
        {
            // Unregisters the host from the shared DesignerEventService.Instance, disposes it and
            // clears the field, so a second Close does nothing.
            if (m_DesignerHost != null)
            {
                DesignerEventService.Instance.RemoveDesigner(m_DesignerHost);
                m_DesignerHost.DisposeDisposable();
                m_DesignerHost = null;
            }
        }

        private void HostDesignerView()
        {
            // Registration uses the static DesignerEventService.Instance, while ActivateView uses
            // the service resolved from the host.
            m_DesignerHost.ViewHolder.Visibility = Visibility.Visible;

            DesignerEventService.Instance.AddDesigner(m_DesignerHost);
        }

        #endregion

        #region IDesignerDocument Implementation

        void IDesignerDocument.CreateNewDesigner(Type designerType)
        {
            // The class name is set on the host before NewDesigner creates the design; the view is
            // then shown and registered.
            m_DesignerHost.RootComponentClassName = Name;
            m_DesignerHost.NewDesigner(designerType);
            HostDesignerView();
        }

        FrameworkElement IDesignerDocument.View
        {
            get
            {
                // Asserts that the host still exists, since Close and Dispose set it to null.
                Assert.IsNotNull(m_DesignerHost, Texts.Texts.TheDesignerHostHasNotBeenCreatedYet);
                return m_DesignerHost.ViewHolder;
            }
        }

        IDesignerHost IDesignerDocument.DesignerHost
        {
            get
            {
                return DesignerHost;
            }
        }

        string[] IDesignerDocument.FileDependencies
        {
            get
            {
                return GetFileDependencies();
            }
        }

        string IDesignerDocument.FileName
        {
            get
            {
                return Filename;
            }

            set
            {
                Filename = value;
            }
        }

        string IDesignerDocument.Name
        {
            get
            {
                return Name;
            }

            set
            {
                Name = value;
            }
        }

        void IDesignerDocument.ActivateView()
        {
            ActivateView();
        }

        void IDesignerDocument.DeactivateView()
        {
            DeactivateView();
        }

        void IDesignerDocument.Save()
        {
            Save(m_Filename);
        }

        void IDesignerDocument.Save(string fileName)
        {
            // Performs the same steps as the private Save.
            m_Filename = fileName;
            m_DesignerHost.SaveDesigner(fileName);
        }

        void IDesignerDocument.Load()
        {
            Load(m_Filename);
        }

        private CodeDomDesignerLoader DesignerLoader
        {
            get
            {
                // Returns null once the host has been released; the Name setter checks for that
                // before using the loader.
                return m_DesignerHost == null ? null : m_DesignerHost.DesignerLoader;
            }
        }

        void IDesignerDocument.Load(string fileName)
        {
            m_Filename = fileName;

            m_DesignerHost.LoadDesigner(fileName);
            HostDesignerView();
        }

        void IDesignerDocument.Close()
        {
            Close();
        }

        string IDesignerDocument.Executable
        {
            get
            {
                return m_Executable;
            }

            set
            {
                m_Executable = value;
            }
        }

        void IDesignerDocument.WriteCSharpCodeToFile(string fileName)
        {
            DesignerLoader.WriteCSharpCodeToFile(fileName);
        }

        IServiceContainer IDesignerDocument.ParentServiceContainer
        {
            get
            {
                return m_ServiceContainer;
            }
        }

        string IDesignerDocument.ScriptText
        {
            get
            {
                return DesignerLoader.ScriptText;
            }
            set
            {
                DesignerLoader.ScriptText = value;
                // Raised after the loader has stored the text, including when the new value equals
                // the old one.
                ScriptTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ScriptTextChanged;

        void IDesignerDocument.Delete(string fileName)
        {
            Delete(fileName);
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// The host is disposed only on an explicit Dispose, not from the finalizer. Unlike Close,
        /// this does not remove the host from the event service.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (m_DesignerHost != null)
            {
                ((IDisposable) m_DesignerHost).Dispose();
                m_DesignerHost = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~DesignerDocument()
        {
            Dispose(false);
        }

        #endregion
    }
}
