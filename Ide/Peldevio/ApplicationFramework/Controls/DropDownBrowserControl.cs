using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// The drop-down of a property editor: a tree to choose from and, below it, a link label that
    /// describes the choice. Subclasses fill the tree, keep the chosen value in Value and end the
    /// selection with FireSelectionDone.
    /// </summary>
    public class DropDownBrowserControl : UserControl, ISelection
    {
        protected TreeView m_TreeView;
        protected LinkLabel m_LinkLabel;

        public DropDownBrowserControl()
        {
            m_TreeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            m_LinkLabel = new LinkLabel { Dock = DockStyle.Bottom, AutoSize = false };
            SuspendLayout();
            Controls.Add(m_TreeView);
            Controls.Add(m_LinkLabel);
            ResumeLayout(false);
        }

        /// <summary>The text shown below the tree.</summary>
        public string Description
        {
            get => m_LinkLabel.Text;
            set => m_LinkLabel.Text = value;
        }

        /// <summary>The text to show when nothing in the tree is pointed at.</summary>
        public string DefaultDescription { get; set; }

        public virtual string Value { get; set; }

        public event EventHandler SelectionDone;

        protected void FireSelectionDone()
        {
            SelectionDone?.Invoke(this, EventArgs.Empty);
        }
    }
}
