/*
 * Code-behind for a property page of system user interface colors. The view model comes from the
 * page's XAML resources. On the first load, the project configuration is fetched once from the
 * global reference service and loaded into the view model. On Apply, it is saved back only if it
 * was fetched. Toggle buttons act as push buttons that open color picker drop-downs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Controls.Ribbon.Controls;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.ViewModels;
namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.Views
{
	public partial class SystemUserInterfacePropertyPageView : PropertyPage
	{
		private readonly SystemUserInterfacePropertyPageViewModel m_ViewModel;

		/// <summary>
		/// Lazy so the lookup runs at most once; Apply checks IsValueCreated, so a page that never
		/// loaded triggers no lookup and no save.
		/// </summary>
		private readonly Lazy<ProjectConfiguration> m_ProjectConfiguration;

		public SystemUserInterfacePropertyPageView()
		{
			InitializeComponent();
			// The as cast yields null if the resource is missing or of another type, and every
			// later member uses m_ViewModel directly.
			m_ViewModel = Resources["ViewModel"] as SystemUserInterfacePropertyPageViewModel;
			m_ProjectConfiguration = new Lazy<ProjectConfiguration>(GetProjectConfiguration);
			Loaded += OnLoaded;
		}

		public override bool Validate()
		{
			// All properties must be validated before HasErrors is read; on errors the message is
			// shown and base validation is skipped.
			m_ViewModel.ValidateAllProperties();
			if (m_ViewModel.HasErrors)
			{
				m_ViewModel.ShowErrorMessage();
				return false;
			}
			return base.Validate();
		}

		public override void Apply()
		{
			if (m_ProjectConfiguration.IsValueCreated)
			{
				m_ViewModel.Save(m_ProjectConfiguration.Value);
			}
			base.Apply();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// When no configuration object exists, Load is skipped and the view model keeps its
			// defaults.
			if (m_ProjectConfiguration.Value != null)
			{
				m_ViewModel.Load(m_ProjectConfiguration.Value);
			}
			// Runs after Load so the pickers show the loaded colors.
			UpdatePreviewColors();
		}

		private void UpdatePreviewColors()
		{
			((BrushPicker)m_BackgroundPicker).SelectedColor = m_ViewModel.PreviewBackground;
			((BrushPicker)m_CtrlBackgroundPicker).SelectedColor = m_ViewModel.PreviewControlBackground;
		}

		/// <summary>
		/// Unchecks itself so the toggle never stays pressed, then seeds the picker from the view
		/// model before opening it.
		/// </summary>
		private void OnBackgroundToggleClick(object sender, RoutedEventArgs e)
		{
			((ToggleButton)sender).IsChecked = false;
			((BrushPicker)m_BackgroundPicker).SelectedColor = m_ViewModel.PreviewBackground;
			((BrushPicker)m_BackgroundPicker).IsDropDownOpen = true;
		}

		private void OnForegroundToggleClick(object sender, RoutedEventArgs e)
		{
			((ToggleButton)sender).IsChecked = false;
			// Unlike the background pickers, this one is opened without being seeded.
			m_ForegroundPicker.IsDropDownOpen = true;
		}

		private void OnControlBackgroundToggleClick(object sender, RoutedEventArgs e)
		{
			((ToggleButton)sender).IsChecked = false;
			((BrushPicker)m_CtrlBackgroundPicker).SelectedColor = m_ViewModel.PreviewControlBackground;
			((BrushPicker)m_CtrlBackgroundPicker).IsDropDownOpen = true;
		}

		private void OnControlForegroundToggleClick(object sender, RoutedEventArgs e)
		{
			((ToggleButton)sender).IsChecked = false;
			m_CtrlForegroundPicker.IsDropDownOpen = true;
		}

		private static ProjectConfiguration GetProjectConfiguration()
		{
			// Returns the first registered ProjectConfiguration, or null when there is none.
			return ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>().GetObjects<ProjectConfiguration>(false).FirstOrDefault();
		}
	}
}
