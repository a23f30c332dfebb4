namespace Core.Component.Engine.Design
{
    using System;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Windows;

    /// <summary>
    /// Interface definition <see cref="IDesignerDocument"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This is a wrapper for the DesignerHost class. The one facilitated by the Framework only includes Document Contents as IComponents but is missing document content as MenuItems or ToolbarItems in Microsoft Visual Studio
    /// </para>
    /// <para>
    /// [Initial Coding]
    /// </para>
    /// </remarks>
    public interface IDesignerDocument
    {
        /// <summary>
        /// Creates the new designer.
        /// </summary>
        /// <param name="designerType">Type of the designer.</param>
        void CreateNewDesigner(Type designerType);


        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        FrameworkElement View { get; }


        /// <summary>
        /// Gets the designer host.
        /// </summary>
        /// <value>The designer host.</value>
        IDesignerHost DesignerHost { get; }


        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        string FileName { get; set; }


        /// <summary>
        /// Gets the file dependencies.
        /// </summary>
        /// <value>The file dependencies.</value>
        string[] FileDependencies { get; }


        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }


        /// <summary>
        /// Activates the view.
        /// </summary>
        void ActivateView();

        /// <summary>
        /// Deactivates the view.
        /// </summary>
        void DeactivateView();

        /// <summary>
        /// Saves the document.
        /// </summary>
        void Save();

        /// <summary>
        /// Saves the document.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void Save(string fileName);

        /// <summary>
        /// Loads the document.
        /// </summary>
        void Load();

        /// <summary>
        /// Loads the document.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void Load(string fileName);

        /// <summary>
        /// Deletes the document.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void Delete(string fileName);

        /// <summary>
        /// Closes the document.
        /// </summary>
        void Close();


        /// <summary>
        /// Gets or sets the name of the Executable file for this document. This is used to specify that this document is part of a Assembly Developer.
        /// </summary>
        /// <value>The name of the Executable file used for this document.</value>
        string Executable { get; set; }


        /// <summary>
        /// Writes the C sharp code to file name for embedded script documents and Assembly Developer executables.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void WriteCSharpCodeToFile(string fileName);

        /// <summary>
        /// Gets or sets the script text for embedded script documents.
        /// </summary>
        /// <value>The script text.</value>
        string ScriptText { get; set; }

        /// <summary>
        /// Raised when <see cref="ScriptText"/> has been set.
        /// </summary>
        event EventHandler ScriptTextChanged;


        /// <summary>
        /// Gets the parent service container.
        /// </summary>
        /// <value>The parent service container.</value>
        IServiceContainer ParentServiceContainer { get; }
    }
}
