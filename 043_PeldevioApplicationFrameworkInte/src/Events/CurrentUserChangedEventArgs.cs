using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// Says who logged in or out and who the user was before.
    /// </summary>
    public class CurrentUserChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only Login and Logout are defined.
        /// </summary>
        public enum UserChangedTypes
        {
            Login, 
            Logout, 
        }

        public CurrentUserChangedEventArgs(string userName, string previousUserName, UserChangedTypes userChangedType)
        {
            UserName = userName;
            PreviousUserName = previousUserName;
            UserChangedType = userChangedType;
        }

        public string UserName { get; private set; }
        public string PreviousUserName { get; private set; }
        public UserChangedTypes UserChangedType { get; private set; }
    }
}
