using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.ProjectTarget;


namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the Designer document.
    /// </summary>
    public interface IDesignerDocument
    {
        /// <summary>
        /// Creates a new designer of the given type inside this document. The type should be one
        /// the designer host can instantiate.
        /// </summary>
        void CreateNewDesigner(Type designerType);

        /// <summary>
        /// Gets the view for this designer.
        /// </summary>
        FrameworkElement View { get; }
        
        /// <summary>
        /// Get the designer host for this designer document.
        /// </summary>
        IDesignerHost DesignerHost { get; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <returns>The name of the file.</returns>
        string Filename { get; set; }

        /// <summary>
        /// Gets an array of file dependencies for the specified file.
        /// </summary>
        /// <returns>An array of file dependencies for the specified file.</returns>
        string[] FileDependencies { get; }

        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        /// <value>The name of the document.</value>
        string Name { get; set; }
       
        /// <summary>
        /// Method for activating the view.
        /// </summary>
        void ActivateView();

        /// <summary>
        /// Method for deactivating the view.
        /// </summary>
        void DeactivateView();

        /// <summary>
        /// Saves the current designer to the specified file.
        /// </summary>
        void Save();

        /// <summary>
        /// Saves the current designer to the specified file.
        /// </summary>
        /// <param name="filename">The file.</param>
        void Save(string filename);

        /// <summary>
        /// Saves the designer resources to the specified file.
        /// </summary>
        /// <param name="filename">The file.</param>
        void SaveResources(string filename);

        /// <summary>
        /// Loads the current file.
        /// </summary>
        void Load();

        /// <summary>
        /// Loads the specified file.
        /// </summary>
        /// <param name="filename">The file.</param>
        void Load(string filename);

        /// <summary>
        /// Loads the resources for the designer.
        /// </summary>
        /// <param name="filename">The file.</param>
        void LoadResources(string filename);

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="filename">The file.</param>
        void Delete(string filename);

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets or sets the generated executable.
        /// </summary>
        /// <value>The executable.</value>
        string Executable { get; set; }

        /// <summary>
        /// Writes the C sharp code to file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="target">The target to generate the codecodde for.</param>
        void WriteCSharpCodeToFile(string filename, ITarget target);

        /// <summary>
        /// Gets / sets the script text for this designer.
        /// </summary>
        string ScriptText { get; set; }

        /// <summary>
        /// Gets the parent service container. Contains GlobalServiceProvider.
        /// </summary>
        IServiceContainer ParentServiceContainer { get; }
    }
}
