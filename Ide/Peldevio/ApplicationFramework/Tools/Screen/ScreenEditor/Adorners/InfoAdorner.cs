/*
 * Shows a list box beside a designer element listing its data bindings (including those of nested
 * sub-items), its action names, and one label if property dynamics are bound. ShowInfo fills the
 * list, then toggles visibility. The list is collapsed whenever it has no items, whatever
 * visibility was requested. Each toggle also writes a static default shared by every instance,
 * which each newly built adorner takes as its starting visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using Core.Api.Actions;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
	public class InfoAdorner : AdornerBase
	{
		private const string cInfoAdornerListBoxStyleKey = "InfoAdornerListBoxStyle";

		/// <summary>
		/// Shared by all instances; holds the state the last toggle chose.
		/// </summary>
		private static Visibility m_InfoVisibility = Visibility.Hidden;

		/// <summary>
		/// Static, so every InfoAdorner constructed afterwards starts with the value the last
		/// toggle wrote here.
		/// </summary>
		private static Visibility m_DefaultVisibility = Visibility.Hidden;

		private readonly ILazy<IPropertyBinderFactory> m_PropertyBinderFactory;

		private readonly UIElement m_AdornedElement;

		private ListBox m_ListBox;

		private Visibility _InfoVisibility;

		public InfoAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
			: base(adornedElement, designerHost)
		{
			m_PropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
			InitInfoAdorner();
			m_AdornedElement = adornedElement;
			m_VisualChildren.Add(m_ListBox);
			// This runs after the list box exists, and with no items source yet
			// UpdateInfoVisibility leaves it collapsed.
			InfoVisibility = DefaultVisibility;
		}

		private void InitInfoAdorner()
		{
			m_ListBox = new ListBox();
			m_ListBox.Style = GetResource("InfoAdornerListBoxStyle") as Style;
		}

		private static object GetResource(string key)
		{
			// A new dictionary is loaded from the XAML on every call; an unknown key yields null,
			// which leaves the list box's Style null.
			ResourceDictionary resourceDictionary = new ResourceDictionary
			{
				Source = new Uri("/Ide;component/peldevio/applicationframework/tools/screen/screeneditor/adorners/adornerresources.xaml", UriKind.Relative)
			};
			return resourceDictionary[key];
		}

		public Visibility InfoVisibility
		{
			get
			{
				return _InfoVisibility;
			}
			set
			{
				_InfoVisibility = value;
				UpdateInfoVisibility();
			}
		}

		protected void UpdateInfoVisibility()
		{
			// An unset or empty list is collapsed so no empty box is drawn; otherwise the
			// requested visibility applies.
			if (m_ListBox.ItemsSource == null || m_ListBox.Items.Count <= 0)
			{
				m_ListBox.Visibility = Visibility.Collapsed;
			}
			else
			{
				m_ListBox.Visibility = InfoVisibility;
			}
		}

		protected void ToggleVisibility()
		{
			// If the list is showing it becomes Hidden and the shared default becomes Visible, and
			// the reverse otherwise.
			if (InfoVisibility == Visibility.Visible)
			{
				m_InfoVisibility = Visibility.Hidden;
				DefaultVisibility = Visibility.Visible;
			}
			else
			{
				m_InfoVisibility = Visibility.Visible;
				DefaultVisibility = Visibility.Hidden;
			}
			InfoVisibility = m_InfoVisibility;
		}

		public void ShowInfo()
		{
			// Items must be set before toggling, because the visibility update checks the item
			// count.
			m_ListBox.ItemsSource = GetInfos();
			ToggleVisibility();
		}

		public Visibility DefaultVisibility
		{
			get
			{
				return m_DefaultVisibility;
			}
			set
			{
				m_DefaultVisibility = value;
			}
		}

		private IList<string> GetInfos()
		{
			IList<string> actionInfos = null;
			List<string> infos = new List<string>();
			// Binding entries come first, then action names, then at most one dynamics label,
			// however many dynamic bindings exist.
			infos = AddSubItemInfo(m_AdornedElement, infos);
			actionInfos = GetActionInfos();
			if (actionInfos.Count > 0)
			{
				infos.AddRange(actionInfos);
			}
			IList<string> dynamicsInfos = GetDynamicsInfos();
			if (dynamicsInfos != null && dynamicsInfos.Count > 0)
			{
				infos.Add(TextsIde.Dynamics);
			}
			return infos;
		}

		private List<string> AddSubItemInfo(DependencyObject dependencyObject, List<string> infos)
		{
			if (m_DesignerHost == null)
			{
				return infos;
			}
			if (!(m_DesignerHost.GetService(typeof(IBindingInfoProvider)) is IBindingInfoProvider bindingInfoProvider)
			)
			{
				return infos;
			}
			// Depth-first: nested items are appended before this object's own entry, and null
			// items are skipped.
			if (dependencyObject is ISubItems subItems)
			{
				foreach (DependencyObject item in subItems.Items)
				{
					if (item != null)
					{
						infos = AddSubItemInfo(item, infos);
					}
				}
			}
			string bindingInfo = bindingInfoProvider.GetBindingInfo(dependencyObject);
			if (string.IsNullOrEmpty(bindingInfo))
			{
				return infos;
			}
			bindingInfo = GetShortenedDataItemName(bindingInfo);
			// An entry reads "binding - name", or just the binding when there is no name
			// expression.
			string expressionName = ElementHelper.GetExpressionName(dependencyObject, "Name");
			if (string.IsNullOrEmpty(expressionName))
			{
				infos.Add(bindingInfo);
			}
			else
			{
				infos.Add(bindingInfo + " - " + expressionName);
			}
			return infos;
		}

		private IList<string> GetDynamicsInfos()
		{
			Binding parentBinding = null;
			string boundDataItemName = null;
			IPropertyBinderWpf propertyBinderWpf = m_PropertyBinderFactory.Value.GetPropertyBinder(m_AdornedElement) as IPropertyBinderWpf;
			if (propertyBinderWpf == null)
			{
				return null;
			}
			Dictionary<DependencyPropertyDescriptor, BindingExpression> bindings = propertyBinderWpf.GetBindings(m_AdornedElement);
			if (bindings.Count <= 0)
			{
				return null;
			}
			IList<string> dynamicsInfos = new List<string>();
			foreach (KeyValuePair<DependencyPropertyDescriptor, BindingExpression> binding in bindings)
			{
				// The Value binding is not listed. It supplies the data item name for bindings
				// enumerated after it, so any listed before it carry a null name.
				if (binding.Key.Name == "Value")
				{
					parentBinding = binding.Value.ParentBinding;
					boundDataItemName = propertyBinderWpf.GetBoundDataItemName(parentBinding);
				}
				else
				{
					dynamicsInfos.Add(binding.Key.DisplayName + " - " + boundDataItemName);
				}
			}
			return dynamicsInfos;
		}

		private IList<string> GetActionInfos()
		{
			IActionService service = ServiceContainerCF.GetService<IActionService>();
			IList<IAction> fullActionList = service.GetFullActionList(m_AdornedElement);
			IList<string> actionInfos = new List<string>();
			foreach (IAction action in fullActionList)
			{
				// Each action's name is used to look up its info, and that info's Name is what
				// gets listed.
				IActionInfo actionInfo = service.GetActionInfo(action.Name);
				string name = actionInfo.Name;
				actionInfos.Add(name);
			}
			return actionInfos;
		}

		private string GetApplication(string nameText)
		{
			try
			{
				string localizedName = TextsIde.ResourceManager.GetString(nameText);
				if (!string.IsNullOrEmpty(localizedName))
				{
					return localizedName;
				}
				return nameText;
			}
			catch
			{
				return nameText;
			}
		}

		private string GetShortenedDataItemName(string value)
		{
			string prefix = "DataItem";
			// For example, "DataItem.Tank1" (length 14 > 9) becomes "Tank1", because the separator
			// after the prefix is also skipped. "DataItem." stays unchanged.
			if (value.StartsWith(prefix) && value.Length > "DataItem".Length + 1)
			{
				value = value.Substring("DataItem".Length + 1);
			}
			return value;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			m_ListBox.Measure(constraint);
			// The adorner takes the list box's desired size as its own.
			return m_ListBox.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// The list sits 45 units right of the element with its bottom edge at y = 42. A height
			// of 100 puts its top at -58, so the list grows upward.
			Rect finalRect = new Rect(45.0, -finalSize.Height + 42.0, finalSize.Width, finalSize.Height);
			m_ListBox.Arrange(finalRect);
			return base.ArrangeOverride(finalSize);
		}
	}
}
