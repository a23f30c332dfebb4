using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Name and Visibility for enumerations.
    /// </summary>
    /// <remarks>
    /// <para>This attribute indicates if an Enum field is visible or not and if it is visible, what the display name is.</para>
    /// </remarks>
    [AttributeUsageAttribute( AttributeTargets.Field )]
    public class EnumDisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the EnumDisplayNameAttribute class.
        /// </summary>
        /// <remarks>
        /// <para>This attribute indicates if an Enum field is visible or not and if it is visible, what the display name is.</para>
        /// </remarks>
        public EnumDisplayNameAttribute( string displayName )
            : this( displayName, true ) { }

        /// <summary>
        /// Initializes a new instance of the EnumDisplayNameAttribute class.
        /// </summary>
        /// <remarks>
        /// <para>Initializes a new instance of the EnumDisplayNameAttribute class.</para>
        /// </remarks>
        public EnumDisplayNameAttribute( bool isVisible )
            : this( String.Empty, isVisible ) { }

        /// <summary>
        /// Initializes a new instance of the EnumDisplayNameAttribute class.
        /// </summary>
        /// <remarks>
        /// <para>Initializes a new instance of the EnumDisplayNameAttribute class.</para>
        /// </remarks>
        public EnumDisplayNameAttribute( string displayName, bool isVisible )
            : this( displayName, String.Empty, isVisible )
        {
        }

        /// <summary>
        /// Initializes a new instance of the EnumDisplayNameAttribute class.
        /// </summary>
        /// <remarks>
        /// <para>Initializes a new instance of the EnumDisplayNameAttribute class.</para>
        /// </remarks>
        public EnumDisplayNameAttribute( string displayName, string description )
            : this( displayName, description, true ) { }

        /// <summary>
        /// Initializes a new instance of the EnumDisplayNameAttribute class.
        /// </summary>
        /// <remarks>
        /// <para>Initializes a new instance of the EnumDisplayNameAttribute class.</para>
        /// </remarks>
        public EnumDisplayNameAttribute( string displayName, string description, bool isVisible, Type featureToEnsureVisible )
            : this( displayName, description, isVisible )
        {
            this.FeatureToEnsureVisible = featureToEnsureVisible;
        }

        /// <summary>
        /// Initializes a new instance of the EnumDisplayNameAttribute class.
        /// </summary>
        public EnumDisplayNameAttribute( string displayName, string description, bool isVisible )
        {
            // Every shorter overload funnels here: a name alone is visible with empty description,
            // a bool alone gives an empty name, e.g. (false) yields DisplayName "" and IsVisible
            // false.
            this.DisplayName = displayName;
            // Overloads without a description pass String.Empty, so Description is never null
            // unless a caller passes null explicitly.
            this.Description = description;
            // Visibility defaults to true in every overload that omits it, so a field is hidden
            // only when false is passed.
            this.IsVisible = isVisible;
        }
    

        /// <summary>
        /// Gets the DisplayName.
        /// </summary>
        /// <value>The display name of the enum field.</value>
        public String DisplayName { get; private set; }

        /// <summary>
        /// Gets Description.
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// Gets IsVisible.
        /// </summary>
        /// <value>Whether or not this field is visible.</value>
        public Boolean IsVisible { get; private set;  }

        /// <summary>
        /// Gets or sets the feature that, when active, makes this field visible.
        /// </summary>
        public Type FeatureToEnsureVisible { get; private set; }
    }
}
