namespace Peldevio.ApplicationFramework.Tools.CreateSeries
{
    /// <summary>
    /// Names of the screen objects' properties the create-series service compares a bound
    /// property's name with.
    /// </summary>
    public static class EntityProperties
    {
        /// <summary>
        /// The Text property (the property whose tag binding the series continues).
        /// </summary>
        public const string Text = "Text";
    }
}
