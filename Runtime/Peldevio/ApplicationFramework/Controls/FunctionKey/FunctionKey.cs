/*
 * Represents one keyboard key as a designer component whose KeyDown and KeyUp handlers can be
 * attached and later raised by a caller through IFunctionKey. The key code drives the display name
 * and, once a screen name is set, the component name in the form screen_key. Attaching or
 * detaching through the public events recomputes two connected flags that callers can read before
 * firing. Security groups are kept as flags in SecurityProperties and turned into group objects
 * through the security service. BeginInit and EndInit bracket deserialization so the name is not
 * rewritten until loading finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Controls.FunctionKey
{
    /// <summary>
    /// Implements IFunctionKey, IComponent and ISupportInitialize explicitly, mostly forwarding to
    /// the class's own members so the interface and the designer see the same state.
    /// </summary>
    [NotRenamable]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ActionsPropertyPageTitle")]
    [ElementHelperExcludeGroupsFromFullName]
    public class FunctionKey : DesignerItemBase, Interfaces.IFunctionKey, IComponent, ISupportInitialize
    {
        /// <summary>
        /// Composite format for the component name: screen name first, then the display name,
        /// joined by an underscore.
        /// </summary>
        private const string FUNCTIONKEYPREFIX = "{0}_{1}";
        private Keys m_keyCode;
        private bool m_functionKeyDownConnected;
        private bool m_functionKeyUpConnected;
        /// <summary>
        /// False between BeginInit and EndInit, and also after the constructor that only takes a
        /// security service; UpdateName leaves the name alone while it is false.
        /// </summary>
        private bool m_bInitialized;
        private string m_screenName;
        /// <summary>
        /// Read only by the SecurityGroups getter, to turn the stored flags into group objects.
        /// </summary>
        private readonly ISecurityServiceCF m_security;
        /// <summary>
        /// Backing delegates shared by the public events and the IFunctionKey events; a null value
        /// means no handler is attached.
        /// </summary>
        private event EventHandler FunctionKeyDown;
        private event EventHandler FunctionKeyUp;
        private IComponent m_owner;
        private SecurityPropertiesCF m_securityProperties;
        /// <summary>
        /// Key state held for callers of IFunctionKey; nothing in this class reads or changes it on
        /// its own.
        /// </summary>
        private bool isDown;
        private bool waitingForRealKeyUp;
        private IContainer components;

        /// <summary>
        /// Resolves the security service from the service container, then creates the component
        /// container and fresh security properties and marks the key initialized, so later
        /// screen-name changes rename it at once.
        /// </summary>
        public FunctionKey()
            : this(Core.Api.Service.ServiceContainerCF.GetService<ISecurityServiceCF>())
        {
            this.InitializeComponent();
            m_functionKeyDownConnected = false;
            m_functionKeyUpConnected = false;
            m_bInitialized = true;
            this.SecurityProperties = new SecurityPropertiesCF();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the key is already initialized when the
        /// name is set; the name becomes just the key text, e.g. Keys.F5 gives F5.
        /// </summary>
        public FunctionKey(Keys keycode)
            : this()
        {
            m_keyCode = keycode;
            this.Name = FunctionKeyName;
        }

        /// <summary>
        /// Stores only the service: no container or security properties are created and
        /// m_bInitialized stays false; the parameterless constructor adds those after chaining
        /// here.
        /// </summary>
        public FunctionKey(ISecurityServiceCF securityServiceCF)
        {
            m_security = securityServiceCF;
        }

        /// <summary>
        /// Assigned only through IFunctionKey.Owner in this class and handed to the base as Parent.
        /// </summary>
        protected virtual IComponent Owner
        {
            get
            {
                return this.m_owner;
            }
            set
            {
                m_owner = value;
            }
        }

        public SecurityPropertiesCF SecurityProperties
        {
            get
            {
                return m_securityProperties;
            }
            set
            {
                m_securityProperties = value;
            }
        }

        /// <summary>
        /// With a screen name set, renames the key, e.g. screen Main with KeyCode F1 gives Main_F1;
        /// with no screen name the existing name is kept.
        /// </summary>
        public void UpdateName()
        {
            if (m_bInitialized) // do not overwrite name during deserialization
                if (string.IsNullOrEmpty(m_screenName))
                {
                    // key is not on a screen, name will just be FunctionKeyName
                }
                else
                {
                    this.Name = string.Format(FUNCTIONKEYPREFIX, m_screenName, DisplayName);
                }
        }

        /// <summary>
        /// The getter ignores what the setter stored in the base and always returns the key text.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return this.FunctionKeyName;
            }
            set
            {
                base.DisplayName = value;
            }

        }

        protected override object Parent
        {
            get
            {
                return this.Owner;
            }
        }

        protected virtual string ScreenName
        {
            get
            {
                return m_screenName;
            }
            set
            {
                m_screenName = value;
                // Renaming here keeps the name in step with the screen, but only outside a
                // BeginInit/EndInit bracket.
                UpdateName();
            }
        }

        [SupportMultiEdit(false)]
        [PeldevioBrowsable(false)]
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
        /// Every add or remove here recomputes both connected flags from the current handler lists.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioMappedCFEvent("KeyDown")]
        public event EventHandler KeyDown
        {
            add
            {
                this.FunctionKeyDown += value;
                DeteremineKeyIsBeingUsed();
            }
            remove
            {
                this.FunctionKeyDown -= value;
                DeteremineKeyIsBeingUsed();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioMappedCFEvent("KeyUp")]
        public event EventHandler KeyUp
        {
            add
            {
                this.FunctionKeyUp += value;
                DeteremineKeyIsBeingUsed();
            }
            remove
            {
                this.FunctionKeyUp -= value;
                DeteremineKeyIsBeingUsed();
            }
        }

        /// <summary>
        /// Derives both flags from whether each delegate is null, so after the last handler is
        /// removed the flag drops back to false.
        /// </summary>
        private void DeteremineKeyIsBeingUsed()
        {
            this.m_functionKeyDownConnected = false;
            this.m_functionKeyUpConnected = false;

            if (this.FunctionKeyDown != null)
                this.m_functionKeyDownConnected = true;

            if (this.FunctionKeyUp != null)
                this.m_functionKeyUpConnected = true;
        }

        /// <summary>
        /// Gets or sets a value indicating the key for this key event.
        /// </summary>
        /// <value>A <see cref="Keys"/> value indicating the key for this key event.</value>
        [PeldevioBrowsable(false)]
        public virtual Keys KeyCode
        {
            get
            {
                return m_keyCode;
            }
            set
            {
                m_keyCode = value;
            }
        }

        [PeldevioBrowsable(false)]
        public virtual bool IsFunctionKeyDownConnected
        {
            get { return m_functionKeyDownConnected; }
        }

        [PeldevioBrowsable(false)]
        public virtual bool IsFunctionKeyUpConnected
        {
            get { return m_functionKeyUpConnected; }
        }

        private void FireFunctionKeyDown()
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot lead to invoking null; handlers receive a null sender and empty
            // args.
            EventHandler functionKey = this.FunctionKeyDown;
            if (functionKey == null)
                return;
            functionKey(null, EventArgs.Empty);
        }

        private void FireFunctionKeyUp()
        {
            EventHandler functionKeyUp = this.FunctionKeyUp;
            if (functionKeyUp == null)
                return;
            functionKeyUp(null, EventArgs.Empty);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDisplayName("Property_FunctionKeyName")]
        [PeldevioReadOnly(true)]
        [SupportMultiEdit(false)]
        virtual public string FunctionKeyName
        {
            // Derived from the key code on every read, e.g. Keys.F10 gives F10; there is no
            // setter.
            get { return this.KeyCode.ToString(); }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected IList<ISecurityGroup> SecurityGroups
        {
            get
            {
                // Translates the stored flag value into group objects through the security
                // service.
                return this.m_security.GetSecurityGroups(SecurityProperties.SecurityGroups);
            }
            set
            {
                // Clears to None first so the result holds only the groups in value; an empty list
                // leaves None, and a null list throws when enumerated.
                this.SecurityProperties.SecurityGroups = Peldevio.ApplicationFramework.Interfaces.SecurityGroups.None;
                foreach (ISecurityGroup securityGroup in value)
                    this.SecurityProperties.SecurityGroups = SecurityGroup.FlagGroup(SecurityProperties.SecurityGroups, securityGroup.Group);

                // Once the flags are rebuilt, the security properties are told to refresh and a
                // change notification is raised for SecurityGroups.
                this.SecurityProperties.UpdateSecurityGroupsRequired();
                FirePropertyChanged("SecurityGroups");
            }
        }

        protected bool IsDown
        {
            get { return isDown; }
            set { isDown = value; }
        }

        protected bool WaitingForRealKeyUp
        {
            get { return waitingForRealKeyUp; }
            set { waitingForRealKeyUp = value; }
        }

        // -- IFunctionKey
        Keys IFunctionKey.KeyCode
        {
            get
            {
                return this.KeyCode;
            }
            set
            {
                this.KeyCode = value;
            }
        }

        string IFunctionKey.ScreenName
        {
            get
            {
                return this.ScreenName;
            }
            set
            {
                this.ScreenName = value;
            }
        }

        string IFunctionKey.Name
        {
            get
            {
                return this.Name;
            }
        }

        [SupportMultiEdit(false)]
        string IFunctionKey.FunctionKeyName
        {
            get
            {
                return this.FunctionKeyName;
            }
        }

        string IFunctionKey.ActionName
        {
            get
            {
                return base.ActionName;
            }
            set
            {
                base.ActionName = value;
            }
        }

        /// <summary>
        /// These bypass DeteremineKeyIsBeingUsed, so IsFunctionKeyDownConnected and
        /// IsFunctionKeyUpConnected only reflect handlers added through the public events.
        /// </summary>
        event EventHandler IFunctionKey.KeyDown
        {
            add
            {
                this.FunctionKeyDown += value;
            }
            remove
            {
                this.FunctionKeyDown -= value;
            }
        }

        event EventHandler IFunctionKey.KeyUp
        {
            add
            {
                this.FunctionKeyUp += value;
            }
            remove
            {
                this.FunctionKeyUp -= value;
            }
        }

        void IFunctionKey.FireFunctionKeyDown()
        {
            this.FireFunctionKeyDown();
        }

        void IFunctionKey.FireFunctionKeyUp()
        {
            this.FireFunctionKeyUp();
        }

        bool IFunctionKey.IsFunctionKeyDownConnected
        {
            get { return IsFunctionKeyDownConnected; }
        }

        bool IFunctionKey.IsFunctionKeyUpConnected
        {
            get { return IsFunctionKeyUpConnected; }
        }


        IComponent IFunctionKey.Owner
        {
            set
            {
                this.Owner = value;
            }
        }

        ISecurityPropertiesCF IFunctionKey.SecurityProperties
        {
            get
            {
                return this.SecurityProperties;
            }
            set
            {
                // The cast throws InvalidCastException for any implementation other than
                // SecurityPropertiesCF.
                SecurityProperties = (SecurityPropertiesCF)value;
            }
        }

        IList<ISecurityGroup> IFunctionKey.SecurityGroups
        {
            get
            {
                return this.SecurityGroups;
            }
            set
            {
                this.SecurityGroups = value;
            }
        }

        bool IFunctionKey.IsDown
        {
            get { return IsDown; }
            set { IsDown = value; }
        }

        bool IFunctionKey.WaitingForRealKeyUp
        {
            get { return WaitingForRealKeyUp; }
            set { WaitingForRealKeyUp = value; }
        }

        // -- IComponent

        event System.EventHandler IComponent.Disposed
        {
            add { this.Disposed += value; }
            remove { this.Disposed -= value; }
        }

        ISite IComponent.Site
        {
            get
            {
                return this.Site;
            }
            set
            {
                this.Site = value;
            }
        }

        // -- IDisposable

        void IDisposable.Dispose()
        {
            base.Dispose();
        }

        // -- initialize component

        void ISupportInitialize.BeginInit()
        {
            // Suspends renaming while properties are loaded so a screen name set mid-load does not
            // overwrite the saved name.
            this.m_bInitialized = false;
        }

        void ISupportInitialize.EndInit()
        {
            this.m_bInitialized = true;
            // Applies the pending name once loading is done, using the screen name and key code as
            // they now stand.
            UpdateName();
        }

        protected override void Dispose(bool disposing)
        {
            // components is null when only the security-service constructor ran, hence the check
            // before disposing it.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose(bool) releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
        }

        /// <summary>
        /// The first part of a function key's security cross reference target ("SecurityProperties.…").
        /// </summary>
        public const string SecurityPropertiesElementName = "SecurityProperties";
    }
}
