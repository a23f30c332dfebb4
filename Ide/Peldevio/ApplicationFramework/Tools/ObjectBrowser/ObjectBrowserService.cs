/*
 * Mirrors the element tree of the active screen designer as a tree of IObject nodes under a lazily
 * created root container, and shows that tree as the ItemsSource of one ObjectBrowserControl.
 * SyncWithDesignerView is the entry point: it detaches from the previous view, makes sure the
 * control exists, copies the view's context menu, rebuilds the tree from the designer's root
 * elements, then subscribes to ScreenLoaded and the element change service. Added, removed and
 * parent-changed events then patch the tree in place, finding nodes by matching element Name.
 * Project closing clears the view and the tree, while designer disposal only detaches the element
 * change handlers.
 */
using Core.Api.Service;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Controls.ObjectBrowser;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.ObjectBrowser
{
	public class ObjectBrowserService : IObjectBrowserService
	{
		/// <summary>
		/// Created once on demand and reused afterwards; while it is null, tree updates only touch
		/// RootObject.
		/// </summary>
		private ObjectBrowserControl _objectBrowserControl;
		private readonly string _toolWindowKey;
		/// <summary>
		/// The view currently mirrored; when null, OnDesignerViewChanged and OnElementAdded do
		/// nothing and the context menu is cleared.
		/// </summary>
		private IScreenDesignerView _designerView;
		private IObjectContainer _rootObject;

		public ObjectBrowserService(string toolWindowKey)
		{
			_toolWindowKey = toolWindowKey;
			// Hooked once per service instance; these handlers are not removed anywhere in this
			// class.
			SubscribeToDesignerEvent();
		}

		/// <summary>
		/// Dereferences _designerView, so it is only usable while a view is set; the cast throws
		/// InvalidCastException if the designer is not an IScreenRootDesigner.
		/// </summary>
		private IScreenRootDesigner ScreenRootDesigner => (IScreenRootDesigner)_designerView.Designer;

		#region Methods

		private void SetContextMenu()
		{
            if (_objectBrowserControl == null)
                return;

            if (_designerView == null)
            {
                // Clear ContextMenu, means designer window has been closed
                _objectBrowserControl.ContextMenu = null;
                return;
            }

            _objectBrowserControl.ContextMenu = _designerView.ObjectContextMenu;
		}

		private void SetItemsSource()
		{
			if (_objectBrowserControl != null)
			{
				// Reading RootObject creates a new empty root if ClearCache has just dropped the
				// old one.
				_objectBrowserControl.ItemsSource = RootObject.Items;
			}
		}

        private void OnDesignerViewChanged()
		{
			// The old root is disposed and nulled, so the RootObject accesses below build a fresh
			// root.
			ClearCache();

			if (_designerView == null)
				return;

			RootObject.Name = ScreenRootDesigner.ScreenWindow.Name;

			AddElements(ScreenRootDesigner.RootElements);
			SetItemsSource();
		}

		private void SubscribeToDesignerEvent()
		{
			ServiceContainerCF.GetService<IProjectManager>().ProjectClosing += Solution_Closed;
            DesignerEventService.DesignerDisposed += OnDesignerDisposed;
		}

		private IPeldevioDesignerEventService DesignerEventService => ServiceContainerCF.GetService<IPeldevioDesignerEventService>();

        private void OnDesignerDisposed(object sender, DesignerEventArgs e)
		{
            // Only the element change handlers are detached here; ScreenLoaded stays hooked and
            // _designerView is left unchanged.
            UnsubscribeFromElementChangeService(e.Designer);
        }

		private void SubscribeToDesignerView(IScreenDesignerView designerView)
		{
			if (designerView == null)
			{
				return;
			}

            designerView.ScreenLoaded += DesignerView_ScreenLoaded;

			var elementChangeService = designerView.Designer.DesignerHost.GetService<IElementChangeService>();

			if (elementChangeService != null)
			{
				elementChangeService.ElementAdded += OnElementAdded;
				elementChangeService.ElementRemoved += OnElementRemoved;
				elementChangeService.ParentChanged += elementService_ParentChanged;
			}
		}

		/// <summary>
		/// Unsubscribes from the events of the designer view.
		/// </summary>
		/// <param name="designerView">The designer view to unsubscribe from.</param>
        private void UnsubscribeFromDesignerView(IScreenDesignerView designerView)
		{
			if (designerView == null)
				return;

            designerView.ScreenLoaded -= DesignerView_ScreenLoaded;

            UnsubscribeFromElementChangeService(designerView.Designer.DesignerHost);
        }

        private void UnsubscribeFromElementChangeService(IDesignerHost host)
        {
            var elementChangeService = host.GetService<IElementChangeService>();
            if (elementChangeService != null)
            {
                elementChangeService.ElementAdded -= OnElementAdded;
                elementChangeService.ElementRemoved -= OnElementRemoved;
                elementChangeService.ParentChanged -= elementService_ParentChanged;
            }
        }

		/// <summary>
		/// Adds a list der elements recursively.
		/// </summary>
		/// <param name="elements">Elemente die hinzugefügt werden sollen.</param>
		protected virtual void AddElements(IList<FrameworkElement> elements) 
        { 
            if (elements == null)
                return;

            // ToList yields a List, which implements the non-generic IList that InsertElements
            // takes.
            InsertElements(elements.ToList(), RootObject);
        }

        protected virtual void AddElement(FrameworkElement element)
        {
            InsertElement(element, RootObject);
        }

        protected virtual void RemoveElement(FrameworkElement element)
        {
            // Matches by Name, depth-first, so when names repeat, the first node in tree order is
            // the one removed.
            var containerNode = FindObjectContainerElement(element, RootObject.Items);
            if (containerNode == null)
                return;

            // The node is disposed first and then detached from its parent container.
            containerNode.Dispose();
            containerNode.Parent.RemoveObject(containerNode);
        }

		#region IObjectBrowserService Members

		public IObjectContainer RootObject
        {
            get
			{
                if (_rootObject == null)
				{
                    _rootObject = new VirtualObjectContainer(string.Empty, "Root");
				}

                return _rootObject;
			}
		}

        ItemsControl IObjectBrowserService.CreateObjectBrowserControl()
        {
            if (_objectBrowserControl == null)
				_objectBrowserControl = new ObjectBrowserControl();

            return _objectBrowserControl;
        }

        [DebuggerStepThrough]
        void IObjectBrowserService.AddElement(FrameworkElement element)
		{
			AddElement(element);
		}

		private void ClearCache()
		{
			// If no root exists yet, this getter call creates one only for it to be disposed.
			RootObject.Dispose();

            _rootObject = null;
            if (_objectBrowserControl != null)
				_objectBrowserControl.ItemsSource = null;
		}

		[DebuggerStepThrough]
		void IObjectBrowserService.RemoveElement(FrameworkElement element)
		{
			RemoveElement(element);
		}

		/// <summary>
		/// Checks each node before descending into its children and returns the first node whose
		/// Name equals the element's Name, or null.
		/// </summary>
		IObject FindObjectContainerElement(FrameworkElement element, System.Collections.ObjectModel.ObservableCollection<IObject> childs)
		{
			foreach (IObject obj in childs)
			{
				if (obj.Name == element.Name)
                    return obj;

                var container = obj as IObjectContainer;
                if (container != null)
                {
                    var foundElement = FindObjectContainerElement(element, container.Items);
                    if (foundElement != null)
                    {
                        if (foundElement.Name == element.Name)
                            return foundElement;
                    }
				}
			}

			return null;
		}

        void IObjectBrowserService.SyncWithDesignerView(IScreenDesignerView designerView)
		{
            // Without this, handlers on the old view would keep editing the tree that now belongs
            // to the new view.
            if (_designerView != null)
                UnsubscribeFromDesignerView(_designerView);

            _designerView = designerView;

            ((IObjectBrowserService)this).CreateObjectBrowserControl();
            SetContextMenu();
			OnDesignerViewChanged();
            // Subscribes only after the tree is rebuilt; a null view skips subscription.
            SubscribeToDesignerView(_designerView);
		}

		#endregion

		#region Designer event handler

		private void Solution_Closed(object sender, System.EventArgs e)
		{
			Solution_Closed();
		}

		private void Solution_Closed()
		{
			// Nulling the view first makes later element-added events ignored until the next sync.
			_designerView = null;
			ClearCache();
		}

		private void DesignerView_ScreenLoaded(object sender, System.EventArgs e)
		{
			OnDesignerViewChanged();
		}

		#endregion

		#region ElementChangeService event handlers and notifications

		void OnElementAdded(object sender, ElementEventArgs e)
		{
            // Additions during a load are skipped because ScreenLoaded rebuilds the whole tree
            // afterwards.
            if (_designerView == null || _designerView.IsLoading)
				return;

			FrameworkElement element = e.Element as FrameworkElement;
			if (element == null)
				return;

			AddElement(element);
		}


		void OnElementRemoved(object sender, ElementEventArgs e)
		{
			// Unlike additions, removals are handled even while loading or with no view set.
			FrameworkElement element = e.Element as FrameworkElement;
			if (element == null)
				return;

			RemoveElement(element);
		}

		private void elementService_ParentChanged(object sender, ElementEventArgs e)
		{
			FrameworkElement element = e.Element as FrameworkElement;
			if (element == null)
				return;

			MoveElement(element);
		}

		private void MoveElement(FrameworkElement element)
		{
			// get the object and adjust it's parent
			IObject obj = FindObjectContainerElement(element, RootObject.Items);
			if (obj == null)
				return;

			// Only an ItemsControl parent can have a container node; any other parent puts the
			// node under the root.
			var parentElement = element.Parent as ItemsControl;
			if (parentElement != null)
			{
				MoveToNewParentContainer(obj, parentElement);
			}
			else
			{
				MoveToRootContainer(obj);
			}
		}

		private void MoveToNewParentContainer(IObject obj, ItemsControl parentElement)
		{
			var oldParent = obj.Parent;
			// The node is detached before the new parent is looked up; if no container matches the
			// parent's Name, it stays out of the tree.
			oldParent?.RemoveObject(obj);

			// find the new parent container
			var newParent = FindObjectContainerElement(parentElement, RootObject.Items) as IObjectContainer;
			if (newParent == null) 
				return;
			newParent.AddObject(obj);
		}

		private void MoveToRootContainer(IObject obj)
		{
			var oldParent = obj.Parent;
			oldParent?.RemoveObject(obj);
			RootObject.AddObject(obj);
		}

		private void InsertElement(object element, IObjectContainer parent)
		{
			if (element is ItemsControl c)
			{
				// An ItemsControl becomes a container whose items are inserted recursively before
				// it is attached to the parent; each node gets its own ResourceManager over the
				// Ribbon resources.
				var ec = new ElementObjectContainer(c, ((IDesignerBase)ScreenRootDesigner).DesignerHost, new ResourceManager(typeof(Ribbon.Properties.Resources)));
				InsertElements( c.Items, ec);
				parent.AddObject(ec);
			}
			else if (element is FrameworkElement el)
			{
                var eo = new ElementObject(el, ((IDesignerBase)ScreenRootDesigner).DesignerHost, new ResourceManager(typeof(Ribbon.Properties.Resources)));
				parent.AddObject(eo);
			}
		}

		private void InsertElements(IList elements, IObjectContainer obj)
		{
			// Items may be any object; anything that is neither an ItemsControl nor a
			// FrameworkElement is skipped by InsertElement.
			foreach(object o in elements)
			{
				InsertElement(o, obj);
			}
		}
		#endregion
		#endregion
	}
}
