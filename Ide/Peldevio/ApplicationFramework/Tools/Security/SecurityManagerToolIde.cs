/*
 * IDE-side security tool exported as an ITool, extending SecurityManagerTool with design-time
 * behaviour. Init registers four password-expiration system tags through the system tag service,
 * which is why the class depends on the system tag tool. Run hooks ProjectClosed so that security
 * extenders collected for one project are dropped before the next. RegisterServices adds the
 * security service and lazily built filtering, login-validation and cross-reference rebinding
 * services. Group changes go through the inherited SecurityManager, and CreateNonExistingGroups
 * allocates the next free group flag for a named group.
 */
using System;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security.Feature;
using Peldevio.ApplicationFramework.Tools.Security.Services;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    [Export(typeof(ITool))]
    [DependentUpon(typeof(Peldevio.ApplicationFramework.Tools.SystemTag.SystemTagToolIde))]
    public class SecurityManagerToolIde : SecurityManagerTool, ISecurityService, ISecurityServiceCF
    {
        /// <summary>
        /// Resolved on the first access to Value rather than at construction, when the service
        /// container may not yet hold the project manager.
        /// </summary>
        private readonly Lazy<IProjectManager> m_LazyProjectManager;
        private readonly Lazy<IFeatureSecurityService> m_LazyFeatureSecurityService;
        /// <summary>
        /// Cache behind m_LazySystemTagServiceIde; do not read it directly.
        /// </summary>
        private Peldevio.ApplicationFramework.Interfaces.ISystemTagServiceIde m_SystemTagServiceIde;

        private Peldevio.ApplicationFramework.Interfaces.ISystemTagServiceIde m_LazySystemTagServiceIde
        {
            get
            {
                // A null lookup result is not cached, so the lookup is retried on every access
                // until the service is found.
                if (m_SystemTagServiceIde == null)
                {
                    m_SystemTagServiceIde = GetService<Peldevio.ApplicationFramework.Interfaces.ISystemTagServiceIde>();
                }
                return m_SystemTagServiceIde;
            }
        }

        /// <summary>
        /// Constructor for the SecurityManagerTool.
        /// </summary>
        public SecurityManagerToolIde()
        {
            // The method group is wrapped in Lazy, so GetService is not called until Value is
            // first read in Run or RegisterFeatureAccess.
            m_LazyProjectManager = new Lazy<IProjectManager>(GetService<IProjectManager>);
            m_LazyFeatureSecurityService = new Lazy<IFeatureSecurityService>(GetService<IFeatureSecurityService>);
        }

        /// <summary>
        /// Initilization method.
        /// </summary>
        protected override void Init()
        {
            // Base initialization runs before the inherited system tag service's tag infos are
            // registered below.
            base.Init();
            m_LazySystemTagServiceIde.Register(m_SecuritySystemTagService.PasswordExpirationWarningTagInfo);
            m_LazySystemTagServiceIde.Register(m_SecuritySystemTagService.PasswordIsExpiredTagInfo);
            m_LazySystemTagServiceIde.Register(m_SecuritySystemTagService.PasswordExpirationDateTagInfo);

            // Name is set between the registrations; all four tag infos are still registered in
            // every call.
            Name = "SecurityManagerTool"; 
            m_LazySystemTagServiceIde.Register(m_SecuritySystemTagService.PasswordDaysUntilExpirationTagInfo);
        }

        protected override void Run()
        {
            base.Run();
            // Subscribing here rather than in the constructor means the project manager is first
            // resolved once the tool is running.
            m_LazyProjectManager.Value.ProjectClosed += LazyProjectManagerValue_ProjectClosed;
        }

        /// <summary>
        /// Clearing on close ensures extenders registered while one project was open are not
        /// applied to the next project.
        /// </summary>
        void LazyProjectManagerValue_ProjectClosed(object sender, System.EventArgs e)
        {
            // remove security extenders registered during project opening
            m_SecurityExtenders.Clear();
        }

        /// <summary>
        /// Registers the tool's services.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterService(typeof(ISecurityService));
            // The factory runs only when ISecurityFilteringServiceIde is first requested.
            RegisterServiceLazy<ISecurityFilteringServiceIde>(() => new SecurityFilteringServiceIde());
            // Each interceptor fires when the rebinder service is first created and adds one
            // rebinder to it, so both rebinders are present however the service is later obtained.
            ToolBase.InterceptLazyServiceCreated<ICrossReferenceRebinderService>(rebinderService => rebinderService.AddRebinder(new CrossReferences.SecurityGroupCrossReferenceRebinder()));
            ToolBase.InterceptLazyServiceCreated<ICrossReferenceRebinderService>(rebinderService => rebinderService.AddRebinder(new CrossReferences.FunctionKeySecurityGroupCrossReferenceRebinder()));

            // add scope services for Active Directory login
            RegisterServiceLazy<IOidcProviderConfigurationValidationService>(() => new OidcProviderConfigurationValidationService());
            // The credentials service is wrapped in its own lazy wrapper, so it is only built if
            // the validation service actually needs it.
            RegisterServiceLazy<IActiveDirectoryConfigurationValidationService>(() => new ActiveDirectoryConfigurationValidationService(new Common.Utilities.LazyWrapper<IAskForCredentialsService>(() => new AskForCredentialsService())));
        }

        /// <summary>
        /// Adds a SecurityGroup to SecurityGroups.
        /// </summary>
        /// <returns>False if already exsists</returns>
        protected bool AddGroup(ISecurityGroup securityGroup)
        {

            // With no SecurityManager, this returns false, the same result a caller gets for a
            // duplicate group.
            if (SecurityManager != null)
            {
                return SecurityManager.AddGroup(securityGroup);
            }
            return false;
        }

        /// <summary>
        /// Removes a SecurityGroup from SecurityGroups.
        /// </summary>
        /// <returns>False not found</returns>
        protected bool RemoveGroup(ISecurityGroup securityGroup)
        {

            // With no SecurityManager, this returns false, indistinguishable from a group that was
            // not found.
            if (SecurityManager != null)
            {
                return SecurityManager.RemoveGroup(securityGroup);
            }
            return false;
        }

        /// <summary>
        /// Adds a SecurityGroup if the group does not already exist.
        /// </summary>
        protected override SecurityGroups CreateNonExistingGroups(string groupName, SecurityGroups groups)
        {
            ISecurityGroup group = null;
            SecurityDesignerHelper securityDesignerHelper = new SecurityDesignerHelper();
            // The helper picks the next SecurityGroups flag value; None means no flag is free.
            SecurityGroups securityGroups = securityDesignerHelper.GetNextSecurityGroupsEnum();

            // When no flag is free, no group is created and the incoming flags are returned
            // unchanged.
            if (securityGroups != SecurityGroups.None)
            {
                group = new SecurityGroup(groupName, securityGroups);
                AddGroup(group);
                // The new group's flag is combined into groups through SecurityGroup.FlagGroup
                // whatever AddGroup returned, and the combined value is what the method returns.
                groups = SecurityGroup.FlagGroup(groups, group.Group);
            }
            return groups;
        }

        /// <summary>
        /// Adds a SecurityGroup to SecurityGroups.
        /// </summary>
        /// <returns>False if already exsists</returns>
        bool ISecurityService.AddGroup(ISecurityGroup securityGroup)
        {
            // Explicit interface members forward to the protected methods, so both paths share the
            // null check on SecurityManager.
            return AddGroup(securityGroup);
        }

        /// <summary>
        /// Removes a SecurityGroup from SecurityGroups.
        /// </summary>
        /// <returns>False not found</returns>
        bool ISecurityService.RemoveGroup(ISecurityGroup securityGroup)
        {
            return RemoveGroup(securityGroup);
        }

        /// <summary>
        /// Registers feature access.
        /// </summary>
        public void RegisterFeatureAccess()
        {
            // Reading Value here resolves the feature security service on the first call. Five
            // features are registered: the public-column feature with false, and the four action
            // features with true.
            m_LazyFeatureSecurityService.Value.Register(new SecurityPublicColumnFeature(false));
            m_LazyFeatureSecurityService.Value.Register(new ShowDomainLoginConfigurationWizardActionFeature(true));
            m_LazyFeatureSecurityService.Value.Register(new ShowUsersDialogActionFeature(true));
            m_LazyFeatureSecurityService.Value.Register(new ExportUserAccountsActionFeature(true));
            m_LazyFeatureSecurityService.Value.Register(new ImportUserAccountsActionFeature(true));
        }

        /// <summary>
        /// Gets a value indicating whether access is granted.
        /// </summary>
        public bool HasAccess
        {
            get
            {
                // Returns false unconditionally.
                return false;
            }
        }
    }
}
