using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Wrapper class used for database security groups in the security manager.  Allows for the <see cref="IsGroupSelected"/>
    /// to be used in database editing to determine group assignment to users.
    /// </summary>
    public class SecurityGroupWrapper
    {
        /// <summary>
        /// Value for <see cref="IsGroupSelected"/>
        /// </summary>
        private bool _isGroupSelected;

        /// <summary>
        /// Value for <see cref="SecurityGroup"/>
        /// </summary>
        private ISecurityGroup _securityGroup;

#region | Public Properties |

        /// <summary>
        /// The wrapped security group
        /// </summary>
        public ISecurityGroup SecurityGroup
        {
            // Null when the parameterless constructor was used and nothing was assigned
            // afterwards.
            get => _securityGroup;
            set => _securityGroup = value;
        }

#endregion

#region | Constructors |

        /// <summary>
        /// Creates an empty wrapper
        /// </summary>
        public SecurityGroupWrapper()
        { }

        /// <summary>
        /// Creates a new wrapper for the given <see cref="SecurityGroup"/>
        /// </summary>
        /// <param name="securityGroup">The <see cref="ISecurityGroup"/> to be wrapped</param>
        public SecurityGroupWrapper(ISecurityGroup securityGroup)
        {
            // A null group is accepted here; the failure appears only later, when GroupName is
            // read or written.
            this.SecurityGroup = securityGroup;
        }

#endregion
        
#region | Public Methods |

        /// <summary>
        /// The wrapped <see cref="ISecurityGroup"/>'s GroupName
        /// </summary>
        public string GroupName
        {
            // Reading the name throws while SecurityGroup is null.
            get => this.SecurityGroup.GroupName;
            // Writes straight to the wrapped group, so the renamed group is seen by every holder
            // of that instance.
            set => this.SecurityGroup.GroupName = value;
        }

        /// <summary>
        /// Indicates this group is selected
        /// </summary>
        public bool IsGroupSelected
        {
            // Selection lives only on the wrapper and is not stored on the wrapped group; it
            // defaults to false.
            get => _isGroupSelected;
            set => _isGroupSelected = value;
        }

#endregion
    }
}
