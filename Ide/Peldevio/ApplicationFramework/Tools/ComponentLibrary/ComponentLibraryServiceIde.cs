namespace Peldevio.ApplicationFramework.Tools.ComponentLibrary
{
    using System.Collections.Generic;
    using Interfaces;

    /// <summary>
    /// Keeps track of the categories that are expanded in the component library picker.
    /// </summary>
    public class ComponentLibraryServiceIde : IComponentLibraryServiceIde
    {
        /// <summary>
        /// A hashset of categories/sub-categories that are expanded inside the picker.
        /// These categories are maintained as a hierarchy (delimited with some character)
        /// This is a private member variable to store the categories/sub-categories
        /// </summary>
        private readonly HashSet<string> expandedCategoriesInPicker;

        /// <summary>
        /// Initializes a new instance of the ComponentLibraryServiceIde Class.
        /// </summary>
        public ComponentLibraryServiceIde()
        {
            // Categories are compared with the default ordinal, case-sensitive comparer, so paths
            // that differ only in case are stored as separate entries.
            this.expandedCategoriesInPicker = new HashSet<string>(); 
        }

        /// <summary>
        /// Gets the categories that are expanded inside the picker.
        /// </summary>
        protected virtual HashSet<string> ExpandedCategoriesInPicker
        {
            // The live set is returned, so callers add and remove expanded categories directly,
            // and the state lasts as long as this service instance.
            get { return this.expandedCategoriesInPicker; }
        }

        /// <summary>
        /// Gets the categories that are expanded inside the picker.
        /// These categories are maintained as a hierarchy (delimited with some character)
        /// </summary>
        HashSet<string> IComponentLibraryServiceIde.ExpandedCategoriesInPicker
        {
            // The interface forwards to the virtual property, so a subclass that overrides it also
            // changes what interface callers receive.
            get { return this.ExpandedCategoriesInPicker; }
        }
    }
}
