using System;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// Class which is used to represent an audit trail action.
    /// </summary>
    [Serializable]
    public class AuditTrailActionInfo : IAuditTrailActionInfo 
    {
        #region Private Fields

        private readonly string m_Name;
        private readonly string m_ActionName;
        private bool m_Log;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditTrailActionInfo"/> class.
        /// </summary>
        public AuditTrailActionInfo()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AuditTrailActionInfo"/> class.
        /// </summary>
        /// <param name="name">The name that is used to show the action.</param>
        /// <param name="actionName">The name of the action.</param>
        /// <param name="log">if set to <c>true</c> the action is logged.</param>
        public AuditTrailActionInfo(string name, string actionName, bool log)
            : this()
        {
            m_Name = name;
            m_ActionName = actionName;
            m_Log = log;
        }

        #region IAuditTrailActionInfo Members

        /// <summary>
        /// Gets the display name of the action.
        /// </summary>
        /// <value>The display name of the action.</value>
        [PeldevioDisplayName("Property_Name")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Gets the name of the action.
        /// </summary>
        /// <value>The name of the action.</value>
        [PeldevioDisplayName("Property_ActionName")]
        public virtual string ActionName
        {
            get
            {
                return m_ActionName;
            }
        }

        /// <summary>
        /// Gets or sets if the action should be logged in the audit trail.
        /// </summary>
        /// <value><c>true</c> if the action should be logged in the audit trail; otherwise, <c>false</c>.</value>
        [PeldevioDisplayName("Property_LogToAuditTrail")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual bool LogToAuditTrail
        {
            get
            {
                return m_Log;
            }
            set
            {
                m_Log = value;
            }
        }

        string IAuditTrailActionInfo.Name
        {
            get { return Name; }
        }

        string IAuditTrailActionInfo.ActionName
        {
            get { return ActionName; }
        }

        bool IAuditTrailActionInfo.LogToAuditTrail
        {
            get { return LogToAuditTrail; }
            set { LogToAuditTrail = value; }
        }
        #endregion
    }

}
