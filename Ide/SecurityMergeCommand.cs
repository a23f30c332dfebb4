/*
 * Merges the groups and users of an extension security document into the template security
 * document, then reports the template security and security-settings files as files to merge.
 * Groups are processed first so that a map from extension group ids to template ids exists before
 * any user is handled. Each user's memberships are then rewritten through that map. Extension
 * entries whose names clash with template entries are recorded as conflicts with an error status.
 * Unmarked entries that exist in both documents only contribute an id mapping or additional
 * memberships.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;

[ExportMergeCommand(typeof(IMergeCommand), typeof(SecurityMergeCommand), typeof(ISecurityCommand), new Type[] { })]
internal class SecurityMergeCommand : ISecurityCommand, IMergeCommand
{
    private readonly ISecurityExtractor _securityExtractor;
    private readonly ISecuritySettings _securitySettings;

    private FileHelper FileHelper { get; }

    [ImportingConstructor]
    public SecurityMergeCommand(ISecurityExtractor securityExtractor, ISecuritySettings securitySettings): this(securityExtractor, securitySettings, new FileHelper()){ }

    public SecurityMergeCommand(ISecurityExtractor securityExtractor, ISecuritySettings securitySettings, FileHelper fileHelper)
    {
        FileHelper = fileHelper;

        _securityExtractor = securityExtractor;
        _securitySettings = securitySettings;
    }

    public MergeResult Execute()
    {
        var result = new MergeResult();
        // Without an extension security file there is nothing to merge, but both template files
        // are still added to the result.
        if (((FileHelperCF)FileHelper).Exists(_securitySettings.ExtensionSecurityFile.FileName))
            DoMerge(result);

        result.AddFileToMerge(_securitySettings.TemplateSecurityFile);

        result.AddFileToMerge(_securitySettings.TemplateSecuritySettingsFile);

        return result;
    }

    private void DoMerge(MergeResult result)
    {
        var extensionGroups = _securityExtractor.GetAllGroups(_securitySettings.ExtensionSecurityFile.XmlFile);

        // Template groups are snapshotted, so groups added during the loop are never matched by
        // name against later extension groups.
        var templateGroups = _securityExtractor.GetAllGroups(_securitySettings.TemplateSecurityFile.XmlFile).ToArray();

        // Maps each extension group id to the template id it ends up with; later, memberships
        // whose id has no entry here are removed.
        var groupDict = new Dictionary<string, string>();

        foreach (var group in extensionGroups)
        {
            bool isExtension = _securityExtractor.IsExtensionElement(group);

            string groupName = _securityExtractor.GetGroupName(group);

            // SingleOrDefault throws if the template holds two groups with this name.
            var templateGroup = templateGroups.SingleOrDefault(gp => _securityExtractor.GetGroupName(gp) == groupName);

            bool alreadyExists = templateGroup != null;

            // There are four cases. A new extension group is copied in under a fresh id. An
            // extension group whose name already exists is a conflict. An unmarked group that
            // exists maps to the template's id. An unmarked group that is absent from the template
            // gets no mapping, so memberships in it are later removed with a warning.
            if (isExtension && !alreadyExists)
            {
                // The id is taken before AddGroup so the scan sees only the template's existing
                // groups; the group is renamed to that id before AddGroup copies it into the template.
                string newGroupId = _securityExtractor.GetNextGroupId(_securitySettings.TemplateSecurityFile.XmlFile);
                // The key is the id read before UpdateGroupId renames the group: for an extension
                // group with _ID a and a template that already holds peldevio000001, the entry
                // becomes a to peldevio000002.
                groupDict[_securityExtractor.GetGroupId(group)] = newGroupId;
                _securityExtractor.UpdateGroupId(group, newGroupId);
                _securityExtractor.AddGroup(_securitySettings.TemplateSecurityFile.XmlFile, group);
            }
            else if (alreadyExists && isExtension)
            {
                result.ConflictInfos.Add(new ConflictInfo(groupName, typeof(Peldevio.ApplicationFramework.Common.Security.SecurityGroup), typeof(Peldevio.ApplicationFramework.Tools.Security.SecurityManager), null));

                result.AddMergeResultStatus(MergeResultStatusSeverity.Error, ProjectMergeTextsIde.ConflictingItem0In1.CurrentCultureFormat(groupName, ProjectMergeTextsIde.SercurityGroup));
            }
            else if (alreadyExists && !isExtension)
                groupDict[_securityExtractor.GetGroupId(group)] = _securityExtractor.GetGroupId(templateGroup);
        }

        var extensionUsers = _securityExtractor.GetAllUsers(_securitySettings.ExtensionSecurityFile.XmlFile);
        // Users are matched by GetUserName, and this snapshot likewise excludes users added in the
        // loop.
        var templateUsers = _securityExtractor.GetAllUsers(_securitySettings.TemplateSecurityFile.XmlFile).ToArray();
        foreach (var extensionUser in extensionUsers)
        {
            string userName = _securityExtractor.GetUserName(extensionUser);

            var templateUser = templateUsers.SingleOrDefault(user => _securityExtractor.GetUserName(user) == userName);
            bool alreadyExists = templateUser != null;
            bool isExtension = _securityExtractor.IsExtensionElement(extensionUser);

            if (isExtension && !alreadyExists)
            {
                // The memberships are remapped before AddUser, so the user added to the template
                // carries template group ids.
                DoMerge(extensionUser, groupDict, result);
                _securityExtractor.AddUser(_securitySettings.TemplateSecurityFile.XmlFile, extensionUser);
            }
            else if (alreadyExists && isExtension)
            {
                result.ConflictInfos.Add(new ConflictInfo(userName, typeof(Peldevio.ApplicationFramework.Tools.Security.SecurityUser), typeof(Peldevio.ApplicationFramework.Tools.Security.SecurityManager), null));

                result.AddMergeResultStatus(MergeResultStatusSeverity.Error, ProjectMergeTextsIde.ConflictingItem0In1.CurrentCultureFormat(userName, ProjectMergeTextsIde.User));
            }
            else if (alreadyExists && !isExtension)
            {
                // For a user present in both documents, the memberships are remapped first. The
                // filter then keeps those pointing at extension groups. This still matches because
                // UpdateGroupId renamed those groups inside the extension document itself. The
                // kept memberships are appended to the template user's list.
                DoMerge(extensionUser, groupDict, result);
                var extensionUserGroups = _securityExtractor.GetUserGroups(extensionUser).Where(s => _securityExtractor.IsGroupIdExtension(_securitySettings.ExtensionSecurityFile.XmlFile, s));
                _securityExtractor.AddUserGroups(templateUser, extensionUserGroups);
            }
        }
    }

    // Rewrites one extension user's memberships in place: entries whose group id has no mapping
    // are removed, and every other entry takes its mapped template id.
    private void DoMerge(XElement extensionUser, Dictionary<string, string> groupDict, MergeResult result)
    {
        // ToArray fixes the list before its elements are removed from the tree.
        var groups = _securityExtractor.GetUserGroups(extensionUser).Where(s => !groupDict.ContainsKey(_securityExtractor.GetUserGroupId(s))).ToArray();

        if (groups.Any())
        {
            // The warning is skipped once the result already carries an error status.
            if (!result.Result.HasStatusSeverity(MergeResultStatusSeverity.Error))
                result.AddMergeResultStatus(MergeResultStatusSeverity.Warning, ProjectMergeTextsIde.Use0InUnknownGroupFormat.CurrentCultureFormat(_securityExtractor.GetUserName(extensionUser), string.Join(", ", groups.Select(_securityExtractor.GetUserGroupId))));

            // Removing the unmapped entries first lets the lookup below find a key for every
            // remaining membership; with the map a to peldevio000002, memberships a and x become
            // just peldevio000002, and x is reported.
            groups.Remove();
        }

        _securityExtractor.GetUserGroups(extensionUser).Each(s => _securityExtractor.UpdateUserGroupId(s, groupDict[_securityExtractor.GetUserGroupId(s)]));
    }
}
