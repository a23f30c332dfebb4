namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// An interface which can be used for obtaining information about a PropertyPageAttribute.
    /// </summary>
    public interface IPropertyPageInfoSource
    {
        /// <summary>
        /// Gets or sets one line name for the page.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets the object for whose properties the Property page will be created.
        /// </summary>
        /// <remarks>
        /// Only properties that can be read and written and are properties of the object for the property page are included.
        /// </remarks>
        string TypeName { get; }

        /// <summary>
        /// Gets or sets whether this page will be the first shown for the item when the Properties dialog is opened, as opposed to pages designated with IsFirstPage = "false".
        /// </summary>
        bool IsFirstPage { get; set; }

        /// <summary>
        /// Gets or sets the name of a property that is the default property for the item so that the property page editor for this property will be presented when the Properties dialog is opened.
        /// </summary>
        string DefaultProperty { get; set; }

        /// <summary>
        /// Gets or sets whether the Apply button is visible or not in the Properties dialog.
        /// </summary>
        bool ShowApplyButton { get; set; }
    }
}
