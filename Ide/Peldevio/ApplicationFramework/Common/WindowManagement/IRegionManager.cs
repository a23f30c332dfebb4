using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Common.WindowManagement
{
    /// <summary>
    /// Represents the central service for constructing a user interface (UI) that uses regions.
    /// </summary>
    public interface IRegionManager
    {
        /// <summary>
        /// Registers a <see cref="IRegionAdapter"/> that will be used to adapt new regions as they are created.
        /// </summary>
        /// <param name="adapter">The adapter to be used to adapt new regions.</param>
        /// <typeparam name="T">The <see cref="FrameworkElement"/> type that should be adapted.</typeparam>
        void RegisterRegionAdapter<T>(IRegionAdapter adapter) where T : FrameworkElement;

        /// <summary>
        /// Registers a view by its type with a region.
        /// </summary>
        /// <param name="regionName">Name of the region to register the view with.</param>
        /// <param name="viewType">Type of the view that will be returned for the region.</param>
        void RegisterViewWithRegion(string regionName, Type viewType);

        /// <summary>
        /// Registers a view provider method with a region.
        /// </summary>
        /// <remarks>
        /// The type returned from the <paramref name="viewProvider"/> may implement 
        /// <see cref="ISmartPanelContent"/> to be able to provide the target region
        /// using the interface member <see cref="ISmartPanelContent.DefaultSmartPanelRegionName"/>
        /// and suggested size using the members <see cref="ISmartPanelContent.SuggestedSize"/> 
        /// and <see cref="ISmartPanelContent.SuggestedHeight"/>.
        /// </remarks>
        /// <param name="regionName">Name of the region to register the view with.</param>
        /// <param name="viewProvider">A method that may return any type. This type may implement
        /// <see cref="ISmartPanelContent"/> to provide the target region and suggestede size.</param>
        void RegisterViewWithRegion(string regionName, Func<object> viewProvider);

        /// <summary>
        /// Represents an attachable property identifier to indicate what region adapter should be used when adapting controls.
        /// </summary>
        /// <param name="regionTarget">FrameworkElement representing the region</param>
        /// <param name="regionName">The name of the region</param>
        void InitializeRegion(FrameworkElement regionTarget, string regionName);
    }
}
