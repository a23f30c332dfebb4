namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    /// <summary>
    /// Names of the element properties the appearance adapters work on.
    /// </summary>
    public abstract class PropertyAdapterBase
    {
        /// <summary>
        /// The element property telling whether the element follows the default appearance settings.
        /// </summary>
        public const string PropertyUseDefaultSettings = "UseDefaultSettings";
    }
}
