namespace NetDynamics.Framework.Constants
{
    /// <summary>
    /// Names the script and action code shares.
    /// </summary>
    public static class ScriptConstants
    {
        /// <summary>The name of the action that does nothing (NoAction's "None").</summary>
        public const string None = "None";
    }
}
