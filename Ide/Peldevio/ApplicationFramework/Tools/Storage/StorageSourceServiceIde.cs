/*
 * Keeps listeners informed when the storage tables defined in the open project may have changed,
 * and lists the table-source designers in that project. The constructor subscribes to the project
 * manager. On project load it hooks item-removal events on tree items and property changes on
 * designer items, and on close it removes those hooks. When an item is added whose designer
 * implements IStorageTableSource, its root component is watched and TableAdded is raised. A change
 * to "TableName" raises TableNameChanged, and removal from a watched group raises TableRemoved.
 * Project items are found through IProjectItemFinder from the service container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Threading;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Designer;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.Storage;

internal sealed class StorageSourceServiceIde : IStorageSourceServiceIde
{
	private readonly IProjectManager projectManager;

	/// <summary>
	/// Backing delegate for TableNamesChanged. It is null while there are no subscribers.
	/// </summary>
	private EventHandler<TableChangedEventArgs> tableNamesChanged;

	event EventHandler<TableChangedEventArgs> IStorageSourceServiceIde.TableNamesChanged
	{
		add
		{
			EventHandler<TableChangedEventArgs> eventHandler = tableNamesChanged;
			EventHandler<TableChangedEventArgs> snapshot;
			// Lock-free add: the new handler is combined with a snapshot, and CompareExchange
			// stores the result only if the field still holds that snapshot. If another thread
			// changed the field in between, the returned value differs, becomes the new snapshot,
			// and the combine is retried.
			do
			{
				snapshot = eventHandler;
				EventHandler<TableChangedEventArgs> combinedHandler = (EventHandler<TableChangedEventArgs>)Delegate.Combine(snapshot, value);
				eventHandler = Interlocked.CompareExchange(ref tableNamesChanged, combinedHandler, snapshot);
			}
			while ((object)eventHandler != snapshot);
		}
		remove
		{
			EventHandler<TableChangedEventArgs> eventHandler = tableNamesChanged;
			EventHandler<TableChangedEventArgs> snapshot;
			// Same retry loop as add. Delegate.Remove returns null once the last handler is
			// removed, so the field goes back to null.
			do
			{
				snapshot = eventHandler;
				EventHandler<TableChangedEventArgs> remainingHandler = (EventHandler<TableChangedEventArgs>)Delegate.Remove(snapshot, value);
				eventHandler = Interlocked.CompareExchange(ref tableNamesChanged, remainingHandler, snapshot);
			}
			while ((object)eventHandler != snapshot);
		}
	}

	public StorageSourceServiceIde(IProjectManager projectManager)
	{
		Assert.IsNotNull(projectManager, "projectManager");
		this.projectManager = projectManager;
		this.projectManager.ProjectLoaded += OnProjectProjectLoaded;
		// Two handlers share ProjectItemAdded: one watches table-source designers and the other
		// hooks the parent group of tree items, so both can run for one added item.
		this.projectManager.ProjectItemAdded += OnProjectItemAdded;
		this.projectManager.ProjectItemAdded += OnProjectItemAddedTreeItems;
		this.projectManager.ProjectClosed += OnProjectClosed;
	}

	IEnumerable<IStorageSourceItemInfo> IStorageSourceServiceIde.GetStorageSourceItemInfos<TFilter>()
	{
		return GetStorageSourceItemInfos<TFilter>();
	}

	private void OnProjectItemAddedTreeItems(object? sender, ProjectItemFactoryEventArgs e)
	{
		if (e.ProjectItem is IProjectTreeItem projectTreeItem)
		{
			// The parent is hooked, not the item, so later removals of that parent's children
			// reach OnProjectItemRemoved and OnTreeItemRemoved.
			SubscribeGroupEvents(projectTreeItem.Parent);
		}
	}

	private void OnProjectItemAdded(object? sender, ProjectItemFactoryEventArgs e)
	{
		// All three checks must pass: the item is a designer item, its designer type implements
		// IStorageTableSource, and its root component raises PropertyChanged.
		if (e.ProjectItem is IDesignerProjectItem designerProjectItem && !(GetTableSourceDesigner(designerProjectItem, typeof(IStorageTableSource)) == null) && designerProjectItem.DesignerHost.RootComponent is INotifyPropertyChanged notifyPropertyChanged)
		{
			notifyPropertyChanged.PropertyChanged += OnDesignerPropertyChanged;
			RaiseTableNamesChangedEvent(new TableChangedEventArgs(TableChange.TableAdded));
		}
	}

	private void OnProjectProjectLoaded(object? sender, EventArgs e)
	{
		// Only BeforeItemRemoved is hooked here; ItemRemoved is hooked only through
		// SubscribeGroupEvents.
		GetProjectTreeItems().Each(delegate(IProjectTreeItem item)
		{
			item.BeforeItemRemoved += OnProjectItemRemoved;
		});
		GetDesignerProjectItems().Each(SubscribeDesignerPropertyChanged);
	}

	private void OnProjectClosed(object? sender, EventArgs e)
	{
		GetProjectTreeItems().Each(delegate(IProjectTreeItem item)
		{
			item.BeforeItemRemoved -= OnProjectItemRemoved;
		});
		GetDesignerProjectItems().Each(UnsubscribeDesignerPropertyChanged);
	}

	private void SubscribeGroupEvents(IProjectTreeItem treeItem)
	{
		treeItem.BeforeItemRemoved += OnProjectItemRemoved;
		treeItem.ItemRemoved += OnTreeItemRemoved;
	}

	private void UnSubscribeGroupEvents(IProjectTreeItem treeItem)
	{
		treeItem.BeforeItemRemoved -= OnProjectItemRemoved;
		treeItem.ItemRemoved -= OnTreeItemRemoved;
	}

	private void SubscribeDesignerPropertyChanged(INotifyPropertyChanged notifyPropertyChanged)
	{
		notifyPropertyChanged.PropertyChanged += OnDesignerPropertyChanged;
	}

	private void UnsubscribeDesignerPropertyChanged(INotifyPropertyChanged notifyPropertyChanged)
	{
		notifyPropertyChanged.PropertyChanged -= OnDesignerPropertyChanged;
	}

	private void OnTreeItemRemoved(object? sender, ObjectEventArgs e)
	{
		// TableRemoved is raised for any removal from a hooked group, whether or not the removed
		// item was a table source.
		RaiseTableNamesChangedEvent(new TableChangedEventArgs(TableChange.TableRemoved));
		if (e.Object is GroupProjectItem item)
		{
			UnSubscribeGroupEvents(item);
		}
	}

	private void OnProjectItemRemoved(object? sender, ObjectEventArgs e)
	{
		if (e.Object is IProjectItem projectItem)
		{
			// The removed item is wrapped in factory event args so it can go through the same
			// table-source check used when items are added.
			OnDesignerProjectItemRemoved(sender, new ProjectItemFactoryEventArgs(projectItem));
		}
	}

	private void OnDesignerProjectItemRemoved(object? sender, ProjectItemFactoryEventArgs e)
	{
		if (e.ProjectItem is IDesignerProjectItem designerProjectItem && !(GetTableSourceDesigner(designerProjectItem, typeof(IStorageTableSource)) == null) && designerProjectItem.DesignerHost.RootComponent is INotifyPropertyChanged notifyPropertyChanged)
		{
			UnsubscribeDesignerPropertyChanged(notifyPropertyChanged);
		}
	}

	private void OnDesignerPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		// Only an exact "TableName" match raises the event; a null or empty property name does
		// not.
		if (!(e.PropertyName != "TableName"))
		{
			RaiseTableNamesChangedEvent(new TableChangedEventArgs(TableChange.TableNameChanged));
		}
	}

	private void RaiseTableNamesChangedEvent(TableChangedEventArgs args)
	{
		this.tableNamesChanged.Fire(this, args);
	}

	private static IEnumerable<IStorageSourceItemInfo> GetStorageSourceItemInfos<T>() where T : class, IStorageTableSourceIde
	{
		// The list is built eagerly, so callers get a snapshot of the project at call time.
		List<IStorageSourceItemInfo> list = new List<IStorageSourceItemInfo>();
		using IEnumerator<IDesignerProjectItem> enumerator = GetDesignerProjectItems().GetEnumerator();
		while (enumerator.MoveNext())
		{
			IDesignerProjectItem current = enumerator.Current;
			// The filter is typeof(T), so only designers whose type implements T are returned.
			if (GetTableSourceDesigner(current, typeof(T)) is IStorageTableSourceIde designer)
			{
				IStorageSourceItemInfo storageSourceItemInfo = CreateStorageSourceItemInfo(current, designer);
				if (storageSourceItemInfo != null)
				{
					list.Add(storageSourceItemInfo);
				}
			}
		}
		return list;
	}

	private static IStorageTableSourceIde? GetTableSourceDesigner(IDesignerProjectItem designerProjectItem, Type type)
	{
		PeldevioDesignerAttribute customAttribute = GetCustomAttribute(designerProjectItem);
		if (customAttribute == null)
		{
			return null;
		}
		// Type.GetType returns null for a name it cannot resolve, so an unloadable designer type
		// is skipped instead of throwing.
		Type designerType = Type.GetType(customAttribute.DesignerTypeName);
		if (designerType == null)
		{
			return null;
		}
		// The lookup is by simple interface name, so any interface with that name matches
		// regardless of namespace. The root designer may still fail the cast below and yield null.
		if (designerType.GetInterface(type.Name) == null)
		{
			return null;
		}
		return designerProjectItem.DesignerHost.RootDesigner as IStorageTableSourceIde;
	}

	private static PeldevioDesignerAttribute? GetCustomAttribute(IDesignerProjectItem designerProjectItem)
	{
		// Exactly one PeldevioDesignerAttribute is required; zero or several yield null.
		if (designerProjectItem.DesignerType.GetCustomAttributes(typeof(PeldevioDesignerAttribute), inherit: true) is object[] array && array.Length == 1 && array[0] is PeldevioDesignerAttribute)
		{
			return array[0] as PeldevioDesignerAttribute;
		}
		return null;
	}

	private static IStorageSourceItemInfo CreateStorageSourceItemInfo(IDesignerProjectItem projectItem, IStorageTableSourceIde designer)
	{
		return new StorageSourceItemInfo(designer, projectItem.DesignerType);
	}

	private static IEnumerable<IDesignerProjectItem> GetDesignerProjectItems()
	{
		IProjectItemFinder serviceSafe = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
		// Without a finder service, load, close and queries all see an empty list and do nothing.
		if (serviceSafe == null)
		{
			return new List<IDesignerProjectItem>();
		}
		// Only items of type DesignerItemBase are returned.
		return serviceSafe.GetProjectItems(typeof(DesignerItemBase));
	}

	private static IEnumerable<IProjectTreeItem> GetProjectTreeItems()
	{
		IProjectItemFinder serviceSafe = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
		if (serviceSafe == null)
		{
			return new List<IProjectTreeItem>();
		}
		return serviceSafe.GetProjectItems<IProjectTreeItem>();
	}
}
