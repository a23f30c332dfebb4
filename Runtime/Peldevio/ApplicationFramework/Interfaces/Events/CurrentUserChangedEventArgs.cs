/*
 * Event data for a change of the current user: the new and previous user names, the kind of
 * change, and optionally the new and previous security group lists.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class CurrentUserChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The kinds of change; the security tool names them LoggedIn, LoggedOut, GroupsChanged and Refreshed,
        /// the audit trail Login, Logout, GroupChange and Authentication.
        /// </summary>
        public enum UserChangedTypes
        {
            /// <summary>
            /// Login, Logout, GroupChange and Authentication take the values 0 to 3.
            /// </summary>
            Login, 
            Logout, 
            GroupChange,
            Authentication,
            /// <summary>
            /// Each alias shares a value with a name above, so LoggedIn equals Login; a switch
            /// cannot list both names of one pair, and Enum.ToString may return either name.
            /// </summary>
            LoggedIn = Login,
            LoggedOut = Logout,
            GroupsChanged = GroupChange,
            Refreshed = Authentication,
        }

        public CurrentUserChangedEventArgs(string userName, string previousUserName, UserChangedTypes userChangedType)
        {
            UserName = userName;
            PreviousUserName = previousUserName;
            UserChangedType = userChangedType;
        }

        /// <summary>
        /// Only this constructor sets the group lists; with the three-argument constructor both
        /// stay null, so a handler must check for null before reading them.
        /// </summary>
        public CurrentUserChangedEventArgs(string userName, string previousUserName, UserChangedTypes userChangedType,
            IReadOnlyList<string> securityGroups, IReadOnlyList<string> previousSecurityGroups)
            : this(userName, previousUserName, userChangedType)
        {
            SecurityGroups = securityGroups;
            PreviousSecurityGroups = previousSecurityGroups;
        }

        public string UserName { get; private set; }
        public string PreviousUserName { get; private set; }
        public UserChangedTypes UserChangedType { get; private set; }
        public IReadOnlyList<string> SecurityGroups { get; private set; }
        public IReadOnlyList<string> PreviousSecurityGroups { get; private set; }
    }
}
