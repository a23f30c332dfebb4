using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security.Audit
{
  /// <summary>
  /// Service interface for logging security audit events.
  /// Handles audit trail logging for authentication, login failures, and other security events.
  /// </summary>
  public interface ISecurityAuditLogger
  {
    /// <summary>
    /// Logs a security event to the audit trail using the existing authentication message keys.
    /// This is a generic method that can be used for all security-related audit events.
    /// </summary>
    /// <param name="message">The message ID/key to lookup in audit trail resources</param>
    /// <param name="description">Description or additional details for this audit event</param>
    /// <param name="username">Username involved in the security event (for user context)</param>
    void LogSecurityEvent(string message, string description, string username);

    /// <summary>
    /// Checks if audit trail logging is currently available and properly configured.
    /// Useful for determining whether audit logging should be attempted.
    /// </summary>
    /// <returns>True if audit trail service is available, false otherwise</returns>
    bool IsAuditTrailAvailable();

    /// <summary>
    /// Gets the current audit trail service instance for direct access if needed.
    /// Returns null if audit service is not available.
    /// </summary>
    /// <returns>The audit trail service instance or null if not available</returns>
    IAuditTrailService GetAuditTrailService();
  }
}
