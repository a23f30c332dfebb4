namespace Peldevio.ApplicationFramework.Resources
{
    /// <summary>
    /// Names of the runtime tools.
    /// </summary>
    public static class Strings
    {
        public const string AlarmTool = "AlarmTool";
    }
}
