/*
 * Relays changes in the OPC client's global tag collections to subscribers through the
 * ITagChangedNotificationServiceCF events. The constructor looks up the OPC client service and
 * project manager and subscribes to two of their events. When controllers are initialized, the
 * service hooks the global controller's data item and structured tag collections. When the project
 * is closing, it unhooks those same collections. Each collection event is turned into one of this
 * class's events, with this service as the sender, so subscribers never touch the collections
 * directly.
 */
using System;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

using Core.Api.Service;
using System.Windows.Forms;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class TagChangedNotificationService : ITagChangedNotificationServiceCF
    {

        /// <summary>
        /// Both services are resolved here, so they must already be registered in
        /// ServiceContainerCF when this object is built. The hard cast throws if the OPC client
        /// service does not implement IOpcClientServiceCF.
        /// </summary>
        public TagChangedNotificationService()
        {
			((IOpcClientServiceCF)OpcClientService).ControllersInitialized +=
				opcClientService_ControllersInitialized;

			ProjectManager.ProjectClosing +=
				m_ProjectManager_ProjectClosing;
		}

		private IOpcClientServiceIde m_OpcClientService;
		/// <summary>
		/// The result is cached only when it is non-null, so a failed lookup is tried again on the
		/// next access.
		/// </summary>
		private IOpcClientServiceIde OpcClientService
		{
			get
			{
				if (m_OpcClientService != null)
					return m_OpcClientService;


				m_OpcClientService = ServiceContainerCF
					.GetService<IOpcClientServiceIde>();

				return m_OpcClientService;

			}
		}

		/// <summary>
		/// This is read again on every access rather than cached, so subscribe and unsubscribe each
		/// use whatever GlobalController the service holds at that moment.
		/// </summary>
		private GlobalController Controller
		{
			get
			{

				IOpcClientServiceCF service = 
					(IOpcClientServiceCF)OpcClientService;

				return service.GlobalController as GlobalController;

			}
		}


		private IProjectManager m_ProjectManager;
		private IProjectManager ProjectManager
		{
			get
			{
				if (m_ProjectManager != null)
					return m_ProjectManager;


				m_ProjectManager = ServiceContainerCF
					.GetService<IProjectManager>();

				return m_ProjectManager;
			}
		}

		/// <summary>
		/// Attaches five collection handlers. Nothing guards against a second call before
		/// ProjectClosing, and a second call would attach every handler again, so each event would
		/// then be raised twice.
		/// </summary>
		void opcClientService_ControllersInitialized
			(object sender, EventArgs e)
		{
			Controller.GlobalStructuredTags.ListChanged +=
				handleGlobalStructuredTagsListChanged;
			Controller.GlobalDataItems.ListChanged +=
				handleGlobalDataItemsListChanged;

			Controller.GlobalDataItems.ItemsPropertyChanged +=
				TagService_ItemsPropertyChanged;
			Controller.GlobalDataItems.ItemDeleted +=
				TagService_ItemDeleted;
			Controller.GlobalDataItems.ItemDeleting +=
				GlobalDataItems_ItemDeleting;
		}

		/// <summary>
		/// Removes the five handlers added on initialization. This only detaches them if Controller
		/// still returns the same collection objects that were subscribed to.
		/// </summary>
		void m_ProjectManager_ProjectClosing(object sender, EventArgs e)
		{
			Controller.GlobalStructuredTags.ListChanged -=
				handleGlobalStructuredTagsListChanged;
			Controller.GlobalDataItems.ListChanged -=
				handleGlobalDataItemsListChanged;

			Controller.GlobalDataItems.ItemsPropertyChanged -=
				TagService_ItemsPropertyChanged;
			Controller.GlobalDataItems.ItemDeleted -=
				TagService_ItemDeleted;
			Controller.GlobalDataItems.ItemDeleting -=
				GlobalDataItems_ItemDeleting;
		}



        /// <summary>
        /// The sender is the changed item itself, not the collection. Senders that are not
        /// IGlobalDataItem are dropped without raising anything.
        /// </summary>
        void TagService_ItemsPropertyChanged(object sender,
			PropertyChangedEventArgs e)
        {
            IGlobalDataItem tag = sender as IGlobalDataItem;
            if (tag == null)
                return;

            FireTagPropertyChanged(tag, e.PropertyName);
        }
        void GlobalDataItems_ItemDeleting(object sender,
			ItemEventArgs<IGlobalDataItem> e)
        {
            FireTagDeleting(e.Item);
        }
        void TagService_ItemDeleted(object sender,
			ItemEventArgs<IGlobalDataItem> e)
        {
            FireTagDeleted(e.Item);
        }

		/// <summary>
		/// These are field-like events that the explicit interface events add to and remove from.
		/// Raising them does nothing while they have no subscribers.
		/// </summary>
		private event EventHandler FlatTagsChanged;
		private event EventHandler StructuredTagsChanged;

        private void handleGlobalStructuredTagsListChanged(object sender,
			ListChangedEventArgs e)
        {
			FireStructuredTagsChanged();
		}
		/// <summary>
		/// This is public, so other code can raise StructuredTagsChanged without any list change
		/// taking place.
		/// </summary>
		public void FireStructuredTagsChanged()
		{
			StructuredTagsChanged?.Invoke(this, EventArgs.Empty);
		}
		
		private void FireFlatTagsChanged()
        {
			FlatTagsChanged?.Invoke(this, EventArgs.Empty);
        }



        /// <summary>
        /// FlatTagsChanged fires for every kind of list change, including deletes, resets and
        /// moves. TagAdded fires only for ItemAdded, and only when the sender is a GlobalDataItems
        /// instance.
        /// </summary>
        private void handleGlobalDataItemsListChanged(object sender,
			ListChangedEventArgs e)
        {
            FireFlatTagsChanged();

            // Check for insert
            if (e.ListChangedType != ListChangedType.ItemAdded)
                return;

            // Get inserted element
            GlobalDataItems tagService = sender as GlobalDataItems;
            if (tagService == null)
                return;

            // NewIndex is the position of the added item. For example, appending to a list of
            // three items gives NewIndex 3, so tagService[3] is the new tag.
            IGlobalDataItem tag = tagService[e.NewIndex];
            FireTagAdded(tag);
        }

		#region Tag Property Changed

		protected event EventHandler<TagPropertyChangedEventArgs>
			m_TagPropertyChanged;
		/// <summary>
		/// This wraps the backing event with explicit add/remove accessors, so the interface event
		/// and derived classes share one list of subscribers.
		/// </summary>
		protected event EventHandler<TagPropertyChangedEventArgs>
			TagPropertyChanged
		{
			add { m_TagPropertyChanged += value; }
			remove { m_TagPropertyChanged -= value; }
		}

        /// <summary>
        /// Returns early when no subscribers exist, so no event args object is created.
        /// </summary>
        private void FireTagPropertyChanged(IGlobalDataItem tag,
			string propertyName)
        {
            if (m_TagPropertyChanged == null)
                return;

            m_TagPropertyChanged(this,
				new TagPropertyChangedEventArgs(tag, propertyName));
        }

		#endregion Tag Property Changed

		#region Tag Changed Added

		protected event EventHandler<TagChangedEventArgs> m_TagAdded;
		protected event EventHandler<TagChangedEventArgs> TagAdded
		{
			add { m_TagAdded += value; }
			remove { m_TagAdded -= value; }
		}

		private void FireTagAdded(IGlobalDataItem tag)
        {
            if (m_TagAdded == null)
                return;

            m_TagAdded(this,
				new TagChangedEventArgs(tag));
        }
		#endregion Tag Changed Added

		#region Tag Changed Deleting

		protected event EventHandler<TagChangedEventArgs> m_TagDeleting;

		protected event EventHandler<TagChangedEventArgs> TagDeleting
		{
			add { m_TagDeleting += value; }
			remove { m_TagDeleting -= value; }
		}

		/// <summary>
		/// Raised from the collection's ItemDeleting handler, so subscribers are notified before
		/// TagDeleted for the same item.
		/// </summary>
		private void FireTagDeleting(IGlobalDataItem tag)
        {
            if (m_TagDeleting == null)
                return;

            m_TagDeleting(this,
				new TagChangedEventArgs(tag));
        }

		#endregion Tag Changed Deleting

		#region Tag Changed Deleted

		protected event EventHandler<TagChangedEventArgs> m_TagDeleted;
		protected event EventHandler<TagChangedEventArgs> TagDeleted
		{
			add { m_TagDeleted += value; }
			remove { m_TagDeleted -= value; }
		}
		private void FireTagDeleted(IGlobalDataItem tag)
        {
            if (m_TagDeleted == null)
                return;

            m_TagDeleted(this,
				new TagChangedEventArgs(tag));
        }

		#endregion Tag Changed Deleted

		#region ITagChangedNotificationService Members

		/// <summary>
		/// The explicit interface events forward to the protected events, so the public contract
		/// and derived classes reach the same subscriber lists.
		/// </summary>
		event EventHandler<TagPropertyChangedEventArgs>
			ITagChangedNotificationServiceCF.TagPropertyChanged
		{
			add { TagPropertyChanged += value; }
			remove { TagPropertyChanged -= value; }
		}

		event EventHandler<TagChangedEventArgs>
			ITagChangedNotificationServiceCF.TagAdded
		{
			add { TagAdded += value; }
			remove { TagAdded -= value; }
		}

		event EventHandler<TagChangedEventArgs>
			ITagChangedNotificationServiceCF.TagDeleting
		{
			add { TagDeleting += value; }
			remove { TagDeleting -= value; }
		}

		event EventHandler<TagChangedEventArgs>
			ITagChangedNotificationServiceCF.TagDeleted
		{
			add { TagDeleted += value; }
			remove { TagDeleted -= value; }
		}

		/// <summary>
		/// Subscribers added here are reached both through list-change handling and through the
		/// public FireStructuredTagsChanged.
		/// </summary>
		event EventHandler ITagChangedNotificationServiceCF.StructuredTagsChanged
		{
			add { StructuredTagsChanged += value; }
			remove { StructuredTagsChanged -= value; }
		}

		event EventHandler ITagChangedNotificationServiceCF.FlatTagsChanged
		{
			add { FlatTagsChanged += value; }
			remove { FlatTagsChanged -= value; }
		}

		#endregion ITagChangedNotificationService Members
	}
}
