/*
 * Holds the security groups a component requires in two forms: a string, and a SecurityGroups
 * flags value. The service converts between them in both directions. Setting the string parses it
 * at once into the flags. Setting the flags directly leaves the string unchanged until
 * UpdateSecurityGroupsRequired formats the flags back into text.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;

namespace Peldevio.ApplicationFramework.Common.Security
{
    /// <summary>
    /// Security Property editor, for editing security group settings.
    /// </summary>
    public class SecurityPropertiesCF : ISecurityPropertiesCF
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SecurityPropertiesCF()
            : this(Core.Api.Service.ServiceContainerCF.GetService<ISecurityServiceCF>())
        {
            // Runs after the chained constructor has stored the service, which the setter needs to
            // parse "None".
            SecurityGroupsRequired = SecurityGroups.None.ToString();
        }

        /// <summary>
        /// This constructor leaves the string null and the flags at their default until a property
        /// is set.
        /// </summary>
        public SecurityPropertiesCF(ISecurityServiceCF securityServiceCF)
        {
            _SecurityService = securityServiceCF;
        }  
        #region Interface
        /// <summary>
        /// Get or set the security groups required in string form.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioDefaultValue("None")]
        public string SecurityGroupsRequired
        {
            get { return m_SecurityGroupsRequired; }
            set
            {
                m_SecurityGroupsRequired = value;
                // Keeps the flags in step with every assignment of the string.
                SecurityGroups = GetSecurityGroups();
            }
        }

        /// <summary>
        /// Get or set the security groups required in a SecurityGroup bitwise enum form.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
        public SecurityGroups SecurityGroups
        {
            get { return m_SecurityGroups; }
            // Does not update the string; call UpdateSecurityGroupsRequired to sync it.
            set { m_SecurityGroups = value; }
        }

        public SecurityGroups GetSecurityGroups()
        {
            return _SecurityService.GetSecurityGroups(SecurityGroupsRequired);            
        }

        public void UpdateSecurityGroupsRequired()
        {
            // Assigning through the property makes the service parse its own formatted text back
            // into the flags.
            SecurityGroupsRequired = _SecurityService.GetSecurityGroupsRequired(SecurityGroups);
        }
        #endregion

        #region Private Members
        string m_SecurityGroupsRequired;
        readonly ISecurityServiceCF _SecurityService;
        private SecurityGroups m_SecurityGroups;
        #endregion
    }
}
