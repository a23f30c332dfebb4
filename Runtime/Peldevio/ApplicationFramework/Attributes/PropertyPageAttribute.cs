using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates the page to display to specify the properties of the object for use at design X-Time.
    /// </summary>
    /// <remarks>
    /// The pages specified using this attributes are displayed in the Ribbon Control during the properties association.
    /// </remarks>
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = true)]
    public class PropertyPageAttribute : Attribute, IPropertyPageInfoSource
    {
        /// <summary>
        /// Constructor of PropertyPageAttribute class.
        /// </summary>
        /// <remarks>
        /// <para>Only properties that can be read and written and are properties of the object for the property page are included.</para>
        /// </remarks>
        /// <param name="typeName">The name of the pbject whose properties are to be specified using the page.</param>
        public PropertyPageAttribute( string typeName )
        {
            // TypeName is getter-only and fixed here, so it cannot be changed after construction.
            this.TypeName = typeName;
            // Pages start enabled; IsFirstPage and ShowApplyButton default to false and Title and
            // DefaultProperty to null.
            this.IsEnabled = true;
            this.SupportsHeadless = true;
        }

        /// <summary>
        /// Gets or sets one line name for the page.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets the object for whose properties the Property page will be created.
        /// </summary>
        /// <remarks>
        /// Only properties that can be read and written and are properties of the object for the property page are included.
        /// </remarks>
        public string TypeName { get; }

        /// <summary>
        /// Gets or sets whether this page will be the first shown for the item when the Properties dialog is opened, as opposed to pages designated with IsFirstPage = "false".
        /// </summary>
        public bool IsFirstPage { get; set; }

        /// <summary>
        /// Gets or sets the name of a property that is the default property for the item so that the property page editor for this property will be presented when the Properties dialog is opened.
        /// </summary>
        public string DefaultProperty { get; set; }

        /// <summary>
        /// Gets or sets whether the Apply button is visible or not in the Properties dialog.
        /// </summary>
        public bool ShowApplyButton { get; set; }

        /// <summary>
        /// Gets or sets a value whether the specified object is enabled or disabled in ribbon design-time.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether the page is shown for a headless (screenless) project.
        /// </summary>
        public bool SupportsHeadless { get; set; }

        /// <summary>
        /// Gets or sets the feature whose activation enables the page; when set, it decides instead of IsEnabled.
        /// </summary>
        public Type EnabledByFeature { get; set; }
    }
}
