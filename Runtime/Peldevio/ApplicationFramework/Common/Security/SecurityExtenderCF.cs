using System.ComponentModel;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;

namespace Peldevio.ApplicationFramework.Common.Security
{
    /// <summary>
    /// Security extender, to add access Permissions to control.
    /// </summary>
    public class SecurityExtenderCF : ISecurityExtenderCF
    {
        #region Private Members
        /// <summary>
        /// Security Extender dictionary for controls.
        /// </summary>
        protected System.Collections.Generic.Dictionary<IComponent, SecurityGroups> m_SecurityGroups;
        protected System.Collections.Generic.Dictionary<IComponent, VisibilityModes> m_VisibilityModes;
        private static readonly ILazy<ISecurityServiceCF> _StaticSecurityService;
        private string m_name;
        #endregion

        #region Constructors/Destructor/Dispose
        /// <summary>
        /// Constructor.
        /// </summary>
        public SecurityExtenderCF()
        {
            m_SecurityGroups = new System.Collections.Generic.Dictionary<IComponent, SecurityGroups>();
            m_VisibilityModes = new System.Collections.Generic.Dictionary<IComponent, VisibilityModes>();
        }

        static SecurityExtenderCF()
        {
            _StaticSecurityService = ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>();
        }     
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [SupportMultiEdit(false)]
        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Gets the control Security Groups.
        /// </summary>
        /// <param name="component">Component to get the SecurityGroups for.</param>
        /// <returns>SecurityGroups associated with control.</returns>
        protected SecurityGroups GetSecurityGroupsForControl(IComponent component)
        {
            return m_SecurityGroups.ContainsKey(component) ? m_SecurityGroups[component] : SecurityGroups.None;
        }

        /// <summary>
        /// Sets the Security groups required for the control.
        /// </summary>
        /// <param name="component">Component associated with security group.</param>
        /// <param name="value">SecurityGroups to be associtated with the component.</param>
        protected void SetSecurityGroupsRequired(IComponent component, SecurityGroups value)
        {
            if (value == SecurityGroups.None)
            {
                m_SecurityGroups.Remove(component);
            }
            else
            {
                m_SecurityGroups[component] = value;
            }
        }

        /// <summary>
        /// Gets the visibility mode for the control.
        /// </summary>
        /// <param name="component">Component associated with the visibility mode.</param>
        /// <returns>The VisibilityMode associted with the component.</returns>
        protected VisibilityModes GetVisibilityModeForControl(IComponent component)
        {
            return m_VisibilityModes.ContainsKey(component) ? m_VisibilityModes[component] : VisibilityModes.DoNotChangeWhenAccessDenied;
        }

        /// <summary>
        /// Sets the action to take on plant startup, if security group access is demied.
        /// </summary>
        /// <param name="component">Component to set the visibility for.</param>
        /// <param name="value">VisibilityMode setting.</param>
        protected void SetVisibilityOnAccessDenied(IComponent component, VisibilityModes value)
        {
            if (value == 0)
            {
                m_VisibilityModes.Remove(component);
            }
            else
            {
                m_VisibilityModes[component] = value;
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Static method to register a security extender object with a container.
        /// </summary>
        /// <param name="component">Component to register the Security Extender for.</param>
        /// <param name="securityExtender">SecurityExtender to register with the Security Service.</param>
        /// <returns>True upon success, otherwise false.</returns>
        public static bool RegisterSecurityExtender(Component component, ISecurityExtenderCF securityExtender)
        {
            _StaticSecurityService.Value.AddSecurityExtender(component, securityExtender);
            return true;
        }

        /// <summary>
        /// Static method to un-register a security extender object.
        /// </summary>
        /// <param name="control">The Control to UnRegister Security for. </param>
        public static void UnRegisterSecurityExtender(Control control)
        {
            _StaticSecurityService.Value.RemoveSecurityExtender(control);
        }       
        #endregion

        #region ISecurityExtender Implmentation
        SecurityGroups ISecurityExtenderCF.GetSecurityGroups(IComponent component)
        {
            return GetSecurityGroupsForControl(component);
        }

        VisibilityModes ISecurityExtenderCF.GetVisibilityMode(IComponent component)
        {
            return GetVisibilityModeForControl(component);
        }

        void ISecurityExtenderCF.SetSecurityGroupsRequired(IComponent component, SecurityGroups value)
        {
            SetSecurityGroupsRequired(component, value);
        }

        void ISecurityExtenderCF.SetVisibilityOnAccessDenied(IComponent component, VisibilityModes value)
        {
            SetVisibilityOnAccessDenied(component, value);
        }
        #endregion
    }
}
