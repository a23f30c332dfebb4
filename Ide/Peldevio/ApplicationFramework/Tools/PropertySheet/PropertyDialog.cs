/*
 * Shows a modal settings dialog made of property pages that all edit one object. ShowDialog stores
 * the object and the page list, picks a starting page and runs the window. Selecting a page
 * through CurrentPropertyPage sets the Apply button's visibility and hosts that page's control.
 * Apply and OK first validate every page, then apply every page, and Cancel calls Cancel on every
 * page; pages whose control was never created are skipped by these calls inside PropertyPageInfo.
 * Opening and closing are reported to a window service that is resolved lazily from the service
 * container.
 */
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Event;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Core.Api.Service;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
	/// <summary>
	/// Interaction logic for PropertySheet.xaml
	/// </summary>
	public partial class PropertyDialog : Window, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Object handed to each page when it is first shown; ShowDialog sets it before any page is
		/// selected.
		/// </summary>
		private object propertyObject;
		private PropertyPageInfo currentPropertyPage;
		private List<PropertyPageInfo> propertyPages;
		private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;
        private IWindowService windowService;

		#endregion // Fields

		#region Constructors

		public PropertyDialog()
		{
			// Lets this WPF window receive keyboard input when it is shown from a Windows Forms
			// message loop.
			ElementHost.EnableModelessKeyboardInterop(this);
			InitializeComponent();

			Title = TextsIde.PropertySheetTitle;
			m_image.Source = System.Windows.Application.Current.MainWindow.Icon;
			Loaded += OnLoaded;
			Closing += OnClosing;

			notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
		}

        private IWindowService WindowService
        {
            get
            {
                // The service is resolved on first use and cached; if the container returns null,
                // the lookup is repeated on the next access.
                if (windowService == null)
                {
                    windowService = ServiceContainerCF.GetService<IWindowService>();
                }
                return windowService;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowService.ChildWindowOpened(this);
        }

        private void OnClosing(object sender, EventArgs e)
        {
            WindowService.ChildWindowClosed(this);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so both the button and its state are
            // checked.
            if (e.ChangedButton == MouseButton.Left &&
                e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

		#endregion // Constructors

		#region Properties

		public List<PropertyPageInfo> PropertyPages
		{
			get
			{
				return this.propertyPages;
			}
			set
			{
				// This is a reference comparison, so assigning the same list again raises no
				// change notification.
				if (this.propertyPages == value)
				{
					return;
				}

				this.propertyPages = value;
				this.notifyPropertyChangedHelper.FirePropertyChanged("PropertyPages");
			}
		}

		public PropertyPageInfo CurrentPropertyPage
		{
			get
			{
				return this.currentPropertyPage;
			}
			set
			{
				if (this.currentPropertyPage == value)
				{
					return;
				}

				// The order is fixed: the Apply button is set, then the page is loaded and hosted,
				// then listeners are notified. A null value is not guarded here and would fail
				// inside ShowApplyButton.
				this.currentPropertyPage = value;
				ShowApplyButton(currentPropertyPage);
				ShowCurrentPropertyPage(currentPropertyPage);
				notifyPropertyChangedHelper.FirePropertyChanged("CurrentPropertyPage");
			}
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Shows the property dialog.
		/// </summary>
		/// <param name="propertyObject">The property object.</param>
		/// <param name="propertyPages">The property pages.</param>
		/// <param name="selectedPropertyPage">The selected property page.</param>
		/// <param name="title">The window title.</param>
		/// <returns></returns>
		public System.Windows.Forms.DialogResult ShowDialog(object propertyObject, List<PropertyPageInfo> propertyPages, PropertyPageInfo selectedPropertyPage, string title = null)
		{
			// A blank or whitespace title keeps the resource title set in the constructor.
			if (!string.IsNullOrWhiteSpace(title))
			{
				this.Title = title;
			}
			this.propertyObject = propertyObject;
			this.PropertyPages = propertyPages;
			// Check if any pages were loaded.
			if ((null == this.PropertyPages) || (this.PropertyPages.Count == 0))
			{
				// With no pages the window is never shown and None is returned.
				return System.Windows.Forms.DialogResult.None;
			}
			// Select the first page.
			this.SelectInitialSelectionPage(propertyPages, selectedPropertyPage);

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            base.ShowDialog();

            // Only an explicit true maps to OK; false or null, as when the window is closed
            // without OK, gives Cancel.
            bool? dialogResult = this.DialogResult;
            if (dialogResult == true)
            {
                return System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }
		}

		private void SelectInitialSelectionPage(List<PropertyPageInfo> pageList, PropertyPageInfo initialSelectionPage)
		{
			// The priority is the explicit page, then the first page flagged IsFirstPage, then
			// index 0. For pages A, B (flagged) and C with no explicit page, B is selected.
			if (initialSelectionPage != null)
			{
				this.CurrentPropertyPage = initialSelectionPage;
				return;
			}

			PropertyPageInfo p = pageList.Find(pageInfo => pageInfo.IsFirstPage);

			if (p != null)
			{
				this.CurrentPropertyPage = p;
			}
			else
			{
				this.CurrentPropertyPage = pageList[0];
			}
		}

		private void ShowCurrentPropertyPage(PropertyPageInfo value)
		{
			// PropertyPageInfo.Show loads the object only when its control does not exist yet, so
			// switching back to a page reuses the existing control.
			value.Show(propertyObject);
			m_PropertyViewer.Child = value.Control;
		}

		private void ShowApplyButton(PropertyPageInfo pageInfo)
		{

			if (pageInfo.ShowApplyButton)
            {
				m_Apply.Visibility = Visibility.Visible;
			}
			else
			{
				// Hidden, unlike Collapsed, keeps the button's layout space so that the other
				// buttons do not shift.
				m_Apply.Visibility = Visibility.Hidden;
			}
		}

		private void OnApply(object sender, RoutedEventArgs e)
		{
			// The dialog stays open after Apply, so the user can keep editing.
			if (this.Validate())
			{
				this.Apply();
			}
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			if (this.Validate())
			{
				try
				{
					// If Apply throws, Close is not reached; the error is logged, a message is
					// shown and the user can retry.
					this.Apply();
					this.Close();
					this.DialogResult = true;
				}
				catch (Exception exception)
				{
					log.Error("PropertySheet failed to save project", exception);

					var messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceIde>();
					messageBoxService.Show(TextsIde.ProjectSettingsSaveFailed);
				}
			}
		}
        
        	private void OnCancel(object sender, RoutedEventArgs e)
        	{
        		// The window is not closed and DialogResult is not set here; pages never displayed
        		// return without doing anything.
        		foreach (var PropertyPage in propertyPages)
        		{
        			PropertyPage.Cancel();
        		}
        	}

		private bool Validate()
		{
			// Validation stops at the first page that fails, and pages whose control was never
			// created count as valid.
			foreach (var PropertyPage in propertyPages)
			{
				if (PropertyPage.Validate() != true)
				{
					return false;
				}
			}

			return true;
		}

		private void Apply()
		{
			// Only pages whose control exists apply anything. If one page throws, the earlier
			// pages stay applied.
			foreach (var PropertyPage in propertyPages)
			{
				PropertyPage.Apply();
			}
		}

        #endregion // Methods

        #region INotifyPropertyChangedOverride

        /// <summary>
        /// Subscriptions are forwarded to the helper, which raises the notifications for
        /// PropertyPages and CurrentPropertyPage.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                notifyPropertyChangedHelper.PropertyChanged += value;
            }

            remove
            {
                notifyPropertyChangedHelper.PropertyChanged -= value;
            }
        }

        #endregion

        /// <summary>
        /// Shared logger that OnOK uses when saving fails.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(PropertyDialog));
    }
}
