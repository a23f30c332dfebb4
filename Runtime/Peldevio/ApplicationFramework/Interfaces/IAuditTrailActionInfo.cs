/*
 * Names an action and carries its switch for audit trail logging.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAuditTrailActionInfo
    {
        string Name { get; }
        string ActionName { get; }
        bool LogToAuditTrail { get; set; }
    }
}
