using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPropertyPageInfo
    {
        /// <summary>
        /// the type of the PropertyPage, must inherit GroupObjectCF
        /// </summary>
        Type ControlType { get; }

        /// <summary>
        /// the string to identify the PropertyPage in the selection list
        /// </summary>
        string Title { get; }

        /// <summary>
        /// indicates if the PropertyPage is the first showed page
        /// </summary>
        bool IsFirstPage { get; }

        /// <summary>
        /// the default property to be edited, when interacting with PropertyPage
        /// </summary>
        string DefaultProperty { get; }

        /// <summary>
        /// Whether the page shows an Apply button.
        /// </summary>
        bool ShowApplyButton { get; }
    }
}
