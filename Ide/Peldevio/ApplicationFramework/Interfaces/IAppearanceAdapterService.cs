namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides a factory for all IAppearanceAdapter
    /// </summary>
    public interface IAppearanceAdapterService
    {
        /// <summary>
        /// Gets the AppearanceAdapter for the specified element
        /// </summary>
        /// <returns>If the element already has an AppearanceAdapter an instance of it will be retrun, else a new one will allways be instantiated.</returns>
        IAppearanceAdapter GetAppearanceAdapter(object element);

        /// <summary>
        /// Removes the AppearanceAdapter from the element.
        /// </summary>
        void RemoveAppearanceAdapter(object element);

        /// <summary>
        /// Lets callers skip asking for an adapter when the object has no appearance or font
        /// settings.
        /// </summary>
        bool HasAppearance(object obj);
        bool HasFontAppearance(object obj);
    }
}
