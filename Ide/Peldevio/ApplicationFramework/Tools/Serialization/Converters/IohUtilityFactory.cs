namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The extension of the older database file that tag actions named (Database.sdf, as the
    /// database actions converter names it).
    /// </summary>
    internal static class IohUtilityFactory
    {
        public const string DatabaseSettingFileName = "sdf";
    }
}
