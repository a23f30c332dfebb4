using System;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// A search box that filters the items of a list: typing raises <see cref="Filter"/> and applies
    /// <see cref="CurrentFilter"/> to <see cref="TargetControl"/>'s items; emptying the box raises
    /// <see cref="ClearFilter"/> and applies it too, so the predicate decides what an empty text shows.
    /// </summary>
    public class FilterControl : UserControl
    {
        private readonly TextBox textBox = new TextBox();

        public FilterControl()
        {
            textBox.TextChanged += OnTextChanged;
            Content = textBox;
        }

        /// <summary>Raised when the filter text changes to a non-empty text.</summary>
        public event EventHandler<FilterEventArgs> Filter;

        /// <summary>Raised when the filter text is emptied.</summary>
        public event EventHandler<FilterEventArgs> ClearFilter;

        /// <summary>The text typed into the filter box.</summary>
        public string FilterText
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>The list whose items are filtered; none means only the events are raised.</summary>
        public ItemsControl TargetControl { get; set; }

        /// <summary>Decides for each item of the list whether it is shown.</summary>
        public Predicate<object> CurrentFilter { get; set; }

        /// <summary>Empties the filter box (which raises <see cref="ClearFilter"/>).</summary>
        public void ClearTextBoxText()
        {
            textBox.Clear();
        }

        /// <summary>Applies <see cref="CurrentFilter"/> to the list's items again.</summary>
        public void ExecuteFilter()
        {
            if (TargetControl == null)
            {
                return;
            }

            TargetControl.Items.Filter = CurrentFilter;
            TargetControl.Items.Refresh();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var args = new FilterEventArgs(FilterText);
            if (string.IsNullOrEmpty(FilterText))
            {
                ClearFilter?.Invoke(this, args);
            }
            else
            {
                Filter?.Invoke(this, args);
            }

            ExecuteFilter();
        }
    }
}
