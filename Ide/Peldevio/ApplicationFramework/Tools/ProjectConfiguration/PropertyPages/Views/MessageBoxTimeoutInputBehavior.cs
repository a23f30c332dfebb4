/*
 * Keeps a WPF TextBox in a fixed hh:mm:ss mask. Typed digits overwrite characters in place,
 * Backspace and Delete reset one digit to zero, and pastes are accepted only when they parse as a
 * TimeSpan. Each edit path first normalises the current text through GetTimespanTextSpan, then
 * writes a new string of the same length and moves the caret past any colon. Handlers are wired in
 * OnAttached and removed in OnDetaching, and the Loaded handler also hooks a template button that
 * resets the value to zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.Views
{
    public class MessageBoxTimeoutInputBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// The zero value, used for empty boxes, button resets and text that does not parse.
        /// </summary>
        private const string TimespanEmptyString = "00:00:00";

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.PreviewTextInput += this.OnPreviewTextInput;
            this.AssociatedObject.PreviewKeyDown += this.OnPreviewKeyDown;
            this.AssociatedObject.GotFocus += this.OnGotFocus;
            this.AssociatedObject.Loaded += this.OnLoaded;
            DataObject.AddPastingHandler(this.AssociatedObject, this.OnPaste);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.PreviewTextInput -= this.OnPreviewTextInput;
            this.AssociatedObject.PreviewKeyDown -= this.OnPreviewKeyDown;
            this.AssociatedObject.GotFocus -= this.OnGotFocus;
            this.AssociatedObject.Loaded -= this.OnLoaded;
            DataObject.RemovePastingHandler(this.AssociatedObject, this.OnPaste);
        }

        private void OnLoaded(object _, RoutedEventArgs e)
        {
            // attach right after loaded, reason clicking dropdown won't focus control
            this.AssociatedObject.ApplyTemplate();

            // Takes the first of the three named template parts that exists and is a ButtonBase;
            // if none is found, no click handler is hooked.
            if ((this.AssociatedObject.Template?.FindName("PART_LeftSpinner", this.AssociatedObject) as ButtonBase ??
                this.AssociatedObject.Template?.FindName("PART_DropDownButton", this.AssociatedObject) as ButtonBase ??
                this.AssociatedObject.Template?.FindName("PART_SpinDownButton", this.AssociatedObject) as ButtonBase) is { } button)
            {
                button.Click += this.MessageBoxTimeoutInputBehaviorClick;
            }
        }

        private void OnGotFocus(object _, RoutedEventArgs e)
        {
            // An empty box gets the zero mask on focus, so the caret has digits to overwrite.
            if (string.IsNullOrEmpty(this.AssociatedObject.Text))
            {
                this.AssociatedObject.Text = TimespanEmptyString;
                this.AssociatedObject.CaretIndex = 0;
            }
        }

        private void OnPreviewTextInput(object _, TextCompositionEventArgs e)
        {
            // Marked handled before any check, so no input reaches the TextBox's own insertion;
            // accepted digits are written by hand below.
            e.Handled = true;

            if (e.Text.Length != 1 || !char.IsDigit(e.Text[0]))
            {
                // only allow digit
                return;
            }

            var timespan = GetTimespanTextSpan(this.AssociatedObject.Text);
            var index = this.AssociatedObject.CaretIndex;

            // A caret just before a colon writes to the next digit instead, e.g. caret 2 in
            // "12:34:56" writes index 3.
            while (index < timespan.Length && timespan[index] == ':')
            {
                index++;
            }

            // With the caret at the end the keystroke is dropped, so the text never grows.
            if (index >= timespan.Length)
            {
                return;
            }

            var result = timespan.ToCharArray();

            // From "00:00:00" with caret 0, typing 5 gives "50:00:00" and caret 1; typing 5 again
            // gives "55:00:00" and the colon skip below moves the caret to 3.
            result[index] = e.Text[0];
            index += 1;
            this.AssociatedObject.Text = new string(result);

            while (index < this.AssociatedObject.Text.Length && this.AssociatedObject.Text[index] == ':')
            {
                index++;
            }
            this.AssociatedObject.CaretIndex = Math.Min(index, this.AssociatedObject.Text.Length);
        }

        private void OnPreviewKeyDown(object _, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                // Both keys are consumed so the TextBox never removes characters and the mask
                // length stays fixed.
                e.Handled = true;
                this.HandleBackSpace();
            }
            else if (e.Key == Key.Delete)
            {
                e.Handled = true;
                this.HandleDelete();
            }
        }

        private void HandleBackSpace()
        {
            var timespan = GetTimespanTextSpan(this.AssociatedObject.Text);
            // Clamped because the caret can lie beyond the normalised text when the raw text was
            // longer.
            var index = Math.Min(this.AssociatedObject.CaretIndex, timespan.Length);

            switch (index)
            {
                case <= 0:
                    return;
            }

            index -= 1;

            // Moves left past colons, e.g. caret 3 in "12:34:56" skips index 2 and zeroes index 1,
            // giving "10:34:56".
            while (index >= 0 && timespan[index] == ':')
            {
                index -= 1;
            }

            if (index < 0)
            {
                return;
            }

            var result = timespan.ToCharArray();

            result[index] = '0';
            this.AssociatedObject.Text = new string(result);
            // The caret stays on the zeroed digit, so repeated Backspace keeps moving left.
            this.AssociatedObject.CaretIndex = index;
        }

        private void HandleDelete()
        {
            var timespan = GetTimespanTextSpan(this.AssociatedObject.Text);
            var index = this.AssociatedObject.CaretIndex;

            // Mirrors typing: caret 2 in "12:34:56" skips the colon, zeroes index 3 and leaves the
            // caret at 4.
            while (index < timespan.Length && timespan[index] == ':')
            {
                index += 1;
            }

            if (index >= timespan.Length)
            {
                return;
            }

            var result = timespan.ToCharArray();

            result[index] = '0';
            this.AssociatedObject.Text = new string(result);

            index += 1;
            while (index < this.AssociatedObject.Text.Length && this.AssociatedObject.Text[index] == ':')
            {
                index++;
            }
            this.AssociatedObject.CaretIndex = Math.Min(index, this.AssociatedObject.Text.Length);
        }

        private void OnPaste(object _, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var text = (string)e.DataObject.GetData(typeof(string));
                // TryParse uses the current culture's TimeSpan formats.
                if (!TimeSpan.TryParse(text, out TimeSpan _))
                {
                    // cancel if can't parse timespan
                    e.CancelCommand();
                }
                else
                {
                    // The paste is cancelled in this branch too, so the normalised value replaces
                    // the whole text instead of being inserted at the caret.
                    e.CancelCommand();
                    this.AssociatedObject.Text = GetTimespanTextSpan(text);
                    this.AssociatedObject.CaretIndex = 0;
                }
            }
            else
            {
                // Non-text clipboard data is never pasted.
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Convert any text to hh:mm:ss format.
        /// Days are added to the hours, milliseconds are dropped.
        /// </summary>
        private static string GetTimespanTextSpan(string text)
        {
            // Any eight-character text with colons at positions 2 and 5 is returned as it is; its
            // other characters are not checked.
            if (!string.IsNullOrEmpty(text) && text.Length == 8 && text[2] == ':' && text[5] == ':')
            {
                return text;
            }

            if (TimeSpan.TryParse(text, out var timeSpan))
            {
                // Days fold into the hours and signs are dropped, so "1.02:03:04" gives hours
                // 1*24+2 = 26, minutes 3, seconds 4, and the result "26:03:04".
                var hours = Math.Abs(timeSpan.Hours) + Math.Abs(timeSpan.Days) * 24;
                // D2 pads each part to at least two digits, and milliseconds are not included.
                return $"{hours:D2}:{Math.Abs(timeSpan.Minutes):D2}:{Math.Abs(timeSpan.Seconds):D2}";
            }
            else
            {
                return TimespanEmptyString;
            }
        }

        private void MessageBoxTimeoutInputBehaviorClick(object _, RoutedEventArgs e)
        {
            // Resets the value, puts the caret at the start and focuses the box, since clicking
            // the template button does not focus it.
            this.AssociatedObject.Text = TimespanEmptyString;
            this.AssociatedObject.CaretIndex = 0;
            this.AssociatedObject.Focus();
        }
    }
}
