/*
 * Manages the list of numbered text resources on the CF multi-language server and switches
 * designer properties between plain resource strings and text-ID entries. Each operation reads the
 * server through the lazy service on every call, so it always works on the current server. Opening
 * a project subscribes to the text list's ListChanged event. Each change is relayed through
 * TextIDResourceItemsChanged, and a newly added item is first stamped with the open project's
 * Guid. Closing the project unsubscribes. The interface members are explicit implementations that
 * forward to protected virtual methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID
{
	public class TextIdService : ITextIdService
	{
		private readonly ILazy<IMultiLanguageServiceCF> multiLanguageServiceCF;
		private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;

		/// <summary>
		/// Backing delegate for the explicitly implemented TextIDResourceItemsChanged event; it is
		/// raised through Fire on every ListChanged notification from the text list.
		/// </summary>
		private EventHandler<ListChangedEventArgs> textIDResourceItemsChanged;

		public TextIdService(IProjectManager projectManager, ILazy<IMultiLanguageServiceCF> multiLanguageServiceCF, ILazy<IPropertyBinderFactory> propertyBinderFactory)
		{
			Assert.IsNotNull(projectManager, "projectManager is null.");
			Assert.IsNotNull(multiLanguageServiceCF, "multiLanguageServiceCF is null.");
			Assert.IsNotNull(propertyBinderFactory, "propertyBinderFactory is null.");

			this.multiLanguageServiceCF = multiLanguageServiceCF;
			this.propertyBinderFactory = propertyBinderFactory;

			// These handlers stay attached for the object's lifetime; the ListChanged subscription
			// itself is made per project in OnProjectOpened.
			projectManager.ProjectOpened += OnProjectOpened;
			projectManager.ProjectClosed += OnProjectClosed;
		}

		protected virtual IEnumerable<ITextIDResourceItem> TextIDResourceItems => multiLanguageServiceCF.Value.MultiLanguageServer.TextIDResourceItems;

		protected virtual ITextIDResourceItem CreateTextIDResourceItem()
		{
			// DefaultIfEmpty(0u) keeps Max from throwing on an empty list. For existing IDs 3, 7
			// and 5, the highest is 7, so the new item gets 8.
			var highestTextID = multiLanguageServiceCF.Value.MultiLanguageServer.TextIDResourceItems.Select(item => item.TextID).DefaultIfEmpty(0u).Max();

			// The next ID is one past the highest ID in the list, so an empty list starts at 1.
			return CreateTextIDResourceItemInternal(highestTextID + 1);
		}

		/// <summary>
		/// An existing item for textID is returned unchanged, and referenceText is ignored; only
		/// when no item has that ID is a new one created, with referenceText as its text.
		/// </summary>
		protected virtual ITextIDResourceItem CreateTextIDResourceItemIfNotExist(uint textID, string referenceText = "")
		{
			var textIDResourceItem = GetTextIDResourceItem(textID);

			return textIDResourceItem == null ? CreateTextIDResourceItemInternal(textID, referenceText) : textIDResourceItem;
		}

		protected virtual bool TextIDResourceItemExists(uint textID)
		{
			return GetTextIDResourceItem(textID) != null;
		}

		/// <summary>
		/// Removes the plain resource entry found for the designer property, then wraps that
		/// removed entry in a new TextIDDesignerResourceItem and adds it, so the old entry is never
		/// registered alongside the new one.
		/// </summary>
		protected virtual ITextIDDesignerResourceItem ChangeToTextID(uint textID, string designerName, string objectName, string propertyName)
		{
			ITextIDDesignerResourceItem textIDResourceItem = null;

			// remove resource string
			var designerResourceItem = multiLanguageServiceCF.Value.FindResourceItem(designerName, objectName, propertyName);
			multiLanguageServiceCF.Value.RemoveResourceItem(designerResourceItem);

			// add TextID
			textIDResourceItem = new TextIDDesignerResourceItem(textID, designerResourceItem);
			multiLanguageServiceCF.Value.AddResourceItem(textIDResourceItem);

			return textIDResourceItem;
		}

		/// <summary>
		/// Inverse of ChangeToTextID: it removes whatever entry is found for the property and adds
		/// a plain resource item built from value, which is returned.
		/// </summary>
		protected virtual IDesignerResourceItem ChangeFromTextID(string designerName, string objectName, string propertyName, object value)
		{
			// remove textID
			var designerResourceItem = multiLanguageServiceCF.Value.FindResourceItem(designerName, objectName, propertyName);
			multiLanguageServiceCF.Value.RemoveResourceItem(designerResourceItem);

			// add old value
			var newDesignerResourceItem = multiLanguageServiceCF.Value.AddResourceItem(designerName, objectName, propertyName, value);

			// dont know why but the binder doesnt work right away
			newDesignerResourceItem.IsActive = true;

			return newDesignerResourceItem;
		}

		protected virtual void ReplaceAllTextIDs()
		{
			// ToArray takes a snapshot of the matches first, so the removals and additions made in
			// the loop body do not run against a live enumeration of ResourceItems.
			var textIDDesignerResourceItems = multiLanguageServiceCF.Value.MultiLanguageServer.ResourceItems.Where(item => item is ITextIDDesignerResourceItem).ToArray();
			for (int i = 0; i < textIDDesignerResourceItems.Length; i++)
			{
				var textIDDesignerResourceItem = (ITextIDDesignerResourceItem)textIDDesignerResourceItems[i];

				// remove text ID
				multiLanguageServiceCF.Value.RemoveResourceItem(textIDDesignerResourceItem);

				// add loaded text
				var designerResourceItem = new DesignerResourceItem(textIDDesignerResourceItem.Key);
				// The replacement carries over only the Key of the removed text-ID item.
				multiLanguageServiceCF.Value.AddResourceItem(designerResourceItem);
			}
		}

		/// <summary>
		/// Resolves the binding in order. There is no binding: null. The source is an
		/// IDesignerResourceItem: that item. The object's binder is not an IPropertyBinderWpf:
		/// null. Otherwise: the WPF binder's description of the source for the named dependency
		/// property.
		/// </summary>
		protected virtual object GetBoundTextResource(DependencyObject dependencyObject, string propertyName)
		{
			var binding = dependencyObject.GetBinding(propertyName);
			if (binding == null)
			{
				return null;
			}

			if (binding.Source is IDesignerResourceItem designerResourceItem)
			{
				return designerResourceItem;
			}

			if (!(propertyBinderFactory.Value.GetPropertyBinder(dependencyObject) is IPropertyBinderWpf binderWpf))
			{
				return null;
			}

			return binderWpf.GetBindingSourceDescription(dependencyObject, dependencyObject.GetDependencyProperty(propertyName));
		}

		/// <summary>
		/// Shared by both creation paths; the text defaults to an empty string when no reference
		/// text is given.
		/// </summary>
		private ITextIDResourceItem CreateTextIDResourceItemInternal(uint textID, string text = "")
		{
			var textIDResourceItem = new TextIDResourceItem(textID, text);
			multiLanguageServiceCF.Value.MultiLanguageServer.TextIDResourceItems.AddUnique(textIDResourceItem);

			return textIDResourceItem;
		}

		private ITextIDResourceItem GetTextIDResourceItem(uint textID)
		{
			// Returns null when no item has the ID; if several items share it, the first in list
			// order is returned.
			return multiLanguageServiceCF.Value.MultiLanguageServer.TextIDResourceItems.Where(item => item.TextID == textID).FirstOrDefault();
		}

		private void OnTextIDResourceItemsChanged(ListChangedEventArgs args)
		{
			textIDResourceItemsChanged.Fire(this, args);
		}

		/// <summary>
		/// The list is cast to IBindingList to reach ListChanged; the cast throws if the server's
		/// list does not implement that interface.
		/// </summary>
		private void OnProjectOpened(object sender, EventArgs e)
		{
			((IBindingList)this.multiLanguageServiceCF.Value.MultiLanguageServer.TextIDResourceItems).ListChanged += OnTextIDResourceItemsChanged;
		}

		private void OnProjectClosed(object sender, EventArgs e)
		{
			// A null server at close leaves no list to detach from, so the method returns early
			// instead of dereferencing null.
			if (this.multiLanguageServiceCF.Value.MultiLanguageServer == null)
			{
				return;
			}

			((IBindingList)this.multiLanguageServiceCF.Value.MultiLanguageServer.TextIDResourceItems).ListChanged -= OnTextIDResourceItemsChanged;
		}

		private void OnTextIDResourceItemsChanged(object sender, ListChangedEventArgs args)
		{
			// Only additions get the project Guid; every change type, additions included, is then
			// relayed to subscribers.
			if (args.ListChangedType == ListChangedType.ItemAdded)
			{
				// Resolved from the service container when the event fires; without a project
				// manager or an open project, the added item's ProjectGuid is left as it is.
				var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
				// NewIndex is applied to the TextIDResourceItems property, which by default
				// returns the same list that raised the event; the cast throws if the added item
				// does not implement IProjectGuid.
				if (projectManager != null && projectManager.Project != null)
				{
					// we cannot do this in the TextIDResourceItem constructor, because it is first added to the TextIDResourceItems-List and then changed
					// if we set ProjectGuid in the constructor, the handler detect the change but it will be not saved into the project because the item is already added to the list
					// we will do this outside of this class or in the TextIDResourceItem class if we could detect item added - but it has to be done in the same class
					((IProjectGuid)TextIDResourceItems.ElementAt(args.NewIndex)).ProjectGuid = projectManager.Project.Guid;
				}
			}

			OnTextIDResourceItemsChanged(args);
		}

		/// <summary>
		/// This and the following explicit members only forward to the protected virtual methods,
		/// so overrides in subclasses take effect when callers go through ITextIdService.
		/// </summary>
		ITextIDResourceItem ITextIdService.CreateTextIDResourceItem()
		{
			return this.CreateTextIDResourceItem();
		}
		ITextIDResourceItem ITextIdService.CreateTextIDResourceItemIfNotExist(uint textID, string referenceText)
		{
			return this.CreateTextIDResourceItemIfNotExist(textID, referenceText);
		}
		bool ITextIdService.TextIDResourceItemExists(uint textID)
		{
			return this.TextIDResourceItemExists(textID);
		}
		IEnumerable<ITextIDResourceItem> ITextIdService.TextIDResourceItems => this.TextIDResourceItems;
		ITextIDDesignerResourceItem ITextIdService.ChangeToTextID(uint textID, string designerName, string objectName, string propertyName)
		{
			return this.ChangeToTextID(textID, designerName, objectName, propertyName);
		}
		IDesignerResourceItem ITextIdService.ChangeFromTextID(string designerName, string objectName, string propertyName, object value)
		{
			return this.ChangeFromTextID(designerName, objectName, propertyName, value);
		}
		void ITextIdService.ReplaceAllTextIDs()
		{
			this.ReplaceAllTextIDs();
		}
		object ITextIdService.GetBoundTextResource(DependencyObject dependencyObject, string propertyName)
		{
			return this.GetBoundTextResource(dependencyObject, propertyName);
		}
		/// <summary>
		/// The accessors store handlers in the private delegate field, which
		/// OnTextIDResourceItemsChanged raises.
		/// </summary>
		event EventHandler<ListChangedEventArgs> ITextIdService.TextIDResourceItemsChanged
		{
			add { this.textIDResourceItemsChanged += value; }
			remove { this.textIDResourceItemsChanged -= value; }
		}
	}
}
