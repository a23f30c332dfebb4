namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// The audit trail tool's name: the one the audit trail runtime tool gives itself.
    /// </summary>
    internal static class Constants
    {
        public const string ToolName = "AuditTrail";
    }
}
