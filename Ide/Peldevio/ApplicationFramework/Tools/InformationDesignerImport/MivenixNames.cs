namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Names of the alarm server and of its properties the alarm server converter binds.
    /// </summary>
    internal static class MivenixNames
    {
        // The global reference name the alarm converters also look the alarm server up by.
        public const string AlarmServer = "AlarmServer";

        // No code in the repository shows these property names, so each stands for its own member name.
        public const string AlarmGroupActiveDef = "AlarmGroupActiveDef";
        public const string AlarmGroupUnAckDef = "AlarmGroupUnAckDef";
    }
}
