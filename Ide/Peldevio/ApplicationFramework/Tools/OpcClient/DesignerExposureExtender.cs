namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Names of the extended properties a global data item carries in the designer, read and
    /// written through <see cref="ExposureExtenderProvider"/>.
    /// </summary>
    public static class DesignerExposureExtender
    {
        /// <summary>
        /// The extended property holding a tag's dynamic state flag; no code shows its name, so it
        /// stands as the member's own name.
        /// </summary>
        public const string DynamicStateFlagString = nameof(DynamicStateFlagString);
    }
}
