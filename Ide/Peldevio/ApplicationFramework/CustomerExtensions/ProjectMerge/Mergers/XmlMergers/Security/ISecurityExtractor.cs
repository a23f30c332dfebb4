/*
 * Declares reads and edits of a security document for merging groups and users. It lists all
 * groups and users, or only the extension ones, with their names. It reads and rewrites group ids
 * and a user's group references, gets the next group id, and adds groups, users and user group
 * entries.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface ISecurityExtractor
    {
        bool IsExtensionElement(XElement element);

        IEnumerable<XElement> GetAllGroups(XDocument xmlFile);

        IEnumerable<XElement> GetAllExtensionGroups(XDocument xmlFile);

        IEnumerable<string> GetAllGroupNames(XDocument xmlFile);

        string GetGroupName(XElement group);

        string GetGroupId(XElement templateGroup);

        void UpdateGroupId(XElement templateGroup, string extensionGroupId);

        /// <summary>
        /// Returns the id as a string, the same type that GetGroupId returns and UpdateGroupId
        /// takes.
        /// </summary>
        string GetNextGroupId(XDocument xmlFile);

        void AddGroup(XDocument xmlFile, XElement templateGroup);

        IEnumerable<XElement> GetAllUsers(XDocument xmlFile);

        IEnumerable<XElement> GetAllExtensionUsers(XDocument xmlFile);

        IEnumerable<string> GetAllUserNames(XDocument xmlFile);

        string GetUserName(XElement templateUser);

        IEnumerable<XElement> GetUserGroups(XElement templateUser);

        string GetUserGroupId(XElement group);

        void UpdateUserGroupId(XElement group, string s);

        void AddUser(XDocument xmlFile, XElement extensionUser);

        bool IsGroupIdExtension(XDocument xmlFile, XElement userGroupId);

        void AddUserGroups(XElement user, IEnumerable<XElement> groups);
    }
}
