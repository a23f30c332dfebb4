namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Range of the upgrade assistant versions a project can store (the steps of <see cref="UnsupportedFeatureVersion"/>).
    /// </summary>
    public static class UpgradeAssistantVersionState
    {
        /// <summary>One past the last step.</summary>
        public const int MaxValue = (int)UnsupportedFeatureVersion.MaximumVersion + 1;
    }
}
