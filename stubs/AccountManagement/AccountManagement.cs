// Stand-in for System.DirectoryServices.AccountManagement (the domain login's directory access): no directory server is had on this machine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine,
        Domain,
        ApplicationDirectory
    }

    /// <summary>
    /// The connection to a directory store. A domain is reached over the network; there is no domain server here,
    /// so opening one fails as a server that is down.
    /// </summary>
    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType, string name, string userName, string password)
        {
            throw new PrincipalServerDownException("The server could not be contacted: " + name);
        }

        public string UserName { get; }

        public void Dispose()
        {
        }
    }

    public class PrincipalServerDownException : Exception
    {
        public PrincipalServerDownException(string message)
            : base(message)
        {
        }
    }

    public abstract class Principal : IDisposable
    {
        public string Name { get; protected set; }

        public PrincipalSearchResult<Principal> GetGroups(PrincipalContext contextToQuery)
        {
            return new PrincipalSearchResult<Principal>(new List<Principal>());
        }

        public void Dispose()
        {
        }
    }

    public class UserPrincipal : Principal
    {
        public bool? Enabled { get; set; }

        public DateTime? AccountExpirationDate { get; set; }

        /// <summary>
        /// Finds the user in the context's store; a context is never opened here, so no user is found.
        /// </summary>
        public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            return null;
        }

        public bool IsAccountLockedOut()
        {
            return false;
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> items;

        internal PrincipalSearchResult(List<T> items)
        {
            this.items = items;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
