using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// A combo box of the IDE's editors: shows a text while nothing is selected, and can keep its
    /// SelectionChanged handlers quiet while the caller fills or selects items in code.
    /// </summary>
    public class ImageTextComboBox : ComboBox
    {
        private string unselectedText;

        static ImageTextComboBox()
        {
            // Class handlers run before the handlers added with +=, so marking the event handled here keeps
            // those from being called.
            EventManager.RegisterClassHandler(typeof(ImageTextComboBox), SelectionChangedEvent, new SelectionChangedEventHandler(OnSelectionChangedClassHandler));
        }

        /// <summary>
        /// How the items are shown. The items hold no images here, so every style shows the item's text.
        /// </summary>
        public ItemStyles ItemStyle { get; set; }

        /// <summary>
        /// The text shown while no item is selected.
        /// </summary>
        public string UnselectedText
        {
            get => unselectedText;
            set
            {
                unselectedText = value;
                ShowUnselectedText();
            }
        }

        /// <summary>
        /// While true, SelectionChanged handlers are not called.
        /// </summary>
        public bool SuppressSelectionChangedEvent { get; set; }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ShowUnselectedText();
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            ShowUnselectedText();
        }

        private static void OnSelectionChangedClassHandler(object sender, SelectionChangedEventArgs e)
        {
            if (((ImageTextComboBox)sender).SuppressSelectionChangedEvent)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// With no selection the box shows <see cref="UnselectedText"/> (as read-only text).
        /// </summary>
        private void ShowUnselectedText()
        {
            bool showText = SelectedItem == null && !string.IsNullOrEmpty(unselectedText);
            IsEditable = showText;
            IsReadOnly = showText;
            if (showText)
            {
                Text = unselectedText;
            }
        }
    }
}
