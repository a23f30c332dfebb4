/*
 * Represents a designer-editable security group that carries a SecurityGroups value, a display
 * name, a runtime visibility flag for its users, and a list of domain group names. Users are not
 * held by the object. Each read and write of Users goes to the ISecurityServiceCF taken from the
 * service container, keyed by this group. A new name is checked for emptiness and, when a name
 * creation service is available, for validity. Equality, hashing and ordering depend only on the
 * Group value. The explicit ISecurityGroup members forward to the virtual public properties, so
 * overrides also apply through the interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Security
{
    [EditorBrowsable(EditorBrowsableState.Always)]
    public class SecurityGroup : DesignerItemBase, ISecurityGroup, IComparable<ISecurityGroup>
    {
        /// <summary>
        /// Starts empty, and the GroupName setter never stores an empty value, so an empty name can
        /// only come from the parameterless constructor.
        /// </summary>
        private string _groupName = string.Empty;
        private SecurityGroups _group;
        private INameCreationServiceCF _nameCreationService;
        private bool _usersInvisibleInRuntime;
        private IList<string> _domainGroups = new List<string>();

        public SecurityGroup()
        {
        }

        /// <summary>
        /// Sets the fields directly, so the name skips the GroupName setter's validation and no
        /// property change is raised.
        /// </summary>
        public SecurityGroup(string name, SecurityGroups group) : this()
        {
            _groupName = name;
            _group = group;
        }

        /// <summary>
        /// Looked up on first use and cached. While the lookup yields null, it is repeated on each
        /// access, and names are then checked only for emptiness.
        /// </summary>
        private INameCreationServiceCF _NameCreationService
        {
            get
            {
                if (_nameCreationService == null)
                    _nameCreationService = ServiceContainerCF.GetServiceSafe<INameCreationServiceCF>();
                return _nameCreationService;
            }
        }

        /// <summary>
        /// These static helpers only delegate to SecurityGroupHelper, so a group can work with
        /// SecurityGroups values without holding an instance.
        /// </summary>
        public static SecurityGroups FlagGroup(SecurityGroups groups, SecurityGroups groupToFlag)
        {
            return SecurityGroupHelper.FlagGroup(groups, groupToFlag);
        }

        public static SecurityGroups UnflagGroup(SecurityGroups groups, SecurityGroups groupToUnflag)
        {
            return SecurityGroupHelper.UnflagGroup(groups, groupToUnflag);
        }

        public static bool IsAnyGroupFlagged(SecurityGroups groups, SecurityGroups groupsToCheck)
        {
            return SecurityGroupHelper.IsAnyGroupFlagged(groups, groupsToCheck);
        }


        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string GroupName
        {
            get { return _groupName; }
            set
            {
                // Null and empty names are rejected before the name creation service is consulted.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException(TextsCF.NameCannotBeNullOrEmpty);
                if (_NameCreationService != null)
                    if (!_NameCreationService.IsValidName(value))
                        throw new ArgumentException(TextsCF.InvalidName);
                FirePropertyChanged("GroupName");
                _groupName = value;
            }
        }

        public virtual SecurityGroups Group
        {
            get { return _group; }
            set
            {
                FirePropertyChanged("Group");
                _group = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual StringComparableList<ISecurityUser> Users
        {
            get
            {
                // Each read builds a new list from the security service, so edits to the returned
                // list are not stored unless the list is assigned back through the setter.
                return new StringComparableList<ISecurityUser>(ServiceContainerCF.GetService<ISecurityServiceCF>().GetUsers(this));
            }

            set
            {
                // The users are stored in the security service against this group instead of in a
                // field.
                ServiceContainerCF.GetService<ISecurityServiceCF>().SetUsers(this, value);
                FirePropertyChanged("Users");
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual bool UsersInvisibleInRuntime
        {
            get { return _usersInvisibleInRuntime; }
            set
            {
                _usersInvisibleInRuntime = value;
                FirePropertyChanged("UsersInvisibleInRuntime");
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual IList<string> DomainGroups
        {
            // Returns the stored list itself, so a caller adding or removing names changes this
            // group's list without any property change being raised.
            get { return _domainGroups; }
            set
            {
                _domainGroups = value;
                FirePropertyChanged("DomainGroups");
            }
        }

        /// <summary>
        /// Only Group feeds the hash, so two groups with different names but the same Group value
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _group.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality is decided by comparing hash codes alone, so two groups with the same Group
            // value count as equal whatever their names.
            return obj != null && GetHashCode() == obj.GetHashCode();
        }

        public override string ToString()
        {
            return GroupName;
        }

        /// <summary>
        /// Returning false means no component is accepted as a sub-item of a security group.
        /// </summary>
        protected override bool IsSubItemValid(IComponent component)
        {
            return false;
        }

        #region ISecurityGroup Members

        string ISecurityGroup.GroupName
        {
            get { return GroupName; }
            set { GroupName = value; }
        }

        SecurityGroups ISecurityGroup.Group
        {
            get { return Group; }
            set { Group = value; }
        }

        IList<ISecurityUser> ISecurityGroup.Users
        {
            get { return Users; }
            // The incoming list is wrapped in a StringComparableList and routed through the
            // virtual Users setter, so it ends up in the security service.
            set { Users = new StringComparableList<ISecurityUser>(value);}
        }

        bool ISecurityGroup.UsersInvisibleInRuntime
        {
            get { return UsersInvisibleInRuntime; }
            set { UsersInvisibleInRuntime = value; }
        }

        bool ISecurityGroup.IsPublic
        {
            [DebuggerStepThrough]
            get { return IsPublic; }
            [DebuggerStepThrough]
            set { IsPublic = value; }
        }

        int IComparable<ISecurityGroup>.CompareTo(ISecurityGroup other)
        {
            // Orders groups by their Group value and ignores the name.
            return Group.CompareTo(other.Group);
        }
        #endregion

        #region IProjectGuid Members

        Guid IProjectGuid.ProjectGuid
        {
            get
            {
                return ProjectGuid;
            }
            set
            {
                ProjectGuid = value;
            }
        }
        #endregion

    }
}
