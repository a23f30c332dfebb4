/*
 * Validates TextBox input as a CornerRadius within the base class's minimum and maximum limits.
 * Parsed text that passes all checks becomes Value; anything else resets the text from the current
 * Value, shown through the overridable FormatText.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class CornerRadiusInputFormatBehavior : NumberValidationBehavior
    {
        static CornerRadiusInputFormatBehavior()
        {
        }

        protected override void SetTextBoxTextToFormattedValue()
        {
            var value = AssociatedObject;

            if (value == null)
            {
                return;
            }

            if (Value == null)
            {
                return;
            }

            var valueText = FormatText(Value.ToString());

            // Leaves the text alone when it already matches ordinally, so no identical assignment
            // is made.
            if (valueText.Equals(AssociatedObject.Text, StringComparison.Ordinal))
            {
                return;
            }

            AssociatedObject.Text = valueText;
        }

        protected override void ValidateInput()
        {
            // On a bad entry the text reverts to the last accepted Value; if Value is null, the
            // typed text stays.
            if (TryParseCornerRadius(out var cornerRadius) == false)
            {
                SetTextBoxTextToFormattedValue();

                return;
            }

            Value = cornerRadius;
        }

        private bool TryParseCornerRadius(out CornerRadius cornerRadius)
        {
            cornerRadius = new CornerRadius();
            var converter = new CornerRadiusConverter();

            object cornerRadiusObject;

            try
            {
                // The converter takes one number for all corners or four comma-separated ones: "5"
                // gives 5 everywhere, "1,2,3,4" gives TopLeft 1, TopRight 2, BottomRight 3,
                // BottomLeft 4; malformed text throws and counts as failure.
                cornerRadiusObject = converter.ConvertFromInvariantString(AssociatedObject.Text);
            }
            catch (Exception)
            {
                return false;
            }

            if (cornerRadiusObject == null)
            {
                return false;
            }

            cornerRadius = (CornerRadius)cornerRadiusObject;

            return IsValid(cornerRadius);
        }

        /// <summary>
        /// Every corner must pass both limit checks; a single out-of-range corner rejects the whole
        /// radius.
        /// </summary>
        private bool IsValid(CornerRadius cornerRadius)
        {
            var isBottomLeftValid = IsValid(cornerRadius.BottomLeft);
            var isBottomRightValid = IsValid(cornerRadius.BottomRight);
            var isTopLeftValid = IsValid(cornerRadius.TopLeft);
            var isTopRightValid = IsValid(cornerRadius.TopRight);

            return isBottomLeftValid && isBottomRightValid && isTopLeftValid && isTopRightValid;
        }

        private bool IsValid(double cornerRadius)
        {
            if (IsMaxValueValid(cornerRadius) == false)
            {
                return false;
            }

            if (IsMinValueValid(cornerRadius) == false)
            {
                return false;
            }

            return true;
        }

        protected virtual string FormatText(string valueToFormat)
        {
            return valueToFormat;
        }

        protected override string GetTooltipWithLimitValue(string tooltip, string limitPropertyText, double limitValue)
        {
            // With tooltip "Radius", label "Max" and limit 10 the result is "Radius", a blank
            // line, then "Max: 10".
            tooltip += $"\n\n{limitPropertyText}: {limitValue}";

            return tooltip;
        }
    }
}
