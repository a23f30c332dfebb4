using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Attribute used in order to store information about adapted property's original name.
    /// </summary>
    public class AdaptedPropertyAttribute : Attribute
    {
        /// <summary>
        /// Constructor of AdaptedPropertyAttribute class.
        /// </summary>
        /// <param name="originalName">Original name of adapted property.</param>
        public AdaptedPropertyAttribute( string originalName )
        {
            // The name is stored exactly as passed, so null or empty are kept; nothing here
            // validates or normalizes it.
            m_OriginalName = originalName;
        }

        private string m_OriginalName;

        /// <summary>
        /// Gets or sets original name of adapted property.
        /// </summary>
        public string OriginalName
        {
            get { return m_OriginalName; }
            // The setter lets code change the original name after construction, so an instance
            // read back by reflection may differ from the declared argument.
            set { m_OriginalName = value; }
        }
    }
}
