/*
 * Compile-time constants naming the fields of an audit trail entry; callers compile the values
 * into their own assemblies, so changing one requires rebuilding them.
 */
namespace Peldevio.ApplicationFramework.Common.Constants
{
    public static class AuditTrailConstants
    {
        public const string MessageMappingName = "Message";
        public const string DescriptionMappingName = "Description";
        public const string ValueBeforeMappingName = "ValueBefore";
        public const string ValueAfterMappingName = "ValueAfter";
        public const string TimeStampMappingName = "TimeStamp";
        public const string UserNameMappingName = "UserName";
    }
}
