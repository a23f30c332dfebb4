using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Script editor hosted as a Windows Forms control, which is returned by Control.
    /// </summary>
    public interface IScriptEditor  // defined in Interfaces to prevent a cyclic dependency between Interfaces and Components
    {
        #region Methods

        void MoveFileEnd();

        void UpdateEditor();

        /// <summary>
        /// Shows the editor at the given line.
        /// </summary>
        void Show(int line);

        #endregion

        #region Properties

        string ScriptText { get; set; }

        IScriptOwner ScriptOwner { get; }

        #endregion

        #region Control

        Control Control { get; }

        #endregion

        void Undo();

        void Redo();
    }
}
