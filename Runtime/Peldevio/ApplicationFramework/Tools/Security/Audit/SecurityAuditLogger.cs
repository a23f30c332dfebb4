using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using System;

namespace Peldevio.ApplicationFramework.Tools.Security.Audit
{
    /// <summary>
    /// This class facilitates as a bridge between the security classes in
    /// Peldevio.ApplicationFramework.Tools.Security and audit tail service. It will retrieve the IAuditTrailService
    /// implementation when needed and call the Log Method to make saving audit/trail messages
    /// straightforward.
    /// </summary>
    public class SecurityAuditLogger : ISecurityAuditLogger
    {
        private static readonly ILog cms =
            LogManager.GetLogger( typeof(SecurityAuditLogger));
        /// <summary>
        /// This function will log the message directly to the security and audit services
        /// running in the container. We call the IAuditTrailService only if the
        /// LoggingEnable propery is true.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="description">The description to log.</param>
        /// <param name="username">The username associated with the message.</param>
        public void LogSecurityEvent( string message, string description, string username )
        {
            try
            {
                var auditTrailService = Core.Api.Service.ServiceContainerCF.GetService<IAuditTrailService>( );
                if ( auditTrailService != null && auditTrailService.LoggingEnabled )
                {
                    auditTrailService.LogMessage( message, description, username );
                }
            }
            catch ( Exception oEx )
            {
                cms.Error("Error logging audit trail message:" + message, oEx);
            }
        }

        /// <summary>
        /// This method will check to see if the security audit logging service is available.
        /// </summary>
        /// <returns>true if the audit trail service is available.</returns>
        public bool IsAuditTrailAvailable( )
        {
            var auditTrailService = Core.Api.Service.ServiceContainerCF.GetService<IAuditTrailService>();

            return ( auditTrailService != null && auditTrailService.LoggingEnabled );
        }

        /// <summary>
        /// This method will allow access to the audit trail service implememtation for all
        /// call sites. This allows direct access to the implementation methods.
        /// </summary>
        /// <returns>An instance of the audit trail service.</returns>
        public IAuditTrailService GetAuditTrailService()
        {
            return Core.Api.Service.ServiceContainerCF.GetService<IAuditTrailService>();
        }

    }
}
