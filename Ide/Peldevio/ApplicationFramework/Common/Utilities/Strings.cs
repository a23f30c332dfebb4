namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Names and descriptions of the package transfer commands. No table of these texts is in the
    /// sources: each stands as its own name.
    /// </summary>
    internal static class Strings
    {
        public const string Copy = "Copy";

        public const string CopyDescription = "CopyDescription";

        public const string Execute = "Execute";

        public const string ExecuteDescription = "ExecuteDescription";

        public const string Standby = "Standby";

        public const string StandbyDescription = "StandbyDescription";

        // The binding converter's message for a property value of the wrong type (its own name).
        public const string InvalidPropertyValueObject = "InvalidPropertyValueObject";
    }
}
