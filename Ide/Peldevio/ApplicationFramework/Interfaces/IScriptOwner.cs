using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An object that owns script text and a script file and can open the editor on them.
    /// </summary>
    public interface IScriptOwner // defined in Interfaces to prevent a cyclic dependency between Interfaces and Components
    {
        #region Methods

        void ShowEditor();

        /// <summary>
        /// Opens the editor at a line in the given file.
        /// </summary>
        void ShowEditor(int line, string filePath);

        #endregion

        /// <summary>
        /// Raised when the script text changes.
        /// </summary>
        event System.EventHandler ScriptTextChanged;

        #region Properties

        string ScriptFile { get; }

        string ScriptText { get; set; }

        // IEventBindingService is internal BindingElement Event Service
        IEventBindingService EventBindingService { get; }

        #endregion
    }
}
