using System.Windows;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Opens the property sheet. Overloads pick the object to edit and which page is selected
    /// first, by Type or by type name.
    /// </summary>
    public interface IPropertySheetService
    {
        void Show();
        void Show(System.Type selectedPageType);
        void Show(string selectedPageTypeName);

        void Show(object propertyObject);
        void Show(object propertyObject, System.Type selectedPageType);
        /// <summary>
        /// This is the only overload that returns the dialog result, so callers needing OK or
        /// Cancel must use it.
        /// </summary>
        DialogResult Show(object propertyObject, string selectedPageTypeName);
        void Show(object propertyObject, Window ownerWindow);
    }
}
