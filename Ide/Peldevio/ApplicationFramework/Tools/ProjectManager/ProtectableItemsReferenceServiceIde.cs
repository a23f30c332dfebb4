namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Linq;
    using Core.Api.GlobalReference;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Assertion = Core.Utilities.Assertion;

    /// <summary>
    /// This class adds support for Protectable Items IDE functionality.  For example,
    /// we can access only Protectable Items which are supposed to be visible to user
    /// filtered by the permissions level.
    /// </summary>
    public class ProtectableItemsReferenceServiceIde : IProtectableItemsReferenceServiceIde
    {
        /// <summary>
        /// The global reference service.
        /// </summary>
        private readonly IGlobalReferenceService globalReferenceService;

        /// <summary>
        /// The protectable item service.
        /// </summary>
        private readonly ILazy<Interfaces.IProtectableItemServiceIde> protectableItemServiceIde;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectableItemsReferenceServiceIde"/> class.
        /// </summary>
        /// <param name="globalReferenceService">The global reference service.</param>
        /// <param name="protectableItemServiceIde">The protectable item service.</param>
        public ProtectableItemsReferenceServiceIde(IGlobalReferenceService globalReferenceService, ILazy<Interfaces.IProtectableItemServiceIde> protectableItemServiceIde)
        {
            // Both parameters are checked, though each assertion reports the name "targetService".
            Assertion.Assert.IsNotNull(globalReferenceService, "targetService");
            Assertion.Assert.IsNotNull(protectableItemServiceIde, "targetService");
            this.globalReferenceService = globalReferenceService;
            this.protectableItemServiceIde = protectableItemServiceIde;
        }

        /// <summary>
        /// Gets the specified objects.
        /// </summary>
        /// <typeparam name="T">The type of objects to get.</typeparam>
        /// <param name="includeSubItems">if set to <c>true</c> [include sub items].</param>
        /// <returns>Get the objects.</returns>
        private T[] GetObjects<T>(bool includeSubItems) where T : class
        {
            // All filtered queries start from this one unfiltered lookup, so each call queries the
            // global reference service again.
            return this.globalReferenceService.GetObjects<T>(includeSubItems);
        }

        /// <summary>
        /// Gets only enabled protectable items.
        /// </summary>
        /// <typeparam name="T">The type of objects to get.</typeparam>
        /// <param name="includeSubItems">if set to <c>true</c> [include sub items].</param>
        /// <returns>
        /// Get the objects.
        /// </returns>
        public T[] GetEnabledObjects<T>(bool includeSubItems) where T : class
        {
            // The result holds only items the protectable item service reports as enabled.
            return this.GetObjects<T>(includeSubItems)
                .Where(this.GetEnabledProtectedItem)
                .ToArray();
        }

        /// <summary>
        /// Gets only visible protectable items.
        /// </summary>
        /// <typeparam name="T">The type of objects to get.</typeparam>
        /// <param name="includeSubItems">if set to <c>true</c> [include sub items].</param>
        /// <returns>
        /// Get the objects.
        /// </returns>
        public T[] GetVisibleObjects<T>(bool includeSubItems) where T : class
        {
            // The result holds only items the protectable item service reports as visible.
            return this.GetObjects<T>(includeSubItems)
                .Where(this.GetVisibleProtectedItem)
                .ToArray();
        }

        /// <summary>
        /// Gets only disabled protectable items.
        /// </summary>
        /// <typeparam name="T">The type of objects to get.</typeparam>
        /// <param name="includeSubItems">if set to <c>true</c> [include sub items].</param>
        /// <returns>
        /// Get the objects.
        /// </returns>
        public T[] GetDisabledObjects<T>(bool includeSubItems) where T : class
        {
            // Disabled is the exact complement of the enabled filter, so together the two cover
            // every item once.
            return this.GetObjects<T>(includeSubItems)
                .Where(this.GetDisabledProtectedItem)
                .ToArray();
        }

        /// <summary>
        /// Gets only hidden protectable items.
        /// </summary>
        /// <typeparam name="T">The type of objects to get.</typeparam>
        /// <param name="includeSubItems">if set to <c>true</c> [include sub items].</param>
        /// <returns>
        /// Get the objects.
        /// </returns>
        public T[] GetInvisibleObjects<T>(bool includeSubItems) where T : class
        {
            // Invisible is the exact complement of the visible filter.
            return this.GetObjects<T>(includeSubItems)
                .Where(this.GetInvisibleProtectedItem)
                .ToArray();
        }

        /// <summary>
        /// Get enabled protected item.
        /// IProtectableItem is found in the whole collection obtained
        /// via GetObjects method, and IProtectableItemServiceIde is
        /// queried using the IProtectableItem that has been found.
        /// </summary>
        /// <typeparam name="T0">Narrows down the search to objects on
        /// which we can actually query the IProtectableItemService.IsEnabled.
        /// </typeparam>
        /// <param name="a">The input anonymous element to the lambda expression.</param>
        /// <returns>
        /// True if protected item is enabled; otherwise false.
        /// </returns>
        private bool GetEnabledProtectedItem<T0>(T0 a) where T0 : class
        {
            // Items that are not IProtectableItem reach the service as null, and the service's
            // answer for null decides whether they are kept.
            return this.protectableItemServiceIde.Value.IsEnabled(a as IProtectableItem);
        }

        /// <summary>
        /// Get visible protected item.
        /// IProtectableItem is found in the whole collection obtained
        /// via GetObjects method, and IProtectableItemServiceIde is
        /// queried using the IProtectableItem that has been found.
        /// </summary>
        /// <typeparam name="T0">Narrows down the search to objects on
        /// which we can actually query the IProtectableItemService.IsVisible.
        /// </typeparam>
        /// <param name="a">The input anonymous element to the lambda expression.</param>
        /// <returns>
        /// True if protected item is visible; otherwise false.
        /// </returns>
        private bool GetVisibleProtectedItem<T0>(T0 a) where T0 : class
        {
            // Items that are not IProtectableItem reach the service as null, as in the enabled
            // filter.
            return this.protectableItemServiceIde.Value.IsVisible(a as IProtectableItem);
        }

        /// <summary>
        /// Get disabled protected item.
        /// IProtectableItem is found in the whole collection obtained
        /// via GetObjects method, and IProtectableItemServiceIde is
        /// queried using the IProtectableItem that has been found.
        /// </summary>
        /// <typeparam name="T0">Narrows down the search to objects on
        /// which we can actually query the IProtectableItemService.IsEnabled.
        /// </typeparam>
        /// <param name="a">The input anonymous element to the lambda expression.</param>
        /// <returns>
        /// True if protected item is disabled; otherwise false.
        /// </returns>
        private bool GetDisabledProtectedItem<T0>(T0 a) where T0 : class
        {
            // Negates IsEnabled, so any item the enabled filter rejects, including a
            // non-protectable one, lands here.
            return this.protectableItemServiceIde.Value.IsEnabled(a as IProtectableItem) == false;
        }

        /// <summary>
        /// Get invisible protected item.
        /// IProtectableItem is found in the whole collection obtained
        /// via GetObjects method, and IProtectableItemServiceIde is
        /// queried using the IProtectableItem that has been found.
        /// </summary>
        /// <typeparam name="T0">Narrows down the search to objects on
        /// which we can actually query the IProtectableItemService.IsVisible.
        /// </typeparam>
        /// <param name="a">The input anonymous element to the lambda expression.</param>
        /// <returns>
        /// True if protected item is invisible; otherwise false.
        /// </returns>
        private bool GetInvisibleProtectedItem<T0>(T0 a) where T0 : class
        {
            // Negates IsVisible, so any item the visible filter rejects lands here.
            return this.protectableItemServiceIde.Value.IsVisible(a as IProtectableItem) == false;
        }
    }
}
