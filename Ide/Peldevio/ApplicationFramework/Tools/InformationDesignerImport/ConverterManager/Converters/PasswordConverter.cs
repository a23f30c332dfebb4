/*
 * Converts a password element into a security setup. After the base conversion, it adds a security
 * designer and sets its access-denied action. It then rebuilds the security service's user list
 * before its group list. Users are numbered from 1, and each later user gets a group value four
 * times that of the one before.
 */
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Element converter for the "Password" element type.
    /// </summary>
    [ElementConverterAttribute(XmlElementType.Password)]
    public class PasswordConverter : ConverterBase
    {
        /// <summary>
        /// Holds the security service once the SecurityService getter has looked it up, so
        /// CreateUsers, CreateUser and AddGroups all use the same instance.
        /// </summary>
        private ISecurityService m_securityService;

        private ISecurityService SecurityService
        {
            get
            {
                if (this.m_securityService == null)
                    this.m_securityService = Core.Api.Service.ServiceContainerCF.GetService<ISecurityService>();

                return this.m_securityService;
            }
        }

        /// <summary>
        /// Executes the convert procedure.
        /// </summary>
        protected override void DoConvert()
        {
            base.DoConvert();

            SetupSecurityManager();
            CreateUsers();
            AddGroups();
        }

        /// <summary>
        /// Sets up the security manager.
        /// </summary>
        private void SetupSecurityManager()
        {
            ISecurityManager securityManager = (ISecurityManager)this.AddNewDesigner(typeof(Peldevio.ApplicationFramework.Tools.Security.SecurityDesigner)).ContainedObject;
            // Access is blocked when AccessWithoutLogin is false; otherwise it falls back to
            // showing a dialog.
            AccessDeniedActions actionOnAccessOnDenied = AccessDeniedActions.DisplayDialog;
            if (!this.GetValueAsBool(XmlPropertyNames.AccessWithoutLogin))
                actionOnAccessOnDenied = AccessDeniedActions.BlockAccess;

            securityManager.ActionOnAccessDenied = actionOnAccessOnDenied;
        }

        /// <summary>
        /// Adds all possible groups to the security service.
        /// </summary>
        private void AddGroups()
        {
            // Existing groups are cleared first, so afterwards the service holds only GROUP_1 to
            // GROUP_n, where n is MaximumGroupsAllower.
            this.SecurityService.Groups.Clear();

            SecurityDesignerHelper securityDesignerHelper = new SecurityDesignerHelper();

            // One helper instance serves the whole loop, and each group takes whatever enum value
            // it returns next.
            for (int groupIndex = 1; groupIndex <= MaximumGroupsAllower; groupIndex++)
                this.SecurityService.AddGroup(new Common.Security.SecurityGroup(string.Format("GROUP_{0}", groupIndex), securityDesignerHelper.GetNextSecurityGroupsEnum()));
        }

        /// <summary>
        /// Creates the users.
        /// </summary>
        private void CreateUsers()
        {
            this.SecurityService.Users.Clear();

            SecurityGroups securityGroup = SecurityGroups.Guest;
            // User number userIndex reads its password at zero-based index userIndex - 1. For
            // example, User 1 is index 0 with Guest, User 2 is index 1 with four times Guest, and
            // User 3 is index 2 with sixteen times Guest.
            for (int userIndex = 1; userIndex <= MaximumRightLevelAllowed; userIndex++)
            {
                this.CreateUser(string.Format("User {0}", userIndex), userIndex - 1, securityGroup);
                securityGroup = (SecurityGroups)(((int)securityGroup) * 4);
            }
        }

        /// <summary>
        /// Adds the user, flags an empty password, links the user to the open project, and then
        /// adds the user to every group from Guest up to securityGroups, stepping by a factor of
        /// four. A higher level therefore includes all lower ones.
        /// </summary>
        private void CreateUser(string name, int index, SecurityGroups securityGroups)
        {
            // The property name is PasswordName followed by the zero-based index, so index 2 reads
            // PasswordName2.
            string password = this.GetValue(string.Format("{0}{1}", XmlPropertyNames.PasswordName, index), true);
            ISecurityUser user = this.SecurityService.AddUser(name, password);

            // When AddUser returns null, the user is skipped with no log entry, project link or
            // groups.
            if (user == null) return;

            if (string.IsNullOrEmpty(password))
            {
                // The error reports the one-based user number, so index 0 is logged as user 1.
                this.ConverterManager.ImportLogger.LogError(string.Format(TextsIde.PasswordConverter_EmptyPassword,
                    index + 1));
                user.Description = TextsIde.PasswordConverter_EmptyPasswordDescription;
            }

            // The project GUID is set only when both the project manager and its project are
            // present.
            IProjectManager pm = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (pm?.Project != null)
            {
                user.ProjectGuid = pm.Project.Guid;
            }

            // Add all rights from the group to the user.
            for (SecurityGroups i = SecurityGroups.Guest; i <= securityGroups; i = (SecurityGroups)((int)i * 4))
                user.AddToGroup(i);
        }
    }
}
