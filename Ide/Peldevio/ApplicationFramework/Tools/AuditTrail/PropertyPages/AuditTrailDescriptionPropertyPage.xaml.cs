/*
 * WPF property page that edits an audit trail's description, which the edited object stores as a
 * list of string intervals. Show reads the property through TypeDescriptor. It selects static mode
 * when the list is absent or holds only a static description, and otherwise dynamic mode with a
 * cloned copy shown in the grid. Apply commits any pending grid edit and writes back either one
 * interval or the edited list, while Cancel discards pending grid edits. Show must run before
 * Apply, because Apply works on the object that Show stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Interval = Peldevio.ApplicationFramework.Common.Dynamics.Interval<string>;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail.PropertyPages
{
	public partial class AuditTrailDescriptionPropertyPage : PropertyPage
	{
		public static readonly DependencyProperty StaticDescriptionProperty = DependencyProperty.Register(dgk.aair(118475), typeof(String), typeof(AuditTrailDescriptionPropertyPage));
		/// <summary>
		/// The default list comes from the property metadata, so every page that has not assigned
		/// its own list shares that one instance.
		/// </summary>
		public static readonly DependencyProperty DynamicDescriptionProperty = DependencyProperty.Register(dgk.aair(118461), typeof(BindingList<StringInterval>), typeof(AuditTrailDescriptionPropertyPage), new UIPropertyMetadata(new BindingList<StringInterval>()));

		/// <summary>
		/// The object last passed to Show; Apply reads and writes the description property on it.
		/// </summary>
		private Object m_PropertyObject;

		public AuditTrailDescriptionPropertyPage()
		{
			InitializeComponent();
		}

		public String StaticDescription
		{
			get
			{
				return (String) GetValue(StaticDescriptionProperty);
			}
			set
			{
				SetValue(StaticDescriptionProperty, value);
			}
		}

		public BindingList<StringInterval> DynamicDescription
		{
			get
			{
				return (BindingList<StringInterval>) GetValue(DynamicDescriptionProperty);
			}
			set
			{
				SetValue(DynamicDescriptionProperty, value);
			}
		}

		public override void Show(Object propertyObject, String defaultPropertyName)
		{
			m_PropertyObject = propertyObject;
			var propertyDescription = TypeDescriptor.GetProperties(propertyObject)[dgk.aair(118427)];
			if (propertyDescription == null)
			{
				return;
			}

			// A value that is not a List<StringInterval>, null included, is treated as having no
			// description.
			var dynamicDescription = propertyDescription.GetValue(propertyObject) as List<StringInterval>;
			if (dynamicDescription == null)
			{
				m_StaticDescriptionRadioButton.IsChecked = true;
				StaticDescription = String.Empty;
				DynamicDescription.Clear();
			}
			else if (AuditTrailExtenderProvider.ContainsOnlyStaticDescription(dynamicDescription))
			{
				m_StaticDescriptionRadioButton.IsChecked = true;
				// Static mode shows only the value of the first interval.
				StaticDescription = ((Interval) dynamicDescription[0]).Value;
				DynamicDescription.Clear();
			}
			else
			{
				m_DynamicDescriptionRadioButton.IsChecked = true;
				// Each interval is cloned, so grid edits leave the object's list unchanged until
				// Apply writes the copy back.
				var dynamicDescriptionClone = new BindingList<StringInterval>();
				dynamicDescription.ForEach(description =>
				                           {
					                           dynamicDescriptionClone.Add((StringInterval) ((ICloneable) description).Clone());
				                           });

				DynamicDescription = dynamicDescriptionClone;
			}

			base.Show(propertyObject, defaultPropertyName);
		}

		public override void Apply()
		{
			var propertyDescription = TypeDescriptor.GetProperties(m_PropertyObject)[dgk.aair(118278)];
			if (propertyDescription == null)
			{
				return;
			}

			//Commit any changes in the grid from a cell edit or a new row creation.
			var bindingListView = CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource) as IEditableCollectionView;
			if (bindingListView != null)
			{
				if (bindingListView.IsEditingItem)
				{
					bindingListView.CommitEdit();
				}

				if (bindingListView.IsAddingNew)
				{
					bindingListView.CommitNew();
				}
			}

			// IsChecked is nullable, and null counts as unchecked, which selects dynamic mode.
			if (m_StaticDescriptionRadioButton.IsChecked.GetValueOrDefault())
			{
				ApplyStaticDescription(propertyDescription, StaticDescription);
			}
			else
			{
				ApplyDynamicDescription(propertyDescription, DynamicDescription);
			}
		}

		public override void Cancel()
		{
			var bindingListView = CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource) as IEditableCollectionView;
			if (bindingListView != null)
			{
				if (bindingListView.IsEditingItem)
				{
					// When an edit cannot be cancelled it is committed instead, so the view is out
					// of edit mode before base.Cancel runs.
					if (bindingListView.CanCancelEdit)
					{
						bindingListView.CancelEdit();
					}
					else
					{
						bindingListView.CommitEdit();
					}
				}

				if (bindingListView.IsAddingNew)
				{
					bindingListView.CancelNew();
				}
			}

			base.Cancel();
		}

		public void ApplyDescription(PropertyDescriptor propertyDescriptor, IList<StringInterval> dynamicDescription)
		{
			propertyDescriptor.SetValue(m_PropertyObject, dynamicDescription);
		}

		public void ApplyStaticDescription(PropertyDescriptor propertyDescriptor, String description)
		{
			StringInterval stringInterval = null;
			// Tests the StaticDescription property, not the description parameter. Empty or null
			// text clears the property by writing null.
			if (String.IsNullOrEmpty(StaticDescription))
			{
				ApplyDescription(propertyDescriptor, null);
				return;
			}

			var dynamicDescription = new List<StringInterval>();
			// A static description is stored as a single interval from 0 to 1 that holds the text.
			stringInterval = new StringInterval {Start = 0, End = 1, Value = StaticDescription};
			dynamicDescription.Add(stringInterval);

			ApplyDescription(propertyDescriptor, dynamicDescription);
		}

		public void ApplyDynamicDescription(PropertyDescriptor propertyDescriptor, BindingList<StringInterval> dynamicDescription)
		{
			// Tests the DynamicDescription property. An empty grid writes null instead of an empty
			// list.
			if (DynamicDescription == null || DynamicDescription.Count == 0)
			{
				ApplyDescription(propertyDescriptor, null);
				return;
			}

			// ToList builds a new List<StringInterval>, so the stored value is a separate list
			// from the one bound to the grid.
			ApplyDescription(propertyDescriptor, dynamicDescription.ToList());
		}

		private void OnAddDescription(Object sender, RoutedEventArgs e)
		{
			Double start = 0.0,
			       length = 0.0;
			var currentDescription = DynamicDescription.LastOrDefault();
			if (currentDescription != null)
			{
				// The new row follows the last one with the same width. For example, after Start 0
				// and End 10 the next row is Start 11 and End 21. With no rows, the new row runs
				// from 0 to 0.
				start = currentDescription.End + 1.0;
				length = currentDescription.End - currentDescription.Start;
			}

			var newDescription = new StringInterval {Start = start, End = start + length};

			DynamicDescription.Add(newDescription);
			m_DataGrid.SelectedItem = newDescription;
		}

		private void OnRemoveDescription(Object sender, RoutedEventArgs e)
		{
			var selectedDescription = m_DataGrid.SelectedItem as StringInterval;
			if (selectedDescription == null)
			{
				return;
			}

			var selectedIndex = m_DataGrid.SelectedIndex;
			DynamicDescription.Remove(selectedDescription);
			// Setting the same index again selects the row that moved into the removed row's
			// place.
			m_DataGrid.SelectedIndex = selectedIndex;
		}
	}
}
