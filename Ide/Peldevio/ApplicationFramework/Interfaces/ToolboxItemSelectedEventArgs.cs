/*
 * Event data carrying the selected toolbox item, fixed at construction; the constructor does not
 * check for null.
 */
using System;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class ToolboxItemSelectedEventArgs : EventArgs
    {
        #region Private Members

        private readonly ToolboxItem m_ToolboxItem;

        #endregion
        #region Constructors

        public ToolboxItemSelectedEventArgs(ToolboxItem toolboxItem)
        {
            m_ToolboxItem = toolboxItem;
        }

        #endregion
        #region Public Properties

        public ToolboxItem ToolboxItem
        {
            get { return m_ToolboxItem; }
        }

        #endregion
    }
}
