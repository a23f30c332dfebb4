namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Windows.Forms;

    /// <summary>
    /// Provides interaction with the Component Library's view.
    /// </summary>
    public interface IComponentLibraryView
    {
        #region Properties

        /// <summary>
        /// Gets the selected component from the list of tabs and components.
        /// </summary>
        IComponentInfo SelectedComponent { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Select the component that represents the specified component object.
        /// </summary>
        /// <param name="componentInfo">A component that is known to exist in the component list.</param>
        void EnsureSelectedComponent(object componentInfo);

        /// <summary>
        /// Causes the view to select the specified category and to show its child components.
        /// </summary>
        /// <param name="componentCategory">An IComponentCategory that identifies the category.</param>
        void SetSelectedCategory(IComponentCategory componentCategory);

        /// <summary>
        /// Shows the specified error message to the user.
        /// </summary>
        /// <param name="errorMessage">An error message.</param>
        void ShowError(string errorMessage);

        /// <summary>
        /// Hides the last error displayed by ShowError method.
        /// </summary>
        void HideError();

        /// <summary>
        /// Causes the view to refresh its representation.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Determines whether a component with the specified name is exists in the component library.
        /// </summary>
        /// <param name="name">The specified name.</param>
        /// <returns>
        /// <see langword="true"/> if a component with the specified name exists; otherwise, <see langword="false"/>.
        /// </returns>
        bool ComponentExists(string name);

        #endregion
    }
}
