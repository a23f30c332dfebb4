using System;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Exposes properties, methods, and events for the AnalogNumeric symbol adapter.
    /// </summary>
    public interface IAnalogNumericAdapter : ITextBoxAdapter
    {
        /// <summary>
        /// Gets or sets the value of the analog numeric.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets or sets the number of decimals of the analog numeric symbol.
        /// </summary>
        int NumberOfDecimals { get; set; }

        /// <summary>
        /// Gets or sets the prefix of the analog numeric symbol.
        /// </summary>
        String Prefix { get; set; }

        /// <summary>
        /// Gets or sets the suffix of the analog numeric symbol.
        /// </summary>
        String Suffix { get; set; }

        /// <summary>
        /// Occurs after the value of the analog numeric symbol is changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Occurs after the input data of the analog numeric symbol is changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> InputValueChanged;

    }
}
