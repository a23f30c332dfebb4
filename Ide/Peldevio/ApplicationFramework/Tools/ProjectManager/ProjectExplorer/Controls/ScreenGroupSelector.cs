using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Controls
{
	/// <summary>
	/// Control to select a screen group as well as all screens or uncategorized screens.
	/// </summary>
	[TemplatePart(Name = PART_GroupSelectionListBox, Type = typeof(ListBox))]
	[TemplatePart(Name = PART_AllScreensButton, Type = typeof(Button))]
	[TemplatePart(Name = PART_UncategorizedScreensButton, Type = typeof(Button))]
	[TemplatePart(Name = PART_Expander, Type = typeof(Expander))]
	public class ScreenGroupSelector : ItemsControl, IDisposable
	{
		private const string PART_GroupSelectionListBox = "PART_GroupSelectionListBox";
		private const string PART_NoGroupSelectionListBox = "PART_NoGroupSelectionListBox";
		private const string PART_UncategorizedScreensButton = "PART_UncategorizedScreensButton";
		private const string PART_AllScreensButton = "PART_AllScreensButton";
		private const string PART_Expander = "PART_Expander";

		private readonly ScreenGroups _screenGroups;
		private readonly IProjectManager _projectManager;
		private ListBox _groupSelectionListBox;
		private ListBox _destinationListBox;
		private Button _allScreensButton;
		private Button _uncategorizedScreensButton;
		private Expander _expander;

		/// <summary>
		/// Identifies the <see cref="AllScreensSelected"/> routed event.
		/// </summary>
		public static readonly RoutedEvent AllScreensSelectedEvent = EventManager.RegisterRoutedEvent(
			"AllScreensSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScreenGroupSelector));

		/// <summary>
		/// Identifies the <see cref="GroupSelected"/> routed event.
		/// </summary>
		public static readonly RoutedEvent GroupSelectedEvent = EventManager.RegisterRoutedEvent(
			"GroupSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScreenGroupSelector));

		/// <summary>
		/// Identifies the <see cref="UncategorizedScreensSelected"/> routed event.
		/// </summary>
		public static readonly RoutedEvent UncategorizedScreensSelectedEvent = EventManager.RegisterRoutedEvent(
			"UncategorizedScreensSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
			typeof(ScreenGroupSelector));

		/// <summary>
		/// Gets the screen groups tied to the current <see cref="IProject" />.
		/// </summary>
		/// <value>Screen groups tied to the current <see cref="IProject" />.</value>
		public ScreenGroups ScreenGroups
		{
            get
            {
                return _screenGroups;
            }
		}

		/// <summary>
		/// Raised when a group is selected.
		/// </summary>
		public event RoutedEventHandler GroupSelected
		{
			add
			{
                AddHandler(GroupSelectedEvent, value);
			}

			remove
			{
                RemoveHandler(GroupSelectedEvent, value);
			}
		}

		/// <summary>
		/// Raised when all screens is selected.
		/// </summary>
		public event RoutedEventHandler AllScreensSelected
		{
			add
			{
                AddHandler(AllScreensSelectedEvent, value);
			}
			remove
			{
                RemoveHandler(AllScreensSelectedEvent, value);
			}
		}
		
		/// <summary>
		/// Raised when uncategorized screens is selected.
		/// </summary>
		public event RoutedEventHandler UncategorizedScreensSelected
		{
			add
			{
                AddHandler(UncategorizedScreensSelectedEvent, value);
			}

			remove
			{
                RemoveHandler(UncategorizedScreensSelectedEvent, value);
			}
		}

		static ScreenGroupSelector()
		{
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScreenGroupSelector), new FrameworkPropertyMetadata(typeof(ScreenGroupSelector)));
		}

		/// <summary>
		/// Initializes an instance of the <see cref="ScreenGroupSelector"/> class.
		/// </summary>
		public ScreenGroupSelector()
		{
            _screenGroups = new ScreenGroups();
            // The service is resolved when the control is built, so an IProjectManager must
            // already be registered at that point.
            _projectManager = Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>();

            // This subscription is to a long-lived service and is removed only in Dispose(bool).
            // Until then the service holds a reference to this control.
            _projectManager.ProjectItemRemoved += ProjectManager_ProjectItemRemoved;
		}

		private void ProjectManager_ProjectItemRemoved(object sender, ProjectItemFactoryEventArgs e)
		{
			// Only removing a screen group matters here. The selected group may be the one
			// removed, so the view falls back to all screens.
			if (e.ProjectItem is IScreenGroupProjectItem)
			{
				SelectAllScreens();
			}
		}

		private void SelectAllScreens()
		{
			// Both lists are cleared before the event fires, so listeners see no group and no "no
			// group" entry still selected.
			ResetGroupSelectionListBox();

			ResetDestinationListBox();

			FireAllScreensSelected();
		}

		/// <summary>
		/// Fires <see cref="UncategorizedScreensSelected"/> if it is raised.
		/// </summary>
		protected virtual void FireUncategorizedScreensSelected()
		{
			RaiseEvent(new RoutedEventArgs(UncategorizedScreensSelectedEvent));
		}

		/// <summary>
		/// Fires <see cref="AllScreensSelected"/> if it is raised.
		/// </summary>
		protected virtual void FireAllScreensSelected()
		{
			RaiseEvent(new RoutedEventArgs(AllScreensSelectedEvent));
		}

		/// <summary>
		/// Resets the state of templated controls. This method is invoked whenever the
		/// value of the <see cref="ScreenGroupSelector.Template"/> property changes on an
		/// instance of <see cref="Control"/>, when <see cref="Control.OnApplyTemplate"/>
		/// is called on this instance of <see cref="Control"/>, or on demand, if implemented.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			_groupSelectionListBox = GetTemplateChild(PART_GroupSelectionListBox) as ListBox;

			_destinationListBox = GetTemplateChild("PART_NoGroupSelectionListBox") as ListBox;

			_allScreensButton = GetTemplateChild(PART_AllScreensButton) as Button;

			_uncategorizedScreensButton =
				GetTemplateChild(PART_UncategorizedScreensButton) as Button;

			_expander = GetTemplateChild(PART_Expander) as Expander;

			if (_groupSelectionListBox != null)
			{
				// Template parts are optional; each one is wired only if the template supplies it.
				// Handlers are added each time a template is applied.
				_groupSelectionListBox.SelectionChanged += HandleGroupSelectionListBoxSelectionChanged;
                _groupSelectionListBox.PreviewMouseRightButtonDown += HandleMouseRightButtonDown;

                // Groups are loaded from the project only when the template has a group list to
                // show them in.
                ScreenGroups.LoadGroups();
                // ItemsSource is bound to the same ScreenGroups instance that the ScreenGroups
                // property returns.
                ItemsSource = ScreenGroups;
			}

            if (_destinationListBox != null)
            {
                _destinationListBox.SelectionChanged += HandleDestinationListBoxSelectionChanged;
                _destinationListBox.PreviewMouseRightButtonDown += HandleMouseRightButtonDown;
            }

			if (_allScreensButton != null)
			{
				// A double click on the All Screens button toggles the expander, while a single
				// click selects all screens.
				_allScreensButton.MouseDoubleClick += HandleAllScreensButtonMouseDoubleClick;
				_allScreensButton.Click += HandleAllScreensButtonClick;
			}

			if ((_uncategorizedScreensButton != null))
			{
				_uncategorizedScreensButton.Click += HandleUncategorizedScreensButtonClick;
			}
		}

		/// <summary>
		/// Fires the <see cref="UncategorizedScreensSelected"/> event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void HandleUncategorizedScreensButtonClick(object sender, RoutedEventArgs e)
		{
			ResetGroupSelectionListBox();

			if (_destinationListBox != null)
            {
                // Selecting the first entry gives the button the same visible result as picking
                // the entry in the list. This assignment raises SelectionChanged, so the handler
                // may also fire the uncategorized event.
                _destinationListBox.SelectedIndex = 0;
            }

			FireUncategorizedScreensSelected();
		}

		/// <summary>
		/// Resets the state of the <see cref="_groupSelectionListBox"/> to the 'unset' state.
		/// </summary>
		private void ResetGroupSelectionListBox()
		{
			if (_groupSelectionListBox != null)
			{
				// Detach the handler while clearing, so setting SelectedItem to null raises no
				// GroupSelected event; the handler is reattached so later user picks still fire.
				_groupSelectionListBox.SelectionChanged -= HandleGroupSelectionListBoxSelectionChanged;
				_groupSelectionListBox.SelectedItem = null;
				_groupSelectionListBox.SelectionChanged += HandleGroupSelectionListBoxSelectionChanged;
			}
		}

        private void HandleMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking right clicks handled in the preview phase keeps them from changing the
            // selection in either list.
            e.Handled = true;
        }

		private void HandleAllScreensButtonClick(object sender, RoutedEventArgs e)
		{
			SelectAllScreens();
		}

		/// <summary>
		/// Toggles the expand state of the <see cref="_expander"/> member if it is initialized.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
		private void HandleAllScreensButtonMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (_expander != null)
			{
                // With no expander in the template, a double click does nothing.
                _expander.IsExpanded = !_expander.IsExpanded;
			}
		}

		private void HandleDestinationListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing a selection also raises SelectionChanged with no added items; those must
            // not be reported as a new choice.
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            // Clearing the group list first stops a group and "no group" from both showing as
            // selected.
            ResetGroupSelectionListBox();

            // Selection is forced back to the first entry, so whatever item was clicked, the list
            // shows its single "no group" entry. Setting it again raises no second event while
            // index 0 is already selected.
            _destinationListBox.SelectedIndex = 0;
            FireUncategorizedScreensSelected();
        }

		private void HandleGroupSelectionListBoxSelectionChanged(object sender,
			SelectionChangedEventArgs e)
		{
			IScreenGroupProjectItem screenGroup;

			// A selection that was only removed, with nothing added, is not a new group choice, so
			// no event is raised.
			if (e.AddedItems.Count == 0)
			{
				return;
			}

            // Clearing the other list keeps at most one of the two lists showing a selection, so
            // the highlight matches the event about to be raised.
            ResetDestinationListBox();

			// With single selection only the first added item matters. If the item is not an
			// IScreenGroupProjectItem, the event carries null.
			screenGroup = e.AddedItems[0] as IScreenGroupProjectItem;

			_groupSelectionListBox = GetTemplateChild(PART_GroupSelectionListBox) as ListBox;

			// The event uses ScreenGroupSelectedRoutedEventArgs so listeners get the chosen group
			// along with the routed event.
			RaiseEvent(new ScreenGroupSelectedRoutedEventArgs(GroupSelectedEvent, screenGroup));
		}

        private void ResetDestinationListBox()
		{
			if (_destinationListBox != null)
			{
				// Detach while clearing, for the same reason as the group list: clearing must not
				// raise UncategorizedScreensSelected through the handler.
				_destinationListBox.SelectionChanged -= HandleDestinationListBoxSelectionChanged;
                _destinationListBox.SelectedItem = null;
                _destinationListBox.SelectionChanged += HandleDestinationListBoxSelectionChanged;
			}
		}

		/// <summary>
		/// Called when the control is disposing.
		/// </summary>
		/// <param name="isDisposing">Whether or not disposing is occurring.</param>
		protected virtual void Dispose(bool isDisposing)
		{
			// Only explicit disposal removes handlers; the finalizer path has nothing to release.
			if (!isDisposing)
			{
				return;
			}

			if (_groupSelectionListBox != null)
			{
				_groupSelectionListBox.SelectionChanged -= HandleGroupSelectionListBoxSelectionChanged;
				_groupSelectionListBox.PreviewMouseRightButtonDown -= HandleMouseRightButtonDown;
			}

            if (_destinationListBox != null)
            {
                _destinationListBox.SelectionChanged -= HandleDestinationListBoxSelectionChanged;
                _destinationListBox.PreviewMouseRightButtonDown -= HandleMouseRightButtonDown;
            }

			if (_allScreensButton != null)
			{
				_allScreensButton.MouseDoubleClick -= HandleAllScreensButtonMouseDoubleClick;
				_allScreensButton.Click -= HandleAllScreensButtonClick;
			}

			if (_uncategorizedScreensButton != null)
			{
				_uncategorizedScreensButton.Click -= HandleUncategorizedScreensButtonClick;
			}

			if (_projectManager != null)
			{
				_projectManager.ProjectItemRemoved -= ProjectManager_ProjectItemRemoved;
			}
		}

        private bool isDisposed;

		protected virtual void Dispose()
		{
			// The flag makes repeated Dispose calls do nothing after the first one.
			if (isDisposed)
				return;
		
			isDisposed = true;
			Dispose(true);
		}

		[DebuggerStepThrough]
		void IDisposable.Dispose()
		{
			Dispose();
		}
	}
}
