using System;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.ContextMenu
{
    /// <summary>
    /// Represents a Command that may be executed by the client.
    /// </summary>
    public class MenuCommand : IMenuCommand
    {
        protected string m_Text;
        protected bool m_Enabled = true;
        /// <summary>
        /// Flags default to enabled, uncheckable and unchecked until a caller sets them.
        /// </summary>
        private bool m_IsCheckable = false;  // determines if the command supports checkable
        private bool m_IsChecked = false;
        protected IProjectItem m_ProjectItem;  // The project item the command belongs to
        private ICommand m_Command;  // determines the command invoked when selected

        /// <summary>
        /// Constructor for derived types that set their own state
        /// </summary>
        internal MenuCommand() { }

        /// <summary>
        /// Create a command with the given text and no command
        /// </summary>
        internal MenuCommand(string str)
            : this(str, null)
        {
        }
        /// <summary>
        /// Create a <see cref="MenuCommand"/>
        /// </summary>
        /// <param name="text"></param>
        /// <param name="command"></param>
        internal MenuCommand(string text, ICommand command)
            : this(text, command, null)
        {
        }
        /// <summary>
        /// Create a <see cref="MenuCommand"/>
        /// </summary>
        /// <param name="text"></param>
        /// <param name="command"></param>
        /// <param name="projectItem"></param>
        internal MenuCommand(string text, ICommand command, IProjectItem projectItem)
        {
            m_Text = text;
            m_ProjectItem = projectItem;
            // Assigned through the virtual property, so a derived override of Command runs here,
            // before the derived constructor body.
            this.Command = command;
        }

        public IProjectItem ProjectItem
        {
            get
            {
                return m_ProjectItem;
            }
            set
            {
                m_ProjectItem = value;
            }
        }

        /// <summary>
        /// returns a separator item
        /// </summary>
        public static IMenuCommand Separator
        {
            get
            {
                return new MenuCommand(string.Empty);
            }
        }

        /// <summary>
        /// Virtual so derived types can supply the command. The setter stores null without
        /// complaint, as separators rely on.
        /// </summary>
        public virtual ICommand Command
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

        public System.ComponentModel.Design.CommandID MenuCommandID { get; set; }

        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
            }
        }

        public bool IsChecked
        {
            get
            {
                return m_IsChecked;
            }
            set
            {
                m_IsChecked = value;
            }
        }

        public bool IsCheckable
        {
            get
            {
                return m_IsCheckable;
            }
            set
            {
                m_IsCheckable = value;
            }
        }

        public event EventHandler CommandInvoked;
        /// <summary>
        /// Passes the caller's sender and arguments through unchanged, so listeners see the
        /// original source rather than this entry. With no listeners attached, the call does
        /// nothing.
        /// </summary>
        public void CommandEventHandler(object sender, EventArgs e)
        {
            if (CommandInvoked != null)
            {
                CommandInvoked(sender, e);
            }
        }
    }
}
