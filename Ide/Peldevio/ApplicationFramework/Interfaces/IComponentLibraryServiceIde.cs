namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// The component library picker's state kept for the IDE session.
    /// </summary>
    public interface IComponentLibraryServiceIde
    {
        /// <summary>
        /// Gets the categories that are expanded inside the picker.
        /// </summary>
        HashSet<string> ExpandedCategoriesInPicker { get; }
    }
}
