namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Names of the tag events the alarm server converter adds its actions on.
    /// </summary>
    internal static class MivenixEventNames
    {
        // No code in the repository shows this event name, so it stands for its own member name.
        public const string Modified = "Modified";
    }
}
