/*
 * Restricts a TextBox to numeric input. When the box loses keyboard focus, its text is parsed with
 * the current culture, checked against optional minimum and maximum limits, rounded, converted to
 * InputType and stored in Value. Text that fails any step is replaced by the formatted form of the
 * last accepted Value. Every change to Value, including the one made by validation, rewrites the
 * box text through FormatInput, so text and Value stay in step. On attach, the behavior also
 * appends the limits that were set to the ribbon tooltip description.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    #region Using Directives

    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Windows.Controls;
    using Microsoft.Windows.Controls.Ribbon;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Resources.Texts;

    #endregion

    public class NumberValidationBehavior : LocalizedBehaviorBase<TextBox>
    {
        #region Constants

        /// <summary>
        /// Standard "G" numeric format, applied with the current culture when Value is written back
        /// into the box.
        /// </summary>
        private const string FormattedValueFormat = "G";

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Defaults: InputType is int, the limits are the extremes of double, and two decimals are
        /// kept. Value has no default, so it starts as null, and empty text is rejected unless
        /// AllowEmpty is set.
        /// </summary>
        public static readonly DependencyProperty InputTypeProperty = DependencyProperty.Register(@"InputType", typeof(Type), typeof(NumberValidationBehavior), new PropertyMetadata(typeof(int)));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(@"MinValue", typeof(double), typeof(NumberValidationBehavior), new PropertyMetadata(double.MinValue, MinimumValuePropertyChangedCallback));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(@"MaxValue", typeof(double), typeof(NumberValidationBehavior), new PropertyMetadata(double.MaxValue, MaximumValuePropertyChangedCallback));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(@"Value", typeof(object), typeof(NumberValidationBehavior), new FrameworkPropertyMetadata(ValuePropertyChangedCallback));
        public static readonly DependencyProperty AllowDecimalsOnCEProperty = DependencyProperty.Register(@"AllowDecimalsOnCE", typeof(bool), typeof(NumberValidationBehavior), new PropertyMetadata(true));
        public static readonly DependencyProperty NumberOfDecimalsProperty = DependencyProperty.Register(@"NumberOfDecimals", typeof(int), typeof(NumberValidationBehavior), new PropertyMetadata(2));
        public static readonly DependencyProperty AllowEmptyProperty = DependencyProperty.Register(@"AllowEmpty", typeof(bool), typeof(NumberValidationBehavior), new PropertyMetadata(false));

        #endregion

        #region Fields
        /// <summary>
        /// A limit is enforced only once its flag is true. The flag is raised by the CLR setter or
        /// by the property-changed callback, so an unset limit never rejects input even though
        /// MinValue and MaxValue always hold a number.
        /// </summary>
        private bool isMinValueSet;
        private bool isMaxValueSet;

        #endregion

        #region Properties

        /// <summary>
        /// False when no target service exists or no terminal description is selected; otherwise it
        /// reports the terminal's IsPC flag. A false result lets FormatValue truncate to int when
        /// AllowDecimalsOnCE is false.
        /// </summary>
        private bool IsRuntime
        {
            get
            {
                var service = TargetService;
                if (service == null || service.CurrentTargetInfo.TerminalDescription == null)
                {
                    return false;
                }

                return service.CurrentTargetInfo.TerminalDescription.CastTo<Interfaces.ITerminal>().IsPC;
            }
        }

        /// <summary>
        /// Resolved lazily from the service container and cached in targetService. A null result is
        /// not cached, so the lookup is retried on each access.
        /// </summary>
        public Core.Api.ProjectTarget.ITargetService TargetService
        {
            get
            {
                if (targetService == null)
                {
                    targetService = Core.Api.Service.ServiceContainerCF.GetService<Core.Api.ProjectTarget.ITargetService>();
                }

                return this.targetService;
            }
        }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        ///     Gets or sets the allow empty.
        /// </summary>
        /// <value>The newly set allow empty value.</value>
        public bool AllowEmpty
        {
            get => (bool)GetValue(AllowEmptyProperty);
            set => SetValue(AllowEmptyProperty, value);
        }

        /// <summary>
        ///     Gets or sets the number of decimals.
        /// </summary>
        /// <value>The number of decimals.</value>
        public int NumberOfDecimals
        {
            get => (int)GetValue(NumberOfDecimalsProperty);
            set => SetValue(NumberOfDecimalsProperty, value);
        }

        /// <summary>
        ///     Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            // Raising the flag here as well as in the callback covers assignments that leave the
            // value equal to its current one, where no change callback fires.
            set
            {
                this.isMinValueSet = true;
                SetValue(MinValueProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set
            {
                this.isMaxValueSet = true;
                SetValue(MaxValueProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the type of the input.
        /// </summary>
        /// <value>The type of the input.</value>
        public Type InputType
        {
            get => (Type)GetValue(InputTypeProperty);
            set => SetValue(InputTypeProperty, value);
        }

        /// <summary>
        ///     Gets or sets the allow decimals on CE.
        /// </summary>
        /// <value>The allow decimals on CE.</value>
        public bool AllowDecimalsOnCE
        {
            get => (bool)GetValue(AllowDecimalsOnCEProperty);
            set => SetValue(AllowDecimalsOnCEProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hooks validation to focus loss, then builds the tooltip and shows the initial Value in
        /// the box.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.LostKeyboardFocus += OnAssociatedObjectLostKeyboardFocus;
            SetTooltipForMinAndMaxValue();
            SetTextBoxTextToFormattedValue();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.LostKeyboardFocus -= OnAssociatedObjectLostKeyboardFocus;
        }

        /// <summary>
        /// Takes the existing tooltip description, strips one trailing "&lt;/p&gt;", wraps any
        /// remaining text in a paragraph, and lets AddMinAndMaxValueToTooltip append each set limit
        /// before storing the result back.
        /// </summary>
        private void SetTooltipForMinAndMaxValue()
        {
            var toolTipText = RibbonControlService.GetToolTipDescription(AssociatedObject);

            RemoveHtmlParagraphCharacters(ref toolTipText);

            if (!string.IsNullOrEmpty(toolTipText))
            {
                toolTipText = string.Format("<p>{0}</p>", toolTipText);
            }

            AddMinAndMaxValueToTooltip(ref toolTipText);

            RibbonControlService.SetToolTipDescription(AssociatedObject, toolTipText);
        }

        private void AddMinAndMaxValueToTooltip(ref string toolTipText)
        {
            if (this.isMinValueSet)
            {
                toolTipText = GetTooltipWithLimitValue(toolTipText, TextsIde.MinValueIs, MinValue);
            }

            if (this.isMaxValueSet)
            {
                toolTipText = GetTooltipWithLimitValue(toolTipText, TextsIde.MaxValueIs, MaxValue);
            }
        }

        /// <summary>
        /// Appends a line break, the label, a colon and the limit, followed by a closing paragraph
        /// tag. The limit is formatted with the default double formatting, so a MaxValue of 100
        /// appears as "100".
        /// </summary>
        protected virtual string GetTooltipWithLimitValue(string tooltip, string limitPropertyText, double limitValue)
        {
            tooltip += string.Format("<br/>{0}: {1}</p>", limitPropertyText, limitValue);
            return tooltip;
        }

        /// <summary>
        /// Removes four characters, which is exactly the length of "&lt;/p&gt;", and only when the
        /// text ends with that tag.
        /// </summary>
        private static void RemoveHtmlParagraphCharacters(ref string toolTipText)
        {
            if (!string.IsNullOrEmpty(toolTipText) && toolTipText.EndsWith("</p>"))
            {
                toolTipText = toolTipText.Substring(0, toolTipText.Length - 4);
            }
        }

        /// <summary>
        /// Accepts any number style, such as thousands separators, currency or exponent, in the
        /// given culture. It then applies the same limit checks that ValidateInput repeats.
        /// </summary>
        protected virtual bool IsTextValidNumber(CultureInfo currentCultureInfo, out double outputValue)
        {
            var isValidNumber = double.TryParse(AssociatedObject.Text, NumberStyles.Any, currentCultureInfo, out outputValue);
            return isValidNumber && IsMaxValueValid(outputValue) && IsMinValueValid(outputValue);
        }

        protected virtual void ValidateInput()
        {
            // Empty text is accepted only when AllowEmpty is set. Value then becomes an empty
            // string, and FormatInput turns that back into empty text, because the string does not
            // parse.
            if (AllowEmpty && AssociatedObject.Text.Equals(string.Empty))
            {
                Value = string.Empty;
                return;
            }

            double outputValue;

            // Rejected text is not reported to the user. The box simply reverts to the formatted
            // last Value.
            if (!IsTextValidNumber(CultureInfo.CurrentCulture, out outputValue))
            {
                SetTextBoxTextToFormattedValue();
                return;
            }

            if (!IsMaxValueValid(outputValue) || !IsMinValueValid(outputValue))
            {
                SetTextBoxTextToFormattedValue();
                return;
            }

            object formattedValue;
            // FormatValue converts through Convert.ChangeType, which throws OverflowException when
            // the rounded number does not fit InputType, for example 3000000000 with the default
            // int.
            try
            {
                formattedValue = FormatValue(outputValue);
            }
            catch (OverflowException)
            {
                SetTextBoxTextToFormattedValue();
                return;
            }

            // Setting Value fires ValuePropertyChangedCallback, which rewrites the box text in
            // normalized form.
            Value = formattedValue;
        }

        protected bool IsMaxValueValid(double value)
        {
            return !this.isMaxValueSet || value <= MaxValue;
        }

        protected bool IsMinValueValid(double value)
        {
            return !this.isMinValueSet || value >= MinValue;
        }

        /// <summary>
        /// With a null Value, the box is cleared only if AllowEmpty is set; otherwise the current
        /// text is left as typed.
        /// </summary>
        protected virtual void SetTextBoxTextToFormattedValue()
        {
            if (Value == null && AllowEmpty)
            {
                if (AssociatedObject != null)
                {
                    AssociatedObject.Text = string.Empty;
                    return;
                }
            }

            if (AssociatedObject == null || Value == null)
            {
                return;
            }

            AssociatedObject.Text = FormatInput(Value.ToString());
        }

        /// <summary>
        ///     Format the value by entered by the user.
        /// </summary>
        /// <param name="value">Value that should be formatted.</param>
        protected virtual object FormatValue(double value)
        {
            // Outside a PC terminal with AllowDecimalsOnCE false, the value goes straight to int
            // without Math.Round. Convert rounds to the nearest even integer, so 2.5 becomes 2 and
            // 3.7 becomes 4, and InputType is ignored.
            if (!IsRuntime)
            {
                if (!AllowDecimalsOnCE)
                {
                    return Convert.ChangeType(value, typeof(int));
                }
            }

            // Rounding happens before the type conversion. With the default int InputType, 3.14159
            // becomes 3.14 here and 3 after the conversion.
            value = Math.Round(value, NumberOfDecimals);

            return Convert.ChangeType(value, InputType);
        }

        /// <summary>
        /// Parses the value's string form with the current culture, then runs it through
        /// FormatValue and "G". For example, a Value of 3.14159 with InputType double and two
        /// decimals becomes "3.14". Unparseable input, or a result that is not IFormattable, yields
        /// empty text.
        /// </summary>
        protected virtual string FormatInput(object valueToFormat)
        {
            double numberValue;
            var isValidNumber = double.TryParse(valueToFormat.ToString(), out numberValue);

            if (!isValidNumber)
            {
                return string.Empty;
            }

            var formattableValue = FormatValue(numberValue) as IFormattable;

            if (formattableValue == null)
            {
                return string.Empty;
            }

            return formattableValue.ToString(FormattedValueFormat, CultureInfo.CurrentCulture);
        }

        private void OnAssociatedObjectLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ValidateInput();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Runs on every Value change, whether from a binding or from ValidateInput, so the
        /// displayed text always reflects the new Value.
        /// </summary>
        private static void ValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumberValidationBehavior)d).SetTextBoxTextToFormattedValue();
        }

        /// <summary>
        /// Fires only when MaxValue actually changes, for example from a binding or XAML, which
        /// bypasses the CLR setter.
        /// </summary>
        private static void MaximumValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumberValidationBehavior)d).isMaxValueSet = true;
        }

        private static void MinimumValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumberValidationBehavior)d).isMinValueSet = true;
        }
        /// <summary>
        /// Cache backing TargetService; it stays null until the first successful lookup.
        /// </summary>
        private Core.Api.ProjectTarget.ITargetService targetService;

        #endregion
    }
}
