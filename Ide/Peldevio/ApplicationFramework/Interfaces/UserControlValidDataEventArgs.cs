using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This UserControlValidDataEventArgs class is the EventsArgs for <see cref="INotifyUserControlValidData"/>.
    /// </summary>
    public class UserControlValidDataEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the data in the UserControl is valid.
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// Gets or sets the selected data in the UserControl.
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Initializes a new instance of the UserControlValidDataEventArgs class.
        /// </summary>
        /// <param name="valid">Info about data validity in the user control.</param>
        /// <param name="result">Selected data in the UserControl.</param>
        public UserControlValidDataEventArgs(bool valid, object result)
        {
            // Both values stay settable so that handlers can update validity and result after
            // construction.
            Valid = valid;
            Result = result;
        }
    }
}
