namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using global::System;
    using global::System.Linq;
    using global::System.Xml.Linq;
    using global::Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// To force custom conversion when a project is opened
    /// -Set flag IsDirty to TRUE
    /// -Save the project
    /// </summary>
    [XmlConverterVersion("2.20.817")]
    internal class SetDirtyAndSaveScreenDesignProjectItemsConverter : XamlConverter
    {
        #region Private Fields

        private readonly ILazy<IProjectManager> projectManager;
        #endregion // Private Fields

        #region Constructors

        public SetDirtyAndSaveScreenDesignProjectItemsConverter(ILazy<IProjectManager> projectManager)
        {
            this.projectManager = projectManager;
        }
        #endregion // Constructors

        #region Protected Methods

        /// <inheritdoc cref="Converter.ConvertProject(string, XDocument)" />
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // The screens cannot be saved while the project file is still being converted, so the
            // work waits until the project has loaded.
            IProjectManager manager = projectManager.Value;
            manager.ProjectLoaded += SetDirtyAndSaveProject;
            // Nothing in this file changes, so false keeps the file from being written back.
            return false;
        }
        #endregion // Protected Methods

        #region Private Methods

        /// <summary>
        /// Marks every screen designer item of the loaded project as dirty and saves it.
        /// </summary>
        /// <param name="sender">The project manager that loaded the project.</param>
        /// <param name="e">The event arguments.</param>
        private static void SetDirtyAndSaveProject(object sender, EventArgs e)
        {
            // The handler is static, so the manager is taken from the sender rather than from a
            // field.
            var manager = sender as IProjectManager;
            if (manager == null)
            {
                return;
            }

            // Unsubscribing first makes the save run for one load only, not for every project
            // opened later.
            manager.ProjectLoaded -= SetDirtyAndSaveProject;

            foreach (var screenItem in manager.Project.GetDesignerProjectItems().OfType<IScreenDesignerProjectItem>())
            {
                // Marking the item dirty makes Save write it even though the user changed nothing.
                screenItem.DesignerHost.SetDirty();
                screenItem.Save();
            }
        }
        #endregion // Private Methods
    }
}
