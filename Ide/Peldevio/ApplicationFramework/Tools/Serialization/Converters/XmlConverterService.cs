using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// XML converter service implementation
    /// </summary>
    public class XmlConverterService : IXmlConverterService, IDisposable
    {
        private readonly Lazy<XmlConverterManager> converterManager;
        private IProjectManager internalProjectManager;
        private bool converted;

        /// <summary>
        /// Constructor
        /// </summary>
        public XmlConverterService()
        {
            // The manager is created on first use. Construction then does not depend on converters
            // being registered yet.
            converterManager = new Lazy<XmlConverterManager>(() => new XmlConverterManager());
            // Subscribing here resolves the project manager from the service container, so the
            // container must already provide IProjectManager when this service is constructed.
            ProjectManager.ProjectOpened += OnProjectOpened;
        }

        /// <summary>
        /// Gets the ProjectManager service
        /// </summary>
        public IProjectManager ProjectManager
        {
            get
            {
                if (internalProjectManager == null)
                {
                    // The lookup is cached only once it returns a non-null value, so a null result
                    // is retried on the next access.
                    internalProjectManager = ServiceContainerCF.GetService<IProjectManager>();
                }
                return internalProjectManager;
            }
        }

        /// <summary>
        /// Checks if the project file given by <paramref name="projectFilePath"/> should be converted, when it
        /// was saved with a converter version lesser than <paramref name="lastConverterVersion"/>.
        /// </summary>
        /// <param name="projectFilePath">Given project path/file name</param>
        /// <param name="lastConverterVersion">Given last converter version which should be compared with document version</param>
        /// <returns>True, if the version of the given project was saved with a version lesser than
        /// <paramref name="lastConverterVersion"/> else false</returns>
        protected virtual bool IsConversionNeeded(string projectFilePath, Version lastConverterVersion)
        {
            return converterManager.Value.IsConversionNeeded(projectFilePath, lastConverterVersion);
        }

        /// <summary>
        /// Gets the product version of the file given by <paramref name="projectFilePath"/>
        /// </summary>
        /// <param name="projectFilePath">Given project/designer file</param>
        /// <returns>Product version, where given document/file is saved</returns>
        protected virtual Version GetDocumentVersion(string projectFilePath)
        {
            return converterManager.Value.GetDocumentVersion(projectFilePath);
        }

        /// <summary>
        /// Converts the given <paramref name="projectFilePath"/> with a converter version lesser than given <paramref name="lastConverterVersion"/>.
        /// </summary>
        /// <param name="projectFilePath">Given project path/file name</param>
        /// <param name="lastConverterVersion">Given last converter version which should be compared with document version</param>
        /// <returns>True, if conversion succeeds otherwise false</returns>
        protected virtual bool Convert(string projectFilePath, Version lastConverterVersion)
        {
            // The result is kept for OnProjectOpened, which runs after the project is loaded. A
            // later call overwrites it, so only the last conversion decides whether the opened
            // project is marked as changed.
            converted = converterManager.Value.Convert(projectFilePath, lastConverterVersion);
            return converted;
        }

        /// <summary>
        /// Converts the given designer file path
        /// </summary>
        /// <param name="designerFilePath">Designer file path</param>
        /// <returns>True, if conversion succeeds otherwaise; false</returns>
        protected virtual bool ConvertDesigner(string designerFilePath)
        {
            return converterManager.Value.ConvertDesigner(designerFilePath);
        }

        /// <summary>
        /// Converts the given old saved file xaml before deserialization
        /// </summary>
        /// <param name="xaml">Designer Xaml content</param>
        protected virtual bool ConvertXaml(ref string xaml)
        {
            // The content is converted in place through the reference. The caller deserializes the
            // updated string.
            return converterManager.Value.ConvertXaml(ref xaml);
        }

        /// <summary>
        /// Registers the given <paramref name="xmlConverter"/> into the converter list. Call it in the 
        /// <see cref="Peldevio.ApplicationFramework.Interfaces.IComponent.InitializationDone"/> method before the
        /// <see cref="Peldevio.ApplicationFramework.Interfaces.Events.ApplicationInitializedEvent"/> is fired.
        /// </summary>
        /// <param name="xmlConverter"></param>
        protected virtual void RegisterConverter(IXmlConverter xmlConverter)
        {
            // Converters must be registered before LastConverterVersion or any conversion is used,
            // since those read the same converter list.
            converterManager.Value.RegisterConverter(xmlConverter);
        }

        /// <summary>
        /// Gets the last converter version
        /// </summary>
        protected virtual Version LastConverterVersion
        {
            get { return converterManager.Value.LastConverterVersion; }
        }

        #region Private Methods

        /// <summary>
        /// Event callback raised when project is opened
        /// </summary>
        /// <param name="sender">Sender instance</param>
        /// <param name="e">Event arguments holding reference of project opened event arguments that has the open reason ensured</param>
        private void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            // Projects that are created or come from any origin other than Open skip the change
            // mark, and the converted flag is left set for a later open.
            if (e.ProjectOrigin != ProjectOrigin.Open)
                return;

            // Only a project that Convert actually rewrote is marked as changed, so that the user
            // is asked to save the upgraded content. An unconverted project opens clean.
            if (!converted) return;

            // Reset before raising the change so the next open of an unconverted project is not
            // marked as changed. The flag covers only the most recent conversion.
            converted = false;
            ((IProjectItem)ProjectManager.Project).FireItemChanged();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose()
        {
            // Detaches the handler that the constructor attached. Without it the project manager
            // keeps this instance alive and keeps calling it after disposal.
            ProjectManager.ProjectOpened -= OnProjectOpened;
        }

        #endregion

        #region IXmlConverterService implementation

        /// <summary>
        /// The explicit interface members forward to the protected virtual methods, so a derived
        /// class can override the behaviour that interface callers get.
        /// </summary>
        bool Interfaces.IXmlConverterService.IsConversionNeeded(string projectFilePath, Version lastConverterVersion)
        {
            return IsConversionNeeded(projectFilePath, lastConverterVersion);
        }
        bool Interfaces.IXmlConverterService.Convert(string projectFilePath, Version lastConverterVersion)
        {
            return Convert(projectFilePath, lastConverterVersion);
        }
        bool Interfaces.IXmlConverterService.ConvertDesigner(string designerFilePath)
        {
            return ConvertDesigner(designerFilePath);
        }
        bool Interfaces.IXmlConverterService.ConvertXaml(ref string xaml)
        {
            return ConvertXaml(ref xaml);
        }
        Version Interfaces.IXmlConverterService.GetDocumentVersion(string filePath)
        {
            return GetDocumentVersion(filePath);
        }
        void Interfaces.IXmlConverterService.RegisterConverter(IXmlConverter xmlConverter)
        {
            RegisterConverter(xmlConverter);
        }
        Version Interfaces.IXmlConverterService.LastConverterVersion
        {
            get { return LastConverterVersion; }
        }
        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion
    }
}
