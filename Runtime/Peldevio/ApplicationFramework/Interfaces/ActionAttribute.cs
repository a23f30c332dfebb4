/*
 * An attribute that marks a class or a method as an action and carries its metadata: editor type,
 * image, names, group, reference scope, object path provider, audit and target flags, support
 * levels and text resource location. All three constructors pass through the bool constructor, so
 * every instance starts with the same defaults before any named arguments are applied. Description
 * and EditorType are not stored; each read computes them from Name and EditorTypeName.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Marks a class or a service method as an action. Inherited = true lets subclasses of a marked
    /// class carry the same metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public class ActionAttribute : Attribute
    {
        private bool m_DefaultAction;
        private string m_EditorTypeName;
        private string m_Image;
        private string m_Name;
        private string m_ActionName;
        private string m_GroupName;
        private ReferenceType m_ReferenceType;
        /// <summary>
        /// Backs the ObjectPathProvider property, despite its name.
        /// </summary>
        private Type m_IndexerProvider;

        /// <summary>
        /// Chains to the bool constructor with false, so the action is not a default action.
        /// </summary>
        public ActionAttribute() : this(false)
        {
        }

        public ActionAttribute(bool defaultAction)
        {
            // These strings start empty rather than null. GroupName, FeatureType, SupportedTargets
            // and the text resource properties are not set here, so they stay null until a named
            // argument assigns them.
            m_EditorTypeName = string.Empty;
            m_Image = string.Empty;
            m_Name = string.Empty;
            m_ActionName = string.Empty;
            m_ReferenceType = ReferenceType.Global;
            m_IndexerProvider = null;
            ExplicitAuditTrail = false;
            TargetDeviceDependent = false;
            KeyPanelIsSupported = KeyPanelSupport.Undefined;
            HeadlessIsSupported = HeadlessSupport.Undefined;
            DefaultAction = defaultAction;
        }

        /// <summary>
        /// The form the alarm viewer's actions are marked with.
        /// </summary>
        public ActionAttribute(bool buildAndSortActionsForAlarmViewers, bool defaultAction = false) : this(defaultAction)
        {
            // The chained constructor has already applied all defaults, including DefaultAction,
            // before this flag is set.
            BuildAndSortActionsForAlarmViewers = buildAndSortActionsForAlarmViewers;
        }

        public bool BuildAndSortActionsForAlarmViewers { get; set; }

        public string GroupName
        {
            get
            {
                return m_GroupName;
            }
            
            set
            {
                m_GroupName = value;
            }
        }

        public bool DefaultAction
        {
            get
            {
                return m_DefaultAction;
            }

            set
            {
                m_DefaultAction = value;
            }
        }

        public Type FeatureType { set; get; }

        public string EditorTypeName
        {
            get
            {
                return m_EditorTypeName;
            }

            set
            {
                m_EditorTypeName = value;
            }
        }

        public string Image
        {
            get
            {
                return m_Image;
            }

            set
            {
                m_Image = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                m_Name = value;
            }
        }

        public string ActionName
        {
            get
            {
                return m_ActionName;
            }

            set
            {
                m_ActionName = value;
            }
        }

        public string Description
        {
            get
            {
                // Appends a fixed suffix to the stored name on each read, so Name "Open" gives
                // "OpenDescription"; there is no setter.
                return m_Name + "Description";
            }
        }

        public Type EditorType
        {
            get
            {
                // Resolved again on every read; Type.GetType returns null for a name it cannot
                // resolve, and types outside the calling assembly and the core library need an
                // assembly-qualified name.
                return Type.GetType(EditorTypeName);
            }
        }

        public ReferenceType ReferenceType
        {
            get
            {
                return m_ReferenceType;
            }

            set
            {
                m_ReferenceType = value;
            }
        }

        public Type ObjectPathProvider
        {
            get
            {
                return m_IndexerProvider;
            }

            set
            {
                m_IndexerProvider = value;
            }
        }

        public bool ExplicitAuditTrail { get; set; }

        public bool TargetDeviceDependent { get; set; }

        /// <summary>
        /// Null unless set through a named argument.
        /// </summary>
        public Core.Api.Platform.TargetPlatform[] SupportedTargets { get; set; }

        public KeyPanelSupport KeyPanelIsSupported { get; set; }

        public HeadlessSupport HeadlessIsSupported { get; set; }

        public bool IsAsync { get; set; }

        public string VNextMemberName { get; set; }

        /// <summary>Assembly and base name of the resources the action's texts are looked up in (else the IDE's texts).</summary>
        public string TextResourceAssembly { get; set; }

        public string TextResourceName { get; set; }
    }
}
