/*
 * Writes audit trail entries when the security service reports a change of current user. Both
 * services are held as lazy references, taken from the service container by the default
 * constructor. They are first resolved in Init, which subscribes the handler, and then in the
 * handler itself.
 */
using System;

using Core.Api.Tools;
using Core.Api.Service;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

using log4net;
using Core.Api.Utilities;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    public sealed class UserChangedAuditTrailToolCF : ToolBase
    {
        private static readonly log4net.ILog m_logger = LogManager.GetLogger( typeof( UserChangedAuditTrailToolCF ) );

        private readonly ILazy<IAuditTrailService> m_atService;
        private readonly ILazy<ISecurityServiceCF> m_secService;

        /// <summary>
        /// The lazy lookups let the tool be built before the services are resolved; the second
        /// constructor accepts other lazy instances instead.
        /// </summary>
        public UserChangedAuditTrailToolCF()
            : this( ServiceContainerCF.GetServiceLazy<IAuditTrailService>(), ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>() )
        {
        }

        public UserChangedAuditTrailToolCF( ILazy<IAuditTrailService> auditTrailService, ILazy<ISecurityServiceCF> securityService )
        {
            m_atService = auditTrailService;
            m_secService = securityService;
        }

        private ILazy<IAuditTrailService> m_auditTrailService
        {
            get
            {
                return m_atService;
            }
        }

        private ILazy<ISecurityServiceCF> m_securityService
        {
            get
            {
                return m_secService;
            }
        }

        private ILazy<IRootComponentService> m_rootService
        {
            get;
            set;
        }

        protected override void Init()
        {
            base.Init();
            m_securityService.Value.CurrentUserChanged += new EventHandler<CurrentUserChangedEventArgs>( Security_UserChanged );
        }

        private void Security_UserChanged( object sender, CurrentUserChangedEventArgs e )
        {
            // Nothing is logged while the audit trail service has logging disabled, and
            // authentication changes are never logged.
            if ( !m_auditTrailService.Value.LoggingEnabled )
            {
                return;
            }

            if ( e.UserChangedType == CurrentUserChangedEventArgs.UserChangedTypes.Authentication )
            {
                return;
            }

            // A group change logs the old and new groups, for example groups A and B become "A,
            // B". Since it is neither a login nor a logout, it then goes on to the user entry
            // below as well.
            if ( e.UserChangedType == CurrentUserChangedEventArgs.UserChangedTypes.GroupChange )
            {
                string prevGroup = string.Join( ", ", e.PreviousSecurityGroups );
                string newGroup = string.Join( ", ", e.SecurityGroups );

                m_auditTrailService.Value.LogDataItemChanged(
                    TextsCF.UserGroupsUpdated,
                    e.UserChangedType.ToString(),
                    prevGroup,
                    newGroup
                 );
            }

            // Login and logout entries are skipped when the audit trail's suppressed list holds
            // the exact names "Log in" or "Log out".
            if ( e.UserChangedType == CurrentUserChangedEventArgs.UserChangedTypes.Login && m_auditTrailService.Value.AuditTrail.SuppressedLogActionNameList.Contains( "Log in" ) )
            {
                return;
            }

            if ( e.UserChangedType == CurrentUserChangedEventArgs.UserChangedTypes.Logout && m_auditTrailService.Value.AuditTrail.SuppressedLogActionNameList.Contains( "Log out" ) )
            {
                return;
            }

            // A null or empty name is logged as the NoUser text, so a login with no previous user
            // records NoUser as the old value.
            var prevUserName = string.IsNullOrEmpty( e.PreviousUserName ) ? TextsCF.NoUser : e.PreviousUserName;
            var newUserName = string.IsNullOrEmpty( e.UserName ) ? TextsCF.NoUser : e.UserName;

            m_auditTrailService.Value.LogDataItemChanged(
                TextsCF.CurrentUser,
                e.UserChangedType.ToString(),
                prevUserName,
                newUserName
             );
        }

    }
}
