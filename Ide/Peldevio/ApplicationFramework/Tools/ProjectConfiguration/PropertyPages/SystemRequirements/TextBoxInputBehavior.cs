/*
 * Restricts what can be typed or pasted into a WPF TextBox used for numeric, IP address or port
 * entry, and wires a clear button taken from the box's template. OnAttached hooks the loaded, key,
 * text-input and paste events, and OnLoaded locates the button once the template is applied. Typed
 * and pasted text is checked character by character through IsTargetCharacter. Port fields also
 * check each colon-separated segment against 65535, both before input is accepted and after the
 * text changes. When none of the three flags is set, only space suppression and the clear button
 * apply.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    public class TextBoxInputBehavior : Behavior<TextBox>
    {
        const int cMaxPortNum = 65535;

        /// <summary>
        /// Button found in the template during OnLoaded; kept so OnDetaching can remove its click
        /// handler.
        /// </summary>
        ButtonBase mButton;

        #region Property

        public static readonly DependencyProperty IsNumericOnlyProperty
            = DependencyProperty.Register("IsNumericOnly", typeof(bool), typeof(TextBoxInputBehavior), new PropertyMetadata(false));

        public static readonly DependencyProperty IsIpFieldProperty
            = DependencyProperty.Register("IsIpField", typeof(bool), typeof(TextBoxInputBehavior), new PropertyMetadata(false));

        public static readonly DependencyProperty IsPortFieldProperty
            = DependencyProperty.Register("IsPortField", typeof(bool), typeof(TextBoxInputBehavior), new PropertyMetadata(false));

        public bool IsNumericOnly
        {
            get { return (bool)GetValue(IsNumericOnlyProperty); }
            set { SetValue(IsNumericOnlyProperty, value); }
        }

        public bool IsIpField
        {
            get { return (bool)GetValue(IsIpFieldProperty); }
            set { SetValue(IsIpFieldProperty, value); }
        }

        public bool IsPortField
        {
            get { return (bool)GetValue(IsPortFieldProperty); }
            set { SetValue(IsPortFieldProperty, value); }
        }

        /// <summary>
        /// Any one of the three flags turns on character filtering; with all false, typing and
        /// pasting pass through unchecked.
        /// </summary>
        bool isTargetField => IsNumericOnly || IsIpField || IsPortField;

        #endregion Property

        #region Override

        protected override void OnAttached()
        {
            base.OnAttached();

            // Event Handler를 등록한다.
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            DataObject.AddPastingHandler(AssociatedObject, OnPaste);
            // IsPortField is read once here, so setting it after attachment does not add the
            // text-changed check.
            if (IsPortField)
            {
                AssociatedObject.TextChanged += OnTextChanged;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (mButton != null)
            {
                mButton.Click -= OnButtonClick;
                mButton = null;
            }

            // Event Handler를 해제한다.
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            AssociatedObject.Loaded -= OnLoaded;
            DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
            // Removed unconditionally; removing a handler that was never added has no effect.
            AssociatedObject.TextChanged -= OnTextChanged;
        }

        #endregion Override

        #region EventHandler

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Applying the template first ensures its named parts exist before FindName looks them
            // up.
            AssociatedObject.ApplyTemplate();

            // Three part names are tried in order and the first ButtonBase found wins; if none
            // exists, no click handler is attached.
            mButton = AssociatedObject.Template?.FindName("PART_ClearButton", AssociatedObject) as ButtonBase;
            if (mButton == null)
            {
                mButton = AssociatedObject.Template?.FindName("PART_Button", AssociatedObject) as ButtonBase;
            }
            if (mButton == null)
            {
                mButton = AssociatedObject.Template?.FindName("PART_IpButton", AssociatedObject) as ButtonBase;
            }

            if (mButton != null)
            {
                mButton.Click += OnButtonClick;
            }
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Clear();
            AssociatedObject.Focus();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed at key-down for every field, whatever the flags are.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isTargetField)
            {
                return;
            }

            var input = e.Text;
            // One bad character rejects the whole composition, so an input such as "1a" is dropped
            // entirely.
            for (var index = 0; index < input.Length; index++)
            {
                var ch = input[index];
                if (!IsTargetCharacter(ch))
                {
                    e.Handled = true;
                    return;
                }
            }

            if (!IsPortField)
            {
                return;
            }

            // check port value is within range.
            if (e.Text != ".")
            {
                // The proposed text mirrors the box after the input replaces the current
                // selection: with text "6553", caret at 4 and "6" typed, this gives "65536", which
                // exceeds 65535, so the input is blocked.
                var ipInput = AssociatedObject.Text
                    .Remove(AssociatedObject.SelectionStart, AssociatedObject.SelectionLength)
                    .Insert(AssociatedObject.SelectionStart, e.Text);
                e.Handled = CheckIpAddressReachedMaximumValue(ipInput) == false;
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var input = AssociatedObject.Text;
            if (string.IsNullOrEmpty(input))
            {
                return;
            }

            // Catches over-range text that arrived by other routes and drops its last character,
            // so "70000" becomes "7000". Setting Text raises TextChanged again, so trimming
            // repeats until the text passes.
            if (CheckIpAddressReachedMaximumValue(input) == false)
            {
                var caretIndex = AssociatedObject.CaretIndex;

                //해당 포트의 구간이 정해져 있지 않을때 오른쪽의 숫자가 지워지는 경우가 있음
                AssociatedObject.Text = input.Substring(0, Math.Max(0, input.Length - 1));
                AssociatedObject.CaretIndex = Math.Min(caretIndex, AssociatedObject.Text.Length);
            }
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (!isTargetField)
            {
                return;
            }

            // For target fields, any pasted data that is not a string is refused.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var pastedText = (string)e.DataObject.GetData(typeof(string));
                for (var index = 0; index < pastedText.Length; index++)
                {
                    var ch = pastedText[index];
                    if (!IsTargetCharacter(ch))
                    {
                        e.CancelCommand();
                        return;
                    }
                }

                // The pasted text is checked on its own, not merged with the existing text, so
                // pasting "6" after "6553" passes here and is left to OnTextChanged.
                if ((IsPortField == true) && (CheckIpAddressReachedMaximumValue(pastedText) == false))
                {
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Digits always pass; a dot needs IsIpField and a colon needs IsPortField, so a field with
        /// both flags accepts both.
        /// </summary>
        private bool IsTargetCharacter(char ch)
        {
            if (IsValidNumber(ch))
            {
                return true;
            }

            if ((IsIpField == true) && (ch == '.'))
            {
                return true;
            }

            if ((IsPortField == true) && (ch == ':'))
            {
                return true;
            }

            return false;
        }

        #endregion EventHandler

        #region IP/Port 입력 Validation

        /// <summary>
        /// Returns true when every non-empty colon-separated piece parses as an int no greater than
        /// 65535. "80:8080" passes, while "80:70000", "1.2" and an int overflow fail. "8080:"
        /// passes because the empty trailing piece is skipped.
        /// </summary>
        private static bool CheckIpAddressReachedMaximumValue(string input)
        {
            var strings = input.Split(':');
            foreach (var item in strings)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    if (!int.TryParse(item, out var num) || num > cMaxPortNum)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static bool IsValidNumber(char ch)
        {
            // True only for ASCII '0' to '9'; other Unicode digits are rejected.
            return !(ch < '0' || ch > '9');
        }

        #endregion IP/Port 입력 Validation
    }
}
