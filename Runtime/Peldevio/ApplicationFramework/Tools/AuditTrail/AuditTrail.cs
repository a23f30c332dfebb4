/*
 * Holds the audit trail settings (maximum size, cyclic or linear logging, suppressed action names)
 * as a designer component and passes log calls to an IAuditTrailService found lazily in the
 * service container. The constructor makes this instance the service's current audit trail, and
 * Dispose removes it only if it is still the one registered. Setters raise a property-changed
 * notification only when the stored value really changes. The explicit IAuditTrail members forward
 * to the public virtual properties, so overrides and notifications apply whichever way the
 * settings are reached.
 */
using System.ComponentModel;
using System.Collections.Generic;

using Core.Api.Service;
using Core.Component.Api.Instantiation;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// Class which represents the audit trail in design mode.
    /// </summary>
    [DesignerMetadata(typeof(Component), typeof(Peldevio.ApplicationFramework.Tools.AuditTrail.AuditTrail),
        AllowMultiple = false, Deletable = true, LoadOnStartup = false, Scriptable = false, SupportsHeadless = false)]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.AuditTrail.AuditTrailRootDesigner, ToolsIde",
        "System.ComponentModel.Design.IRootDesigner")]
    [DesignerPresentation("Functions", "AuditTrailFunctionDisplayName",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/AuditTrail_32x32.png",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/AuditTrailNew_32x32.png",
        "\uE473",
        null,
        null,
        null,
         null)]
    [NotRenamable]
    [CustomTypeCodeDomSerializerOptions(true)]
	[DesignerRuntimeInstantiation(true, true, "AuditTrail", null)]
    public class AuditTrail : DesignerItemBase, IAuditTrail
    {
        #region Private Fields

        /// <summary>
        /// Cached service reference, filled on the first read of AuditTrailService; it stays null
        /// while the lookup returns nothing, so the lookup is retried on each later access.
        /// </summary>
        private IAuditTrailService s_AuditTrailService;
        /// <summary>
        /// Starts at 1 until the designer or a caller assigns another size.
        /// </summary>
        private int m_MaxSize = 1;
        /// <summary>
        /// Starts as true, which matches the PeldevioDefaultValue(true) on CyclicLogging.
        /// </summary>
        private bool m_CyclicLogging = true;
        /// <summary>
        /// Left null until the getter first runs, which then creates an empty list.
        /// </summary>
        private IList<string> m_SuppressedLogActionNameList = null;
        #endregion

        /// <summary>
        /// Registering in the constructor means the most recently built AuditTrail replaces any
        /// earlier one held by the service.
        /// </summary>
        public AuditTrail()
        {
            if (AuditTrailService != null)
                AuditTrailService.AuditTrail = this;
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibilityAttribute(PeldevioDesignerSerializationVisibility.Content)]
        [ForceProjectSerialization]
        public IList<string> SuppressedLogActionNameList
        {
            get
            {
                // Lazy creation means the getter never returns null. If null is assigned through
                // the setter, the next read puts a fresh empty list in its place.
                if (m_SuppressedLogActionNameList == null)
                    m_SuppressedLogActionNameList = new List<string>();
                return m_SuppressedLogActionNameList;
            }
            set
            {
                // This is a reference comparison, so assigning the same list instance is ignored,
                // and adding or removing items in place raises no change notification.
                if (m_SuppressedLogActionNameList == value)
                    return;
                m_SuppressedLogActionNameList = value;
                FirePropertyChanged("SuppressedLogActionNameList");
            }
        }

        /// <summary>
        /// Gets or sets the maximum size of the audit trail database.
        /// </summary>
        [PeldevioDisplayName("Property_MaxSize")]
        public virtual int MaxSize
        {
            get { return m_MaxSize; }
            set
            {
                if (m_MaxSize == value)
                    return;
                m_MaxSize = value;
                FirePropertyChanged("MaxSize");   
            }
        }

        /// <summary>
        /// Gets or sets a value that determines if the audit trail database is cyclic or linear.
        /// </summary>
        [PeldevioDisplayName("Property_CyclicLogging")]
        [PeldevioDefaultValue(true)]
        public virtual bool CyclicLogging
        {
            get { return m_CyclicLogging; }
            set
            {
                if (m_CyclicLogging == value)
                    return;
                m_CyclicLogging = value;
                FirePropertyChanged("CyclicLogging");   
            }
        }

        /// <summary>
        /// Marked read-only for the designer; both accessors pass straight through to the base
        /// Name.
        /// </summary>
        [PeldevioReadOnly(true)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// If no service is available, the entry is dropped silently. The last argument is always
        /// an empty string, and SuppressedLogActionNameList is not consulted here.
        /// </summary>
        public void Log(string objectName, string eventName, string action, string actionObjectName)
        {
            if (AuditTrailService != null)
                AuditTrailService.LogAction(objectName, eventName, action, actionObjectName, string.Empty);
        }

        /// <summary>
        /// Disposes the audit trail object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The identity check stops an older instance that is being disposed from
                // unregistering a newer audit trail that has since taken its place.
                if (AuditTrailService != null && AuditTrailService.AuditTrail == this)
                    AuditTrailService.AuditTrail = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the audit trail service.
        /// </summary>
        private IAuditTrailService AuditTrailService
        {
            // The ?? operator keeps only a non-null result, so a failed lookup is not cached.
            get { return s_AuditTrailService ?? (s_AuditTrailService = ServiceContainerCF.GetServiceSafe<IAuditTrailService>()); }
        }

        #region IAuditTrail Members

        /// <summary>
        /// Forwarding to the virtual property keeps overrides and the change notification in effect
        /// when the value is set through the interface.
        /// </summary>
        int IAuditTrail.MaxSize
        {
            get { return MaxSize; }
            set { MaxSize = value; }
        }

        bool IAuditTrail.CyclicLogging
        {
            get { return CyclicLogging; }
            set { CyclicLogging = value;}
        }

        /// <summary>
        /// The interface exposes only a getter, so callers can change the list's contents but can
        /// replace the list only through the public property.
        /// </summary>
        IList<string> IAuditTrail.SuppressedLogActionNameList
        {
            get { return SuppressedLogActionNameList; }
        }
        #endregion
    }
}
