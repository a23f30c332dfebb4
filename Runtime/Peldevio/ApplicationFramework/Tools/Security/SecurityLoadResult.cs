using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// The result of a security load
    /// </summary>
    public class SecurityLoadResult
    {
        /// <summary>
        /// Null until assigned; callers reading Users must handle a result that never had users
        /// set.
        /// </summary>
        private IList<ISecurityUser> _users;
        /// <summary>
        /// Groups starts null as well and is independent of Users.
        /// </summary>
        private IList<ISecurityGroup> _groups;
        /// <summary>
        /// The <see cref="ISecurityUser"/>s loaded from the storage provider
        /// </summary>
        public IList<ISecurityUser> Users { get => _users; set => _users = value; }
        /// <summary>
        /// The <see cref="ISecurityGroup"/>s loaded from the storage provider
        /// </summary>
        public IList<ISecurityGroup> Groups { get => _groups; set => _groups = value; }
    }
}
