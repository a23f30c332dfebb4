/*
 * A security user with a name, a password and its hash, group membership both as a SecurityGroups
 * value and as a list of groups, plus lockout and password history data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISecurityUser : INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        string Username { get; set; }
        string Password { get; set; }
        byte[] PasswordHash { get; set; }
        string Description { get; set; }
        SecurityGroups Groups { get; set; }
        IList<ISecurityGroup> SecurityGroups { get; set; }
        bool BelongsToAnInvisibleGroup { get; }
        bool IsErasable { get; set; }

        void AddToGroup(SecurityGroups group);
        void RemoveFromGroup(SecurityGroups group);
        bool BelongsToGroup(SecurityGroups group);
        /// <summary>
        /// new redeclares IsPublic, hiding the member inherited from IPublic.
        /// </summary>
        new bool IsPublic { get; set; }

        /// <summary>
        /// Password history is a list of byte arrays, the same type that PasswordHash uses.
        /// </summary>
        List<byte[]> PasswordHistory { get; set; }

        DateTime? PasswordLastChanged { get; set; }

        int FailedLoginAttempts { get; set; }

        DateTime? LastFailedLoginAttempt { get; set; }

        bool IsLocked { get; set; }

        bool IsEmergencyUser { get; set; }
    }
}
