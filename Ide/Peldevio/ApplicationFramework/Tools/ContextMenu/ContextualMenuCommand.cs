/*
 * Wraps a typed DelegateCommand as a context-menu entry, reusing MenuCommand's text and
 * project-item state.
 */
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ContextMenu
{
    /// <summary>
    /// represents a command that can be invoked
    /// </summary>
    public class ContextualMenuCommand<T> : MenuCommand
    {
        DelegateCommand<T> m_Command;
        /// <summary>
        /// Hides rather than overrides the base Command, so reading Command through a MenuCommand
        /// or IMenuCommand reference returns the base field, which this constructor leaves unset.
        /// </summary>
        public new DelegateCommand<T> Command
        {
            get
            {
                return m_Command;
            }
            set
            {
                m_Command = value;
            }
        }
        /// <summary>
        /// Runs the parameterless base constructor, so Enabled starts true.
        /// </summary>
        internal ContextualMenuCommand(string text, DelegateCommand<T> command, IProjectItem projectItem)
        {
            m_Text = text;
            this.Command = command;
            m_ProjectItem = projectItem;
        }
    }
}
