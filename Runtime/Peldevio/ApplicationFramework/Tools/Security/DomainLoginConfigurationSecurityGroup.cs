/*
 * Takes a snapshot of an ISecurityGroup's name, group and domain group list at construction; the
 * name and group then stay fixed, while the domain group list can still be replaced.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class DomainLoginConfigurationSecurityGroup
    {
        private readonly string _groupName;
        private readonly SecurityGroups _group;
        private IList<string> _domainGroups;
        public DomainLoginConfigurationSecurityGroup(ISecurityGroup group)
        {
            _groupName=group.GroupName;
            _group=group.Group;
            // Only the list reference is stored here, and no copy is made.
            DomainGroups=group.DomainGroups;
        }
        public string GroupName { get { return _groupName; } }
        public SecurityGroups Group { get { return _group; } }
        /// <summary>
        /// A null list is accepted and later returned as null.
        /// </summary>
        public IList<string> DomainGroups
        {
            get { return _domainGroups; }
            set { _domainGroups=value; }
        }
    }
}
