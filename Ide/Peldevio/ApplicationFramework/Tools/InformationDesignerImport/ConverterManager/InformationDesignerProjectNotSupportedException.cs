/*
 * Exception that carries an optional panel name, readable and settable through PanelName,
 * alongside the default base exception message.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class InformationDesignerProjectNotSupportedException : Exception
    {
        private string m_panelType;

        public string PanelName
        {
            get { return m_panelType; }
            set { m_panelType = value; }
        }

        public InformationDesignerProjectNotSupportedException() : base()
        {}

        /// <summary>
        /// The argument goes only to PanelName, not to the base constructor, so Message stays the
        /// default exception text.
        /// </summary>
        public InformationDesignerProjectNotSupportedException(string panelType)
            : base()
        {
            PanelName = panelType;
        }
    }
}
