/*
 * Attached property that, when set true on a ListBox, scrolls newly added items into view. Setting
 * it hooks Loaded and Unloaded. Loaded stores the list box in a static field and subscribes to its
 * ItemsSource's CollectionChanged if the source raises it, and Unloaded unsubscribes. Each Add
 * notification scrolls the stored list box to the first new item.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

internal class ScrollIntoViewBehavior
{
    public static readonly DependencyProperty ScrollIntoViewOnItemAddProperty =
        DependencyProperty.RegisterAttached("ScrollIntoViewOnItemAdd", typeof(bool), typeof(ScrollIntoViewBehavior),
            new UIPropertyMetadata(false, onScrollIntoViewOnItemAddChanged));

    /// <summary>
    /// Shared by every list box using the behavior; it holds whichever list box loaded most
    /// recently.
    /// </summary>
    private static ListBox? listbox;

    [AttachedPropertyBrowsableForType(typeof(ListBox))]
    public static void SetScrollIntoViewOnItemAdd(DependencyObject source, bool value) =>
        source.SetValue(ScrollIntoViewOnItemAddProperty, value);

    [AttachedPropertyBrowsableForType(typeof(ListBox))]
    public static bool GetScrollIntoViewOnItemAdd(DependencyObject source) =>
        (bool)source.GetValue(ScrollIntoViewOnItemAddProperty);

    private static void onScrollIntoViewOnItemAddChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ListBox listbox)
            return;
        // Returns when the value is unchanged, so the Loaded and Unloaded handlers are not
        // attached twice.
        if ((bool)e.OldValue == (bool)e.NewValue)
            return;
        if ((bool)e.NewValue == true)
        {
            listbox.Loaded += ListBox_Loaded;
            listbox.Unloaded += ListBox_Unloaded;
        }
        else
        {
            listbox.Loaded -= ListBox_Loaded;
            listbox.Unloaded -= ListBox_Unloaded;
        }
    }

    private static void ListBox_Loaded(object sender, RoutedEventArgs e)
    {
        var listBox = sender as ListBox;
        ScrollIntoViewBehavior.listbox = listBox;
        // Only sources that raise CollectionChanged are watched; a plain list gives no add
        // notifications and is ignored.
        if (listbox?.ItemsSource is INotifyCollectionChanged observable)
            observable.CollectionChanged += ItemsSourceChanged;
    }

    private static void ListBox_Unloaded(object sender, RoutedEventArgs e)
    {
        if (listbox?.ItemsSource is INotifyCollectionChanged observable)
            observable.CollectionChanged -= ItemsSourceChanged;
    }

    private static void ItemsSourceChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Only Add is handled; removals, resets and moves leave the scroll position alone.
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            // Scroll item into view.
            listbox?.ScrollIntoView(e.NewItems![0]!);
        }
    }
}
