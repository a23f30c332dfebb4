/*
 * A comparable security group component with a name, a SecurityGroups value, its users and a list
 * of domain group names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISecurityGroup : IComparable<ISecurityGroup>, IProtectableItem, IComponent, INotifyPropertyChanged, IPublic, IProjectGuid
    {
        string GroupName { get; set; }
        SecurityGroups Group { get; set; }
        IList<ISecurityUser> Users { get; set; }
        bool UsersInvisibleInRuntime { get; set; }
        /// <summary>
        /// new redeclares IsPublic, hiding the member inherited from IPublic.
        /// </summary>
        new bool IsPublic { get; set; }
        IList<string> DomainGroups { get; set; }
    }
}
