namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// How one enum value is shown: its display name, description and whether it is listed.
    /// </summary>
    public class EnumDisplayEntry
    {
        /// <summary>
        /// The enum value shown.
        /// </summary>
        public object EnumValue { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Null in an overriding entry leaves the visibility of the entry it overrides.
        /// </summary>
        public bool? IsVisible { get; set; }

        /// <summary>
        /// Lists show the display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
