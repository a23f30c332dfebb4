/*
 * Resolves dot-separated paths rooted at "Globals" to objects of the open designer project, and
 * lists the project's tags by requested type. GetObject puts the "Globals." prefix on the path and
 * checks a path cache. On a miss it finds the designer project item named by the segment after the
 * root, then walks that item's sub-items by Site or IName name. GetObjects returns the global
 * controller when it is a T; otherwise it filters all tags to T and caches the array per type.
 * Both caches are replaced whenever a project opens or closes or tags change, and Dispose unhooks
 * those handlers.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using global::Core.Utilities.Assertion;
    using Core.Api.DataSource;
    using Core.Api.GlobalReference;
    using Interfaces;
    using Interfaces.Events;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Resolves tag paths to the objects of the open project and caches the results.
    /// </summary>
    internal sealed class TagsPathLookupIndexIde : IPathLookupIndex, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Root segment of every model path; a path equal to this alone resolves to the global
        /// controller itself.
        /// </summary>
        private const string RootNameField = "Globals";
        private const string DotSymbol = ".";

        /// <summary>
        /// Maps a "Globals."-prefixed path to its resolved object; only non-null results that cast
        /// to the requested type are stored.
        /// </summary>
        private IDictionary<string, object> objectsAndValueCached;
        /// <summary>
        /// Per-type results of GetObjects; filled only for types assignable to IDataSourceValue or
        /// ITag.
        /// </summary>
        private IDictionary<Type, Array> allClassTagsCached;

        private readonly IGlobalController globalController;
        private readonly IProjectManager projectManager;
        private readonly ITagChangedNotificationServiceCF tagChangedNotificationService;

        /// <summary>
        /// True if the object has been disposed. False otherwise.
        /// </summary>
        private bool disposed;

        #endregion Private Fields

        /// <summary>
        /// "Globals.", the prefix that GetModelPath adds and that GetObject(object, string) strips.
        /// </summary>
        private static string CachedGlobalsName => RootNameField + DotSymbol;

        public TagsPathLookupIndexIde(
            IGlobalController globalController,
            IProjectManager projectManager,
            ITagChangedNotificationServiceCF tagChangedNotificationService)
        {
            Assert.IsNotNull(globalController, nameof(globalController));
            Assert.IsNotNull(projectManager, nameof(projectManager));
            Assert.IsNotNull(tagChangedNotificationService, nameof(tagChangedNotificationService));

            this.tagChangedNotificationService = tagChangedNotificationService;
            this.projectManager = projectManager;
            this.globalController = globalController;

            this.InitializeCaches();
            // The event sources hold this instance through these handlers until Dispose unhooks
            // them.
            this.RegisterForEvents();
        }

        /// <summary>
        /// Swaps in new empty dictionaries rather than clearing the old ones; it runs at
        /// construction and from every event handler, so stale lookups are dropped.
        /// </summary>
        private void InitializeCaches()
        {
            this.objectsAndValueCached = new Dictionary<string, object>();
            this.allClassTagsCached = new Dictionary<Type, Array>();
        }

        /// <summary>
        /// Returns the second dot-separated segment, or null when there is no dot; for example,
        /// "Globals.Plc1.Tag" gives "Plc1".
        /// </summary>
        private static string TrimEnd(string nameParam)
        {
            string[] temp = nameParam.Split(char.Parse(DotSymbol));

            if (temp.Length <= 1)
                return null;

            return temp[1];
        }

        #region IPathLookupIndex Interface

        public string RootName => RootNameField;

        public T GetObject<T>(string path) where T : class
        {
            Assert.IsNotNullOrEmpty(path, nameof(path));

            // With no project open, the result is null and the caches are left untouched.
            if (!this.ProjectExists())
                return default;

            // The raw path is compared before prefixing, so only the exact "Globals" yields the
            // controller; "Globals." does not.
            if (string.Equals(path, this.RootName))
                return this.globalController as T;

            // For example, "Plc1.Tag" becomes "Globals.Plc1.Tag", and an already-prefixed path is
            // unchanged, so both forms share one cache entry.
            path = GetModelPath(path);

            object currentObject;
            // A cached object of another type comes back as null through the as cast.
            if (this.objectsAndValueCached.TryGetValue(path, out currentObject))
                return currentObject as T;

            string itemName = TrimEnd(path);

            IDesignerProjectItem item = this.FindDesignerItemByName(itemName);
            if (item == null)
                return default;

            // For example, an item named "Plc1" gives "Globals.Plc1".
            string itemPath = GetModelPath(item.Name);
            // At least one segment must follow the item, so a path naming only the item, such as
            // "Globals.Plc1", returns null.
            if (IsObjectContainedInProjectItem(path, itemPath))
            {
                object result = GetObject(item.ContainedObject, path);
                if (result != null)
                {
                    T typedResult = result as T;
                    // Misses and results of the wrong type are not cached, so they are resolved
                    // again on every call.
                    if (typedResult != null)
                        this.objectsAndValueCached.Add(path, typedResult);

                    return typedResult;
                }
            }

            return default;
        }

        public T[] GetObjects<T>(bool includeMembers = true) where T : class
        {
            if (!this.ProjectExists())
                return new T[0];

            // When the controller itself is a T, it is the only result, whatever includeMembers
            // says.
            if (this.globalController as T != null)
                return new T[] { this.globalController as T };

            if (!includeMembers)
                return new T[0];

            Array cachedArray;
            T[] resultArray = new T[0];

            // The array was stored as T[] under this exact type, so the cast back holds.
            if (this.allClassTagsCached.TryGetValue(typeof(T), out cachedArray))
                resultArray = cachedArray as T[];
            else
            {
                // For any other type the result is an empty array that is never cached, so it is
                // rebuilt on each call.
                if (IsTypeOf<T, IDataSourceValue>() || IsTypeOf<T, ITag>())
                {
                    // Fetches every tag as ITag and keeps only those that are also T.
                    resultArray = Enumerable.OfType<T>(this.globalController.GetAllTags<ITag>(TagsPredicate.All)).ToArray();

                    // The same array instance goes to every later caller for this type until the
                    // next cache reset.
                    this.allClassTagsCached.Add(typeof(T), resultArray);
                }
            }

            return resultArray;
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">Whether the object should be disposed or not.</param>
        private void Dispose(bool disposing)
        {
            // Repeated calls do nothing once the instance is disposed.
            if (this.disposed)
                return;

            if (disposing)
            {
                // Detaches the handlers so the project manager and the notification service no
                // longer reference this instance.
                this.UnregisterForEvents();
                this.disposed = true;
            }
        }

        #endregion IPathLookupIndex Interface

        /// <summary>
        /// Gets a value indicating whether <typeparamref name="T0"/> derives from or implements <typeparamref name="T1"/>.
        /// </summary>
        /// <typeparam name="T0">The type to check if it derives from or implements <typeparamref name="T1"/>.</typeparam>
        /// <typeparam name="T1">The base type to check if <typeparamref name="T0"/> is assignable to.</typeparam>
        /// <returns><see langword="true"/> if <typeparamref name="T0"/> is assignable to an instance of <typeparamref name="T1"/>; otherwise, <see langword="false"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static bool IsTypeOf<T0, T1>() where T0 : class
            => typeof(T1).IsAssignableFrom(typeof(T0));

        /// <summary>
        /// The trailing dot stops item "Globals.Plc1" from matching the path "Globals.Plc10.X".
        /// </summary>
        private static bool IsObjectContainedInProjectItem(string path, string itemPath)
            => path.StartsWith(itemPath + ".");

        /// <summary>
        /// Null or empty input is returned unchanged; every other path gets the "Globals." prefix
        /// unless it already has it.
        /// </summary>
        private static string GetModelPath(string pathParam)
        {
            if (!string.IsNullOrEmpty(pathParam) && !pathParam.StartsWith(CachedGlobalsName))
                pathParam = CachedGlobalsName + pathParam;

            return pathParam;
        }

        /// <summary>
        /// Compares the normalized name with "Globals." plus each item's Name; the first match
        /// wins, and the result is null with no project or no match.
        /// </summary>
        private IDesignerProjectItem FindDesignerItemByName(string projectItemName)
        {
            projectItemName = GetModelPath(projectItemName);

            if (this.ProjectExists())
            {
                IDesignerProjectItem[] projectItems = this.projectManager.Project.GetDesignerProjectItems();

                for (int projIndex = 0; projIndex < projectItems.Length; ++projIndex)
                {
                    IDesignerProjectItem projectItem = projectItems[projIndex];
                    string modelProjectItemName = CachedGlobalsName + projectItem.Name;
                    if (projectItemName == modelProjectItemName)
                        return projectItem;
                }
            }

            return null;
        }

        /// <summary>
        /// For example, "Globals.Plc1.Group.Tag" splits into Plc1, Group and Tag; when
        /// objectToSearch is named "Plc1", that segment is dropped, then Group is found among its
        /// Items and Tag among Group's Items.
        /// </summary>
        private static object GetObject(object objectToSearch, string path)
        {
            if (path.StartsWith(CachedGlobalsName))
                path = path.Substring(CachedGlobalsName.Length);

            string[] pathSegments = path.Split(char.Parse("."));

            string modelPath = GetName(objectToSearch);

            // When the first segment differs from the container's own name, it is kept and looked
            // up as a sub-item instead.
            if (pathSegments[0] == modelPath)
                pathSegments = Enumerable.Skip(pathSegments, 1).ToArray();

            ISubItemsBase currentObject = objectToSearch as ISubItemsBase;

            // An empty segment list skips the loop and returns null.
            for (int segmentIndex = 0; segmentIndex < pathSegments.Length; ++segmentIndex)
            {
                var targetObject = FindItemInSubItems(currentObject, pathSegments[segmentIndex]);

                if (targetObject == null)
                    return null;

                if (segmentIndex == pathSegments.Length - 1)
                    return targetObject;

                // A non-ISubItemsBase intermediate becomes null, so the next FindItemInSubItems
                // returns null and ends the walk.
                currentObject = targetObject as ISubItemsBase;
            }

            return null;
        }

        private static object FindItemInSubItems(ISubItemsBase subItems, string name)
        {
            if (subItems == null)
                return null;

            // Linear search; the first member with a matching name wins.
            foreach (object member in subItems.Items)
            {
                if (GetName(member) == name)
                    return member;
            }

            return null;
        }

        /// <summary>
        /// A sited component's Site name takes priority over IName; an object with neither gets an
        /// empty name.
        /// </summary>
        private static string GetName(object member)
        {
            if (member is System.ComponentModel.IComponent component && component.Site != null)
                return component.Site.Name;

            if (member is IName name)
                return name.Name;

            return string.Empty;
        }

        private bool ProjectExists()
            => this.projectManager.Project != null;

        #region Event Handlers

        /// <summary>
        /// Each handler resets both caches, because paths and tag lists may differ in the new
        /// project or tag state.
        /// </summary>
        private void OnProjectOpened(object sender, EventArgs e)
            => this.InitializeCaches();

        private void OnProjectClosed(object sender, EventArgs e)
            => this.InitializeCaches();

        private void OnFlatTagsChanged(object sender, EventArgs e)
            => this.InitializeCaches();

        private void OnStructuredTagsChanged(object sender, EventArgs e)
            => this.InitializeCaches();

        /// <summary>
        /// Registers for events.
        /// </summary>
        private void RegisterForEvents()
        {
            this.projectManager.ProjectOpened += this.OnProjectOpened;
            this.projectManager.ProjectClosed += this.OnProjectClosed;
            this.tagChangedNotificationService.FlatTagsChanged += this.OnFlatTagsChanged;
            this.tagChangedNotificationService.StructuredTagsChanged += this.OnStructuredTagsChanged;
        }

        /// <summary>
        /// Unregisters for events.
        /// </summary>
        private void UnregisterForEvents()
        {
            this.projectManager.ProjectOpened -= this.OnProjectOpened;
            this.projectManager.ProjectClosed -= this.OnProjectClosed;
            this.tagChangedNotificationService.FlatTagsChanged -= this.OnFlatTagsChanged;
            this.tagChangedNotificationService.StructuredTagsChanged -= this.OnStructuredTagsChanged;
        }

        #endregion Event Handlers
    }
}
