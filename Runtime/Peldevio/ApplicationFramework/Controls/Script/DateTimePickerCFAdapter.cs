using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.DateTimePicker;
using Peldevio.ApplicationFramework.Controls.DateTimeRoller;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Adapter class for the DateTimePicker.
    /// </summary>
    public class DateTimePickerCFAdapter : RollerPanelAdapterBaseCF
    {
        /// <summary>
        /// Gets the date time roller object.
        /// </summary>
        /// <value>
        /// The date time roller object.
        /// </value>
        public DateTimePickerHostCF DateTimeRollerObject
        {
            get
            {
                return (DateTimePickerHostCF)AdaptedObject;
            }
        }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public DateTimeRollerFormat Format
        {
            get
            {
                return DateTimeRollerObject.Format;
            }
            set
            {
                DateTimeRollerObject.Format = value;
            }
        }
    }
}
