namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    using Interfaces.SystemRequirements;
    using Resources.Texts;
    using System.Threading;

    /// <summary>
    /// Display timeout.
    /// </summary>
    public class DisplayTimeout
    {
        #region Properties

        /// <summary>
        /// The timeout value in seconds.
        /// </summary>
        public int ValueInSeconds { get; set; }

        /// <summary>
        /// The text to be shown in the combo box.
        /// </summary>
        public string DisplayText { get; set; }

        #endregion

        #region Methods override

        /// <returns>
        /// The text to be shown in the combo box.
        /// </returns>
        public override string ToString()
        {
            return DisplayText;
        }

        /// <summary>
        /// Redefines equality to compare only the timeout value.
        /// </summary>
        /// <param name="obj">Another timeout.</param>
        /// <returns>Whether the values are equal.</returns>
        public override bool Equals(object obj)
        {
            // Only ValueInSeconds is compared, so two timeouts with different texts are equal;
            // this lets a freshly built option match the selected item in the combo box.
            return obj is DisplayTimeout other ? other.ValueInSeconds == ValueInSeconds : false;
        }

        /// <returns>
        /// A hash code for the timeout.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, so equal timeouts give equal hash codes.
            return ValueInSeconds.GetHashCode();
        }

        #endregion Methods override

        #region Methods

        /// <summary>
        /// Initializes a new display timeout.
        /// </summary>
        /// <param name="timeoutOption">The desired timeout option.</param>
        /// <returns>A new display timeout with culture-specific text.</returns>
        public static DisplayTimeout FromValue(DisplayTimeoutOption timeoutOption)
        {
            var resourceManager = TextsIde.ResourceManager;
            // The resource key is the enum member name, for example "DisplayTimeoutOption.X" for a
            // member X, looked up in the current thread culture.
            var displayText = resourceManager.GetString($"DisplayTimeoutOption.{timeoutOption}", Thread.CurrentThread.CurrentCulture)
                // in case a translation is not available return the default string
                ?? $"{timeoutOption}";
            return new DisplayTimeout
            {
                ValueInSeconds = (int)timeoutOption,
                DisplayText = displayText
            };
        }

        #endregion Methods
    }
}
