using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
  /// <summary>
  /// This behavior wraps up the logic required to sort in a ListView and communicate it to a command.
  /// </summary>
  public static class ListViewSortBehavior
  {
    #region Command

    /// <summary>
    /// Defines the view model command that should be executed when the user sorts the ListView.
    /// </summary>
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.RegisterAttached("Command",
            typeof(ICommand), typeof(ListViewSortBehavior), new UIPropertyMetadata(OnCommandChanged));

    public static ICommand GetCommand(DependencyObject target)
    {
      return (ICommand)target.GetValue(CommandProperty);
    }

    public static void SetCommand(DependencyObject target, ICommand value)
    {
      target.SetValue(CommandProperty, value);
    }

    #endregion // Command

    #region AutoSort

    private static readonly DependencyPropertyKey SortedColumnHeaderKey =
        DependencyProperty.RegisterAttachedReadOnly("SortedColumnHeader", typeof(GridViewColumnHeader), typeof(ListViewSortBehavior), null);

    /// <summary>
    /// Defines whether the ListView should automatically sort on column clicks.
    /// </summary>
    public static readonly DependencyProperty AutoSortProperty =
        DependencyProperty.RegisterAttached("AutoSort",
            typeof(bool), typeof(ListViewSortBehavior), new UIPropertyMetadata(new PropertyChangedCallback(OnAutoSortChanged)));

    public static bool GetAutoSort(DependencyObject target)
    {
      return (bool)target.GetValue(AutoSortProperty);
    }

    public static void SetAutoSort(DependencyObject target, bool value)
    {
      target.SetValue(AutoSortProperty, value);
    }

    #endregion // AutoSort

    #region PropertyName

    /// <summary>
    /// Defines the name of the property on the object that this column is bound to, used when sorting.
    /// </summary>
    public static readonly DependencyProperty PropertyNameProperty =
        DependencyProperty.RegisterAttached("PropertyName",
            typeof(string), typeof(ListViewSortBehavior));

    public static string GetPropertyName(DependencyObject target)
    {
      return (string)target.GetValue(PropertyNameProperty);
    }

    public static void SetPropertyName(DependencyObject target, string value)
    {
      target.SetValue(PropertyNameProperty, value);
    }

    #endregion // PropertyName

    #region SortDirection

    /// <summary>
    /// Defines the sort direction for a column.
    /// </summary>
    public static readonly DependencyProperty SortDirectionProperty =
        DependencyProperty.RegisterAttached("SortDirection",
            typeof(ListSortDirection), typeof(ListViewSortBehavior), new PropertyMetadata(ListSortDirection.Ascending));

    public static ListSortDirection GetSortDirection(DependencyObject target)
    {
      return (ListSortDirection)target.GetValue(SortDirectionProperty);
    }

    public static void SetSortDirection(DependencyObject target, ListSortDirection sortDirection)
    {
      target.SetValue(SortDirectionProperty, sortDirection);
    }

    #endregion // SortDirection

    #region CustomSort

    /// <summary>
    /// Defines a custom sort for the ListView.
    /// </summary>
    public static readonly DependencyProperty CustomSortProperty =
        DependencyProperty.RegisterAttached("CustomSort",
            typeof(ICustomComparer), typeof(ListViewSortBehavior));

    public static ICustomComparer GetCustomSort(DependencyObject target)
    {
      return (ICustomComparer)target.GetValue(CustomSortProperty);
    }

    public static void SetCustomSort(DependencyObject target, ICustomComparer value)
    {
      target.SetValue(CustomSortProperty, value);
    }

    #endregion // CustomSort

    #region SortedColumnHeader (Read-Only)

    public static readonly DependencyProperty SortedColumnHeaderProperty =
        SortedColumnHeaderKey.DependencyProperty;

    public static GridViewColumnHeader GetSortedColumnHeader(DependencyObject target)
    {
      return (GridViewColumnHeader)target.GetValue(SortedColumnHeaderProperty);
    }

    private static void SetSortedColumnHeader(DependencyObject target, GridViewColumnHeader value)
    {
      target.SetValue(SortedColumnHeaderKey, value);
    }

    #endregion // SortedColumnHeader (Read-Only)

    #region Event Handlers

    /// <summary>
    /// Event fired when the Command is changed for a ListView.
    /// </summary>
    /// <param name="dependencyObject">The dependency object that fired the event.</param>
    /// <param name="args">The property changed event arguments.</param>
    private static void OnCommandChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
      var listView = dependencyObject as ListView;
      if (listView == null)
      {
        return;
      }

      // Command and AutoSort each return early when the other is set, so handlers are attached
      // once and not twice. Setting both means whichever was set second does nothing here.
      if (GetAutoSort(listView))
      {
        return;
      }

      if (args.NewValue != null)
      {
        AddHandlers(listView);
      }
      else
      {
        RemoveHandlers(listView);
      }
    }

    /// <summary>
    /// Event fired when the value of <see cref="AutoSortProperty"/> changes on a ListView.
    /// </summary>
    /// <param name="dependencyObject">The dependency object that fired the event.</param>
    /// <param name="e">The property changed event arguments.</param>
    private static void OnAutoSortChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      var listView = dependencyObject as ListView;
      if (listView == null)
      {
        return;
      }

      // AutoSort is ignored while a Command is bound, including the default sort on load; the
      // click handler then still falls back to sorting itself when the command refuses the
      // property name through CanExecute.
      var command = GetCommand(listView);
      if (command != null)
      {
        return;
      }

      var autoSort = (bool)e.NewValue;
      if (autoSort)
      {
        AddHandlers(listView);
        ApplyDefaultSort(listView);
      }
      else
      {
        RemoveHandlers(listView);
      }
    }

    /// <summary>
    /// Adds the click handler to the list view.
    /// </summary>
    /// <param name="listView">The ListView to add the handler to.</param>
    private static void AddHandlers(ListView listView)
    {
      // Click is a bubbling event, so one handler on the ListView sees clicks from every column
      // header and from any other button inside the list; those are filtered out by the
      // OriginalSource check.
      listView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
    }

    private static void RemoveHandlers(ListView listView)
    {
      // RemoveHandler matches on the method, so a new delegate over the same method removes the
      // one added earlier.
      listView.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
    }

    /// <summary>
    /// Event fired when a <see cref="GridViewColumnHeader"/> has been clicked.
    /// </summary>
    /// <param name="sender">The source of the event</param>
    /// <param name="e">Event arguments.</param>
    private static void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
    {
      var listView = sender as ListView;
      if (listView == null)
      {
        return;
      }

      var clickedColumn = e.OriginalSource as GridViewColumnHeader;
      // Column is null for the padding header that fills the space after the last column, so
      // clicks there are ignored.
      if (clickedColumn == null || clickedColumn.Column == null)
      {
        return;
      }

      // Get the field to sort by
      var sortBy = GetBoundPropertyName(clickedColumn.Column);

      // Columns with no PropertyName and no plain Binding as DisplayMemberBinding cannot be
      // sorted, so their clicks are ignored.
      if (string.IsNullOrEmpty(sortBy))
      {
        return;
      }

      var command = GetCommand(listView);

      if (command != null && command.CanExecute(sortBy))
      {
        // The command receives the property name only; it does not receive the direction or the
        // header, so it keeps its own sort state.
        command.Execute(sortBy);
      }
      else if (GetAutoSort(listView))
      {
        ApplySort(listView, sortBy, clickedColumn);
      }
    }

    /// <summary>
    /// Gets the name of the property that a column is bound to.
    /// </summary>
    /// <param name="column">The column to get the property name for.</param>
    /// <returns>The name of the property that the column is bound to.</returns>
    private static string GetBoundPropertyName(GridViewColumn column)
    {
      var propertyName = GetPropertyName(column);
      // An explicit PropertyName wins even when it is empty, which makes the column unsortable
      // although it may have a binding.
      if (propertyName != null)
      {
        return propertyName;
      }

      // Only a Binding with a Path gives a name; a MultiBinding or a templated cell yields null.
      if (column.DisplayMemberBinding is Binding binding)
      {
        return binding.Path?.Path;
      }

      return null;
    }

    /// <summary>
    /// Event fired when a ListView waiting for its default sort has been loaded.
    /// </summary>
    /// <param name="sender">The source of the event</param>
    /// <param name="e">Event arguments.</param>
    private static void OnListViewLoaded(object sender, RoutedEventArgs e)
    {
      var listView = (ListView)sender;
      // Unsubscribed first so the default sort runs once, not again each time the ListView is
      // reloaded, for example after being moved in the visual tree.
      listView.Loaded -= OnListViewLoaded;
      ApplyDefaultSort(listView);
    }

    #endregion // Event Handlers

    #region private helpers

    /// <summary>
    /// Applies the default sort, waiting until the <see cref="ListView"/> has been loaded.
    /// </summary>
    /// <param name="listView">The ListView to sort.</param>
    private static void ApplyDefaultSort(ListView listView)
    {
      // Columns, ItemsSource and the default view may not exist before Loaded, so the sort is
      // deferred until then when the ListView is not yet loaded.
      if (listView.IsLoaded)
      {
        ApplyDefaultSortOnItemsSource(listView);
        return;
      }

      listView.Loaded += OnListViewLoaded;
    }

    /// <summary>
    /// Automatically sorts the <see cref="ListView"/> tapping into its native sort infrastructure.
    /// </summary>
    /// <param name="listView">The ListView to automatically sort.</param>
    private static void ApplyDefaultSortOnItemsSource(ListView listView)
    {
      // If we don't have a grid view, bail out
      var gridView = listView.View as GridView;
      if (gridView == null)
      {
        return;
      }

      // Get the first column in the grid
      var column = gridView.Columns.FirstOrDefault();
      if (column == null)
      {
        return;
      }

      // Get the name of the bound property
      var propertyName = GetBoundPropertyName(column);
      if (string.IsNullOrEmpty(propertyName))
      {
        return;
      }

      ApplySort(listView, propertyName, ListSortDirection.Ascending);
    }

    /// <summary>
    /// Changes the sort state of a list view, indicating the specified property should be sorted by and the column being sorted on.
    /// </summary>
    /// <param name="listView">The list view being sorted.</param>
    /// <param name="propertyName">The name of the property being sorted by.</param>
    /// <param name="column">The column header clicked to perform the sorting.</param>
    private static void ApplySort(ListView listView, string propertyName, GridViewColumnHeader column)
    {
      // The previous header's arrow is removed before the new one is added, so a repeat click on
      // the same header never shows two arrows.
      var sortedColumn = GetSortedColumnHeader(listView);
      if (sortedColumn != null)
      {
        RemoveSortAdorners(sortedColumn);
      }

      var sortDirection = ListSortDirection.Ascending;
      // Equals on the header compares references, so this only matches the exact header object
      // recorded by the previous click.
      if (column.Equals(sortedColumn))
      {
        // A repeat click on the header already sorted flips the direction stored on the ListView;
        // any other header, including the first click ever, starts Ascending. Example: clicking
        // Name three times gives Ascending, Descending, Ascending.
        sortDirection = GetSortDirection(listView) == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
      }

      ApplySort(listView, propertyName, sortDirection);
      AddSortAdorner(column, sortDirection);

      // Recorded last so the next click compares against this header. The default sort on load
      // skips this step, so the first click after load is treated as a new column and sorts
      // Ascending with no arrow shown beforehand.
      SetSortedColumnHeader(listView, column);
    }

    /// <summary>
    /// Resorts the list view using the specified property and sort direction
    /// </summary>
    /// <param name="listView">The ListView to sort.</param>
    /// <param name="propertyName">The name of the property being sorted by.</param>
    /// <param name="sortDirection">The direction we should sort the data in.</param>
    private static void ApplySort(ListView listView, string propertyName, ListSortDirection sortDirection)
    {
      // The comparer is looked up on every sort, so replacing CustomSort takes effect on the next
      // click.
      ICustomComparer customSort = GetCustomSort(listView);

      if (customSort != null)
      {
        // We're using a custom comparer, so tap into the ListCollectionView
        var view = CollectionViewSource.GetDefaultView(listView.ItemsSource) as ListCollectionView;
        // CustomSort exists only on ListCollectionView; for other views, such as one over a plain
        // IEnumerable, the custom branch quietly skips the sort but the direction below is still
        // recorded.
        if (view != null)
        {
          // The same comparer instance is changed and then assigned again; the assignment is what
          // makes the view sort afresh.
          customSort.PropertyName = propertyName;
          customSort.SortDirection = sortDirection;
          view.CustomSort = customSort;
        }
      }
      else
      {
        // Cleared first so only one sort key is ever active, with no secondary ordering from
        // earlier clicks.
        listView.Items.SortDescriptions.Clear();
        listView.Items.SortDescriptions.Add(new SortDescription(propertyName, sortDirection));
      }

      // The direction is stored on the ListView, not on the column, so there is one sort state per
      // list.
      SetSortDirection(listView, sortDirection);
    }

    /// <summary>
    /// Adds a sort adorner to the specified header using the provided direction.
    /// </summary>
    /// <param name="header">The GridViewColumnHeader to apply the sort adorner to.</param>
    /// <param name="direction">The direction of the sort.</param>
    private static void AddSortAdorner(GridViewColumnHeader header, ListSortDirection direction)
    {
      // GetAdornerLayer returns null when the header has no adorner layer above it, and this line
      // assumes one exists.
      AdornerLayer.GetAdornerLayer(header).Add(new SortGlyphAdorner(header, direction));
    }

    /// <summary>
    /// Removes any sort adorners in the header of the specified column.
    /// </summary>
    /// <param name="header">The GridViewColumnHeader to remove the adorners from.</param>
    private static void RemoveSortAdorners(GridViewColumnHeader header)
    {
      var layer = AdornerLayer.GetAdornerLayer(header);

      var adorners = layer.GetAdorners(header);
      if (adorners == null)
      {
        return;
      }

      foreach (var adorner in adorners)
      {
        // Only this behavior's arrows are removed; other adorners on the header are left in place.
        if (adorner is SortGlyphAdorner)
        {
          layer.Remove(adorner);
        }
      }
    }
    #endregion // private helpers
  }
}
