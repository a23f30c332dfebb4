/*
 * Designer for the security manager component that seeds a new security setup once loading
 * completes, keeps the selection on the managed component, and reports that component's file for
 * project versioning. LoadCompleted first checks a feature flag, then adds two default groups when
 * the container holds at most one component, then adds an administrator account through the
 * security service when the manager has no users. Every member that touches SecurityManager relies
 * on the designed component implementing ISecurityManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Features;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security.Feature;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class SecurityManagerRootDesigner : DesignerBase, IProjectFileVersionProvider
    {
        #region Constructor
        /// <summary>
        /// Passes the designer view type to the base class; there is no other setup.
        /// </summary>
        public SecurityManagerRootDesigner()
            : base(typeof(SecurityManagerDesignerView))
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Security Manager.
        /// </summary>
        public ISecurityManager SecurityManager
        {
            // The cast throws if the designed component does not implement ISecurityManager, and
            // yields null if no component is set yet.
            get { return (ISecurityManager)Component; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs after the designer has loaded, so seeding here sees the component's persisted
        /// groups and users rather than an empty object.
        /// </summary>
        protected override void LoadCompleted()
        {
            IFeatureSecurityService featureSecurityService = Core.Api.Service.ServiceContainerCF.GetService<Core.Api.Feature.IFeatureSecurityServiceIde>();
            // When this feature is active, the method skips all seeding, so no default groups and
            // no administrator account are added.
            if (featureSecurityService.IsActivated<HidePrefixedComponentFeature>())
            {
                return;
            }

            // Add default groups
            if (GetDesignerHost().Container.Components.Count <= 1)
            {
                // must be the first one (to get available security group)
                ISecurityGroup operator1 = new SecurityGroup(Resources.StringResources.SecurityManager_Operator_1, SecurityGroups.Administrators);
                // The Administrators group is added before the Engineer group.
                SecurityManager.AddGroup(operator1);

                ISecurityGroup engineer = new SecurityGroup(Resources.StringResources.SecurityManager_Engineer, SecurityGroups.Engineer);
                SecurityManager.AddGroup(engineer);

            }

            // Add admin user
            ISecurityServiceCF securityService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            // Seeding only happens while the manager has no users, so reopening a project that
            // already has accounts adds no second administrator. If the security service is not
            // registered, no account is created.
            if (securityService != null && SecurityManager.Users.Count == 0)
            {
                // The account is created through the service rather than directly on
                // SecurityManager, and a null result skips the rest of the setup.
                ISecurityUser admin = securityService.AddUser(Resources.StringResources.SecurityManager_Administrator, Resources.StringResources.SecurityManager_Password, false);
                if (admin != null)
                {
                    // When there is no project manager or no open project, the account keeps
                    // whatever project GUID the service gave it.
                    IProjectManager pm = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectManager>();
                    if (pm != null)
                    {
                        if (pm.Project != null)
                        {
                            // set GUID of the admin account to GUID of the project
                            admin.ProjectGuid = pm.Project.Guid;
                        }
                    }
                    // The account's group flags are replaced with Engineer only, whether or not a
                    // project GUID was set.
                    admin.Groups = SecurityGroups.Engineer;
                }
            }
        }

        protected override void SelectionChanged()
        {
            this.SelectObject(SecurityManager);
        }
        #endregion

        #region IProjectFileVersionProvider

        /// <summary>
        /// Returns a one-entry list holding only the file name, with the directory stripped. For
        /// example, a FilePath ending in "Security.sec" yields "Security.sec".
        /// </summary>
        protected virtual IList<string> GetVersionedFiles()
        {
            // file name reference is next to the SecurityManager component
            return new List<string>
            {
                Path.GetFileName(SecurityManager.FilePath)
            };
        }

        #region IProjectFileVersionProvider Members

        /// <summary>
        /// Implementation of <see cref="IProjectFileVersionProvider"/> interface.
        /// Protected implementation of <see cref="GetVersionedFiles"/>.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        IList<string> IProjectFileVersionProvider.GetVersionedFiles()
        {
            // Forwards to the protected virtual method, so subclasses change the versioned files
            // by overriding that method.
            return GetVersionedFiles();
        }
        #endregion
        #endregion
    }
}
