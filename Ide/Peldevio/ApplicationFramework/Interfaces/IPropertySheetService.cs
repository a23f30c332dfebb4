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
        /// <summary>
        /// Shows the sheet of the designer's primary selection with the given page selected.
        /// </summary>
        void ShowPrimarySelection(System.Type selectedPageType);
        void ShowPrimarySelection(string selectedPageTypeName);
        void Show(System.Type selectedPageType);

        void Show(object propertyObject);
        void Show(object propertyObject, System.Type selectedPageType, Window ownerWindow);
        /// <summary>
        /// This is the only overload that returns the dialog result, so callers needing OK or
        /// Cancel must use it.
        /// </summary>
        DialogResult Show(object propertyObject, string selectedPageTypeName, string title);

        /// <summary>
        /// The page the project settings open on.
        /// </summary>
        System.Type GetTypeForProjectSettingsDefaultPropertyPage(IProject project);
    }
}
