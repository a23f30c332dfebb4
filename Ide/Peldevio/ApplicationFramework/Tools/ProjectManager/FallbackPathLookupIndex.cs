/*
 * Resolves slash-separated project paths to objects, and gathers objects of a requested type from
 * the tree of the project that the lazily obtained project manager holds. A lookup puts the path
 * under the "My Project/" root and finds the designer project item named by the first segment
 * after that root. It then walks that item's named sub-items, picks a screen alias instance, or
 * returns the item's object or its screen's alias configuration. Collection walks the project
 * items depth-first and filters contained objects, and optionally their sub-items, by type.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.ComponentModel.Design;
	using System.Linq;

	using Peldevio.ApplicationFramework.Common.Utilities;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
	using Peldevio.ApplicationFramework.Controls.Screen.Alias;
	using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;

	using Core.Api.GlobalReference;
	using Core.Api.Service;
	using Core.Api.Utilities;

	using log4net;

	[Export(typeof(IFallbackPathLookupIndex))]
	public sealed class FallbackPathLookupIndex : IFallbackPathLookupIndex
	{
		/// <summary>
		/// Read through Value on each lookup, so the project is fetched at call time rather than at
		/// construction.
		/// </summary>
		private readonly ILazy<IProjectManager> m_ProjectManager;

		private static readonly ILog Log = LogManager.GetLogger(typeof(FallbackPathLookupIndex));

		/// <summary>
		/// Parameterless constructor that takes the project manager from the service container.
		/// </summary>
		public FallbackPathLookupIndex()
			: this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
		{
		}

		public FallbackPathLookupIndex(ILazy<IProjectManager> projectManager)
		{
			global::Core.Utilities.Assertion.Assert.IsNotNull(projectManager, nameof(projectManager));

			this.m_ProjectManager = projectManager;
		}

		/// <summary>
		/// Depth-first walk that appends matching objects to result; type may be null, in which
		/// case only T decides a match.
		/// </summary>
		private static void CollectObjects<T>(IEnumerable<IProjectItem> projectItems, List<T> result, Type type, bool recurse, string[] excludedRoots)
		{
			IEnumerator<IProjectItem> enumerator = projectItems.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					IProjectItem projectItem = enumerator.Current;
					// Children are visited before the exclusion check, so descendants of an
					// excluded item are still collected; only the excluded item itself is skipped.
					CollectObjects(projectItem.ProjectItems, result, type, recurse, excludedRoots);
					if (excludedRoots.Contains(projectItem.Name)) {
						continue;
					}
					bool isOfType = IsOfType(projectItem, type, typeof(T));
					// Same as recurse || isOfType: with recurse every item's object is tested by
					// AddIfMatching and its sub-items are added too, while without it only items
					// whose type matches are considered.
					if ((!recurse && isOfType) || recurse) {
						if (projectItem.ContainedObject != null) {
							AddIfMatching(projectItem.ContainedObject, result, type);
							if (recurse) {
								CollectSubItems(projectItem.ContainedObject, result, type);
							}
						}
					} else {
						continue;
					}
				}
			} finally {
				if (enumerator != null) {
					enumerator.Dispose();
				}
			}
		}

		/// <summary>
		/// Designer items are judged by their designer type, other items by the runtime type of
		/// their contained object, and items with neither give false.
		/// </summary>
		private static bool IsOfType(IProjectItem projectItem, Type type, Type genericType)
		{
			Type itemType;
			IDesignerProjectItem designerProjectItem = projectItem as IDesignerProjectItem;
			if (designerProjectItem != null) {
				itemType = designerProjectItem.DesignerType;
			} else {
				if (projectItem.ContainedObject != null) {
					itemType = projectItem.ContainedObject.GetType();
				} else {
					return false;
				}
			}
			if (IsAssignableTo(itemType, new Type[] { type, genericType })) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the first non-null candidate decides: for {null, typeof(Button)} the answer is
		/// whether type is assignable to Button, and any later candidates are ignored.
		/// </summary>
		private static bool IsAssignableTo(Type type, params Type[] candidateTypes)
		{
			for (int index = 0; index < candidateTypes.Length; index++) {
				Type candidateType = candidateTypes[index];
				if (candidateType != null) {
					return candidateType.IsAssignableFrom(type);
				}
			}
			return false;
		}

		/// <summary>
		/// Adds matching direct sub-items only, one level deep; containers without ISubItems or
		/// with null Items add nothing.
		/// </summary>
		private static void CollectSubItems<T>(object container, List<T> result, Type type)
		{
			ISubItems subItems = container as ISubItems;
			if (subItems == null || subItems.Items == null) {
				return;
			}
			foreach (var item in subItems.Items) {
				AddIfMatching(item, result, type);
			}
		}

		private static void AddIfMatching<T>(object item, List<T> result, Type type)
		{
			if (item != null) {
				Type itemType = item.GetType();
				if (IsAssignableTo(itemType, new Type[] { type, typeof(T) })) {
					result.Add((T)item);
				}
			}
		}

		/// <summary>
		/// Exact match on normalized names, so "Screen1" and "My Project/Screen1" find the same
		/// item; returns null when no project is loaded.
		/// </summary>
		private IDesignerProjectItem FindDesignerProjectItem(string path)
		{
			path = NormalizePath(path);
			if (m_ProjectManager.Value.Project != null) {
				IDesignerProjectItem[] designerProjectItems = ((IProjectItem)m_ProjectManager.Value.Project).GetDesignerProjectItems();
				for (int index = 0; index < designerProjectItems.Length; index++) {
					IDesignerProjectItem designerProjectItem = designerProjectItems[index];
					// The item name is normalized the same way as the path before comparing.
					string itemPath = NormalizePath(designerProjectItem.Name);
					if (path == itemPath) {
						return designerProjectItem;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Empty or null paths give null without touching the project manager.
		/// </summary>
		private T FindObject<T>(string path) where T : class
		{
			if ((string.IsNullOrEmpty(path))) {
				return default(T);
			}
			path = NormalizePath(path);
			{
				// Example: "Screen1/Button1" becomes "My Project/Screen1/Button1", so the root
				// name is "Screen1".
				string rootName = GetRootName(path);
				IDesignerProjectItem designerProjectItem = FindDesignerProjectItem(rootName);
				if (designerProjectItem != null) {
					string itemPath = NormalizePath(designerProjectItem.Name);
					// A path continues into the item only when it starts with the item path
					// followed by a slash; otherwise a screen item resolves to its root screen's
					// alias member and any other item to its contained object.
					if (IsSubPath(path, itemPath)) {
						// If the child is not found, execution falls through to the debug log and
						// returns null rather than trying the other branches.
						object child = FindChildObject(designerProjectItem.ContainedObject, path);
						if (child != null) {
							return child as T;
						}
					} else if (designerProjectItem is IScreenDesignerProjectItem) {
						Screen screen;
						screen = ((IDesignerHost)((IScreenDesignerProjectItem)designerProjectItem).DesignerHost).RootComponent as Screen;
						if (screen != null) {
							return screen.AliasConfiguration as T;
						}
					} else {
						return designerProjectItem.ContainedObject as T;
					}
				}
				// Failures are not logged while the project is still loading.
				if (Log.IsDebugEnabled) {
					if ((!m_ProjectManager.Value.IsProjectLoading)) {
						Log.Debug("Global Path find failing on " + path);
					}
				}
			}
			return default(T);
		}

		private static bool IsSubPath(string path, string parentPath)
		{
			return path.StartsWith(parentPath + "/");
		}

		private static string GetRootName(string path)
		{
			// Index 1 is the segment after the "My Project" prefix; a path with no slash gives
			// null.
			string[] parts = (path).Split(char.Parse("/"));
			if (parts.Length > 1) {
				return parts[1];
			}
			return null;
		}

		/// <summary>
		/// Idempotent: paths already under "My Project/" are unchanged, and null or empty stay as
		/// they are.
		/// </summary>
		private string NormalizePath(string path)
		{
			if ((!string.IsNullOrEmpty(path))) {
				if ((!path.StartsWith("My Project/"))) {
					path = "My Project/" + path;
				}
			}
			return path;
		}

		/// <summary>
		/// Returns an empty array when no project is loaded; no type filter beyond T is passed.
		/// </summary>
		private T[] GetObjects<T>(string[] excludedRoots, bool recurse)
		{
			if ((m_ProjectManager.Value.Project == null)) {
				return new T[0];
			}
			List<T> result = new List<T>();
			CollectObjects(((IProjectItem)m_ProjectManager.Value.Project).ProjectItems, result, null, recurse, excludedRoots);
			return result.ToArray();
		}

		/// <summary>
		/// Resolves the rest of a path inside root, for example "My Project/Screen1/Panel1/Button1"
		/// with root named "Screen1" becomes the parts Panel1, Button1.
		/// </summary>
		private object FindChildObject(object root, string path)
		{
			if (path.StartsWith("My Project/")) {
				path = path.Substring("My Project/".Length);
			}
			string[] parts = (path).Split(char.Parse("/"));
			string rootName = GetName(root);
			// The root's own name is dropped only when it is the first segment, so the remaining
			// parts are relative to root.
			if (parts[0] == rootName) {
				parts = parts.Skip(1).ToArray();
			}
			AliasInstance aliasInstance;
			// For a screen, the last segment is tried first as an alias instance name, before any
			// sub-item walk.
			if (TryGetAliasInstance(root as Screen, parts.LastOrDefault(), out aliasInstance)) {
				return aliasInstance;
			}
			ISubItemsBase container = root as ISubItemsBase;
			// Each part must name an item in the current container; a non-container in the middle
			// leaves container null, so the next lookup returns null.
			for (int index = 0; index < parts.Length; index++) {
				object item = FindItemByName(container, parts[index]);
				if ((item == null)) {
					return null;
				}
				if (index == parts.Length - 1) {
					return item;
				}
				container = item as ISubItemsBase;
			}
			return null;
		}

		private static bool TryGetAliasInstance(Screen screen, string name, out AliasInstance aliasInstance)
		{
			aliasInstance = null;
			if ((screen == null)) {
				return false;
			}
			if (string.IsNullOrEmpty(name)) {
				return false;
			}
			// Only screens that the project item finder maps to a screen designer item take part
			// in alias lookup.
			if ((!(ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(screen) is IScreenDesignerProjectItem))) {
				return false;
			}
			if ((screen.AliasConfiguration == null)) {
				return false;
			}
			aliasInstance = FindAliasInstance(screen.AliasConfiguration, name);
			return (aliasInstance != null);
		}

		/// <summary>
		/// Explicit instances win; otherwise the definitions' default instance is returned if its
		/// name matches.
		/// </summary>
		private static AliasInstance FindAliasInstance(IAliasConfiguration aliasConfiguration, string name)
		{
			AliasInstance aliasInstance = aliasConfiguration.Instances.FirstOrDefault(instance => instance.Name == name);
			if ((aliasInstance != null)) {
				return aliasInstance;
			}
			if (aliasConfiguration.Definitions.CreateDefaultInstance().Name == name) {
				return aliasConfiguration.Definitions.CreateDefaultInstance();
			}
			return null;
		}

		private object FindItemByName(ISubItemsBase container, string name)
		{
			if ((container == null)) {
				return null;
			}
			foreach (object item in container.Items) {
				if (GetName(item) == name) {
					return item;
				}
			}
			return null;
		}

		private string GetName(object item)
		{
			return ElementHelper.GetVariableName(item);
		}

		/// <summary>
		/// Explicit interface implementations that forward to the private lookup and collection
		/// methods.
		/// </summary>
		T IFallbackPathLookupIndex.GetObject<T>(string path)
		{
			return this.FindObject<T>(path);
		}

		T[] IFallbackPathLookupIndex.GetObjects<T>(string[] excludedRoots, bool recurse)
		{
			return (GetObjects<T>(excludedRoots, recurse));
		}
	}
}
