using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the GUI functionalities of an <see cref="IAlphaNumericAdapter"/>. Every interface that implements the 
    /// IAlphaNumericGUI interface can be used as GUI for TAlphaNumericAdapter
    /// </summary>
    public interface IAlphaNumericGUI
    {
        /// <summary>
        /// Does the adaptee has the focus.
        /// </summary>
        /// <returns>Returns true if the adaptee has the focus.</returns>
        bool IsFocused();

        /// <summary>
        /// Set the adaptee to have focus.
        /// </summary>
        void Focus();

        /// <summary>
        /// Select all the text that is currently shown in the adaptee.
        /// </summary>
        void SelectAll();

        /// <summary>
        /// MoveFocus moves focus away from the adaptee, unlike Focus which gives it focus.
        /// </summary>
        void MoveFocus();

        /// <summary>
        /// Gets or sets the currently display text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets the selected text in the adaptee.
        /// </summary>
        string SelectedText { get; }

        /// <summary>
        /// Gets or sets the value which indicates that if the value is out of range high.
        /// </summary>
        bool ValueOutOfRangeHigh { get; set; }

        /// <summary>
        /// Gets or sets the value which indicates that if the value is out of range low.
        /// </summary>
        bool ValueOutOfRangeLow { get; set; }

        /// <summary>
        /// Gets or sets the numeric display format.
        /// </summary>
        AnalogNumericDisplayFormat DisplayFormat { get; set; }

        /// <summary>
        /// Gets or sets the number of decimals.
        /// </summary>
        int NumberOfDecimals { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of characters.
        /// </summary>
        int MaxNumberOfCharacters { get; set; }

        /// <summary>
        /// Gets or sets the limit number of characters enabled.
        /// </summary>
        bool LimitNumberOfCharacters { get; set; }

        /// <summary>
        /// Gets or sets the zero fill.
        /// </summary>
        bool ZeroFill { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        double MinValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        double MaxValue { get; set; }

        /// <summary>
        /// Gets or sets the validate value on input enabled.
        /// </summary>
        bool ValidateValueOnInput { get; set; }

        /// <summary>
        /// Gets or sets the validate value on display enabled.
        /// </summary>
        bool ValidateValueOnDisplay { get; set; }

        /// <summary>
        /// Gets or sets the prefix.
        /// </summary>
        string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the suffix.
        /// </summary>
        string Suffix { get; set; }

        /// <summary>
        /// Show a error message on the TextBox.
        /// </summary>
        void ShowError(string message);

        /// <summary>
        /// Fire the OnValueChange.
        /// </summary>
        /// <param name="value">Value that is sent to the OnValueChange.</param>
        void FireOnValueChange(object value);

        /// <summary>
        /// Gets the accociated data item.
        /// </summary>
        IDataItemProxy DataItem { get; }

        /// <summary>
        /// Return the type of the value source.
        /// </summary>
        /// <returns>A type</returns>
        Type GetTypeOfValueSource();
    }
}
