/*
 * Reads and edits the group and user entries of a security XML document for the merge command.
 * Groups are the children of Groups elements, and users are the children of Users elements. Each
 * user lists its memberships as children of a UserGroups element. A group keeps its id in the _ID
 * attribute, while a membership stores that id as its element text, which is how the two are
 * matched. The inherited identifier decides whether an entry counts as an extension entry, and the
 * Add methods insert into the single Groups or Users element of the target document.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security;

[Export(typeof(ISecurityExtractor))]
internal class SecurityExtractor : XmlExtractorBase, ISecurityExtractor
{
    [ImportingConstructor]
    public SecurityExtractor(IXmlExtensionIdentifierProvider identifierProvider) : base(identifierProvider)
    {
    }

    public bool IsExtensionElement(XElement element) => XmlExtensionIdentifyer.IsExtensionElement(element);

    public IEnumerable<XElement> GetAllGroups(XDocument document) => document.Descendants("Groups").Elements();

    public IEnumerable<XElement> GetAllExtensionGroups(XDocument document) => GetAllGroups(document).Where(d => XmlExtensionIdentifyer.IsExtensionElement(d));

    /// <summary>
    /// A group without a GroupName attribute makes Value throw a NullReferenceException, and so do
    /// the two readers below for their attributes.
    /// </summary>
    public IEnumerable<string> GetAllGroupNames(XDocument document) => GetAllGroups(document).Select(e => e.Attribute("GroupName").Value);

    public string GetGroupName(XElement group) => group.Attribute("GroupName").Value;

    public string GetGroupId(XElement group) => group.Attribute("_ID").Value;

    public void UpdateGroupId(XElement group, string newId)
    {
        group.SetAttributeValue("_ID", newId);
    }

    /// <summary>
    /// Returns the first unused id in the sequence, e.g. with peldevio000001 and peldevio000002 present it
    /// returns peldevio000003; gaps are reused.
    /// </summary>
    public string GetNextGroupId(XDocument securityDocument)
    {
        // The ids are collected once into an array, so the loop tests candidates against a fixed
        // snapshot; with no groups at all, the first candidate, peldevio000001, is returned.
        string[] groupIds = GetAllGroups(securityDocument).Select(e => GetGroupId(e)).ToArray();

        int groupIdCounter = 1;
        string currentGroupId;

        do
        {
            // D6 pads the counter to six digits, so 7 becomes peldevio000007.
            currentGroupId = string.Format("peldevio{0:D6}", groupIdCounter);
            groupIdCounter++;
        } while (groupIds.Contains(currentGroupId));

        return currentGroupId;
    }

    public void AddGroup(XDocument securityDocument, XElement group)
    {
        // Single throws unless the document has exactly one Groups element, so a document with
        // none or several cannot receive groups; AddUser follows the same rule for Users.
        securityDocument.Descendants("Groups").Single().Add(group);
    }

    public IEnumerable<XElement> GetAllUsers(XDocument document) => document.Descendants("Users").Elements();

    public IEnumerable<XElement> GetAllExtensionUsers(XDocument securityDocument) => securityDocument.Descendants("Users").Elements().Where(d => XmlExtensionIdentifyer.IsExtensionElement(d));

    /// <summary>
    /// The names come from the entries under UserGroups elements, each read through GetUserName.
    /// </summary>
    public IEnumerable<string> GetAllUserNames(XDocument securityDocument) => securityDocument.Descendants("UserGroups").Elements().Select(e => GetUserName(e));

    public IEnumerable<string> GetGroupNamesOf(IEnumerable<XElement> userGroups) => userGroups.Select(e => e.Attribute("GroupName").Value);

    public string GetUserName(XElement user)
    {
        // A missing Password child yields an empty string instead of null, so name comparisons in
        // the merge never meet null.
        var pw = user.Element("Password");
        return pw == null ? "" : pw.Value;
    }

    public IEnumerable<XElement> GetUserGroups(XElement element) => element.Descendants("UserGroups").Elements();

    /// <summary>
    /// A null membership element yields an empty string.
    /// </summary>
    public string GetUserGroupId(XElement element) => element == null ? "" : element.Value;

    public void UpdateUserGroupId(XElement element, string newId)
    {
        element.SetValue(newId);
    }

    public void AddUser(XDocument securityDocument, XElement user)
    {
        securityDocument.Descendants("Users").Single().Add(user);
    }


    public bool IsGroupIdExtension(XDocument securityDocument, XElement element)
    {
        // The user group value is compared with each group's _ID attribute; only exactly one
        // match can count as an extension group.
        var groups = GetAllGroups(securityDocument).Where(g => GetGroupId(g) == GetUserGroupId(element)).ToArray();

        // Zero matches and several matches both return false.
        if (groups.Count() == 1)
            return IsExtensionElement(groups.First());

        return false;
    }

    public void AddUserGroups(XElement securityDocument, IEnumerable<XElement> userGroups)
    {
        // The memberships go into the first UserGroups descendant of the given element; the merge
        // command passes a template user here, so they are appended to that user's list.
        securityDocument.Descendants("UserGroups").First().Add(userGroups);
    }
}
