/*
 * List of text ID resource items that keeps their IDs distinct. When an item is added, its ID is
 * raised until no listed item has it. Every property change reported by a listed item goes to the
 * validator, which can cancel the change.
 */
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID
{
	public class ValidatingResourceItemList<TComponent, TInterface> : ResourceItemList<TComponent, TInterface> where TInterface : class, Interfaces.ITextIDResourceItem
	{
		private readonly Interfaces.IPropertyValidator<TInterface> m_PropertyValidator;

		#region Constructor

		public ValidatingResourceItemList(Interfaces.IPropertyValidator<TInterface> propertyValidator)
		{
			m_PropertyValidator = propertyValidator;
			ItemsPropertyChanging += OnItemsPropertyChanging;
		}

		#endregion

		#region Overridden Methods

		protected override void AddUnique(TInterface item)
		{
			// Empuja los ids hacia arriba si es necesario
			var collection = this.Cast<Interfaces.ITextIDResourceItem>();
			// For example, with IDs 5 and 6 already listed, an added item with ID 5 becomes 6,
			// then 7, and is then added. Each step sets TextID, so the item's own change handling
			// runs once per increment.
			while(collection.Any(i => i.TextID == item.TextID))
			{
				var currentItemId = item.TextID;
				item.TextID = currentItemId + 1;
			}

			base.AddUnique(item);
		}

		#endregion

		#region Private Event Handlers

		private void OnItemsPropertyChanging(object sender, Interfaces.Events.PropertyChangingEventArgs e)
		{
			var resourceItem = sender as TInterface;

			// A sender that is not a TInterface is never cancelled.
			if (resourceItem == null)
				return;

			// If any item cancel this event, this event is canceled.
			if (m_PropertyValidator.IsValid(resourceItem, e.PropertyName, e.NewValue, this) == false)
				e.Cancel = true;
		}

		#endregion
	}
}
