/*
 * Adds type-ahead selection to a ListBox: each accepted key press is reduced to a text fragment,
 * appended to a running prefix, and the first item whose reflected property value starts with that
 * prefix is selected. If no item matches and the key repeats the end of the prefix, the behavior
 * switches into a cycling mode that steps through the matches for the existing prefix. The
 * handlers share searchText, lastKeyTicks and isCycling, and ResetSearch clears all three
 * together. Any selection change, whether from typing or otherwise, and the Loaded event both
 * queue a dispatcher call that scrolls the selected item into view.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class ScrollListBoxItemIntoViewBehavior : System.Windows.Interactivity.Behavior<System.Windows.Controls.ListBox>
    {
        private readonly System.Windows.Input.Key[] ignoredKeys;
        /// <summary>
        /// Time of the previous key press in DateTime ticks; comparing the gap against a catalog
        /// threshold decides when a pause starts a fresh search.
        /// </summary>
        private long lastKeyTicks;
        /// <summary>
        /// Prefix built from the key fragments that matched so far; ResetSearch empties it.
        /// </summary>
        private string searchText;
        /// <summary>
        /// While set, the prefix search is bypassed and key presses go straight to the cycling or
        /// reset branches.
        /// </summary>
        private bool isCycling;

        protected override void OnAttached()
        {
            base.OnAttached();
            // State is initialized before the handlers are subscribed, so the first key press
            // measures its pause from the moment of attaching.
            this.lastKeyTicks = System.DateTime.Now.Ticks;
            this.searchText = string.Empty;
            this.isCycling = global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(0) != 0;
            this.AssociatedObject.Loaded += this.OnLoaded;
            this.AssociatedObject.SelectionChanged += this.OnSelectionChanged;
            this.AssociatedObject.PreviewKeyDown += this.OnPreviewKeyDown;
        }

        /// <summary>
        /// Called when detaching the behavior.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.PreviewKeyDown -= this.OnPreviewKeyDown;
            this.AssociatedObject.Loaded -= this.OnLoaded;
            this.AssociatedObject.SelectionChanged -= this.OnSelectionChanged;
        }

        /// <summary>
        /// For Key Event Arguments
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Arguments</param>
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Keys in ignoredKeys skip the search entirely, but the timestamp at the end of
                // the handler is still refreshed.
                if (!System.Linq.Enumerable.Contains(this.ignoredKeys, e.Key))
                {
                    // Key.ToString gives the key's enum name; the two regex steps below reduce
                    // that name to the fragment that is matched and appended.
                    string text = e.Key.ToString();
                    if (text.Length > global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1)
                        && System.Text.RegularExpressions.Regex.IsMatch(text, global::Common.Ide.StringCatalogs.CommonIdeStringCatalogAccessor.bau(29039), (System.Text.RegularExpressions.RegexOptions)global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1)))
                    {
                        text = System.Text.RegularExpressions.Regex.Replace(text, global::Common.Ide.StringCatalogs.CommonIdeStringCatalogAccessor.bau(29020), "", (System.Text.RegularExpressions.RegexOptions)global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1));
                    }

                    // Only fragments passing this pattern affect the search; any other key leaves
                    // the search state unchanged apart from the timestamp.
                    if (System.Text.RegularExpressions.Regex.IsMatch(text.ToString(System.Globalization.CultureInfo.InvariantCulture), global::Common.Ide.StringCatalogs.CommonIdeStringCatalogAccessor.bau(29005)))
                    {
                        // A pause longer than the threshold clears searchText and the cycling flag
                        // before the new fragment is tried, so the new fragment begins a new
                        // prefix.
                        if (System.DateTime.Now.Ticks - this.lastKeyTicks > global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(63))
                        {
                            this.ResetSearch();
                        }

                        // Forcing -1 while cycling keeps the prefix from growing and routes
                        // control to the branches below.
                        int index = this.isCycling ? -1 : this.FindIndex(this.searchText + text);
                        if (index > -1)
                        {
                            this.searchText += text;
                            this.AssociatedObject.SelectedIndex = index;
                        }
                        else if (System.StringExtensions.IsNullOrEmpty(this.searchText)
                            || this.searchText.ToLower().LastIndexOf(text.ToLower(), (System.StringComparison)global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(4)) != this.searchText.Length - global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1))
                        {
                            this.ResetSearch();
                        }
                        else
                        {
                            // Entering cycling mode keeps searchText unchanged and moves the
                            // selection to the next item matching the existing prefix.
                            this.isCycling = global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1) != 0;
                            this.AssociatedObject.SelectedIndex = this.FindNextIndex(this.searchText);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // Runs after every key press, including ignored keys and presses that threw, so the
            // pause is always measured between consecutive presses.
            this.lastKeyTicks = System.DateTime.Now.Ticks;
        }

        /// <summary>
        /// Reset the text-entered search value.
        /// </summary>
        private void ResetSearch()
        {
            this.searchText = string.Empty;
            // Changing SelectedIndex here raises SelectionChanged, which also queues a scroll.
            this.AssociatedObject.SelectedIndex = global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(0);
            this.isCycling = global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(0) != 0;
        }

        /// <summary>
        /// Perform a search on the items in the list box.
        /// </summary>
        /// <param name="searchTerm">Term to search for</param>
        /// <returns>Found index (-1 for no index found)</returns>
        private int FindIndex(string searchTerm)
        {
            // Linear scan from a catalog start index; an item is skipped when its type lacks the
            // named property, and the first prefix match wins (invariant culture, case handling
            // set by a catalog flag); for example, an empty list returns -1 immediately.
            int index = global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(0);
            while (index < this.AssociatedObject.Items.Count)
            {
                object item = this.AssociatedObject.Items[index];
                System.Reflection.PropertyInfo property = item.GetType().GetProperty(global::Common.Ide.StringCatalogs.CommonIdeStringCatalogAccessor.bau(29000));
                if (property != null
                    && property.GetValue(item, null).ToString().StartsWith(searchTerm, global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1) != 0, System.Globalization.CultureInfo.InvariantCulture))
                {
                    return index;
                }

                index += global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1);
            }

            return -1;
        }

        /// <summary>
        /// Perform a search for a given search term, starting after the currently selected index.
        /// </summary>
        /// <param name="searchTerm">Term to search for</param>
        /// <returns>Index from selection + 1 (-1 for no index found)</returns>
        private int FindNextIndex(string searchTerm)
        {
            // Tests only the item at the selected index plus a catalog offset; if that item exists
            // and matches it is returned, otherwise FindIndex rescans from the start, so cycling
            // wraps back to the first match.
            int count = this.AssociatedObject.Items.Count;
            if (count > this.AssociatedObject.SelectedIndex + global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1))
            {
                object item = this.AssociatedObject.Items[this.AssociatedObject.SelectedIndex + global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1)];
                if (item.GetType().GetProperty(global::Common.Ide.StringCatalogs.CommonIdeStringCatalogAccessor.bau(29107)).GetValue(item, null).ToString().StartsWith(searchTerm, global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1) != 0, System.Globalization.CultureInfo.InvariantCulture))
                {
                    return this.AssociatedObject.SelectedIndex + global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(1);
                }
            }

            return this.FindIndex(searchTerm);
        }

        /// <summary>
        /// ListBox Loaded Event Handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Arguments</param>
        private void OnLoaded(object sender, global::System.Windows.RoutedEventArgs e)
        {
            this.ScrollSelectedItemIntoView();
        }

        /// <summary>
        /// ListBox SelectionChanged Event Handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Arguments</param>
        private void OnSelectionChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.ScrollSelectedItemIntoView();
        }

        /// <summary>
        /// Scrolls selected item into view.
        /// </summary>
        private void ScrollSelectedItemIntoView()
        {
            // BeginInvoke defers the scroll out of the Loaded or SelectionChanged handler, at a
            // catalog-given priority; ScrollIntoViewTarget reads SelectedItem when it runs, not
            // when it is queued.
            this.AssociatedObject.Dispatcher.BeginInvoke((System.Windows.Threading.DispatcherPriority)global::Common.Ide.StringCatalogs.CommonIdeNumericCatalogAccessor.bay(50), new System.Action(this.ScrollIntoViewTarget));
        }

        /// <summary>
        /// Target list box scroll into view.
        /// </summary>
        private void ScrollIntoViewTarget()
        {
            this.AssociatedObject.ScrollIntoView(this.AssociatedObject.SelectedItem);
        }
    }
}
