using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.DateTimeRoller;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Adapter class for the DateTimeRoller.
    /// </summary>
    public class DateTimeRollerCFAdapter : RollerPanelAdapterBaseCF
    {
        /// <summary>
        /// Gets the date time roller object.
        /// </summary>
        /// <value>
        /// The date time roller object.
        /// </value>
        public DateTimeRollerHostCF DateTimeRollerObject
        {
            get
            {
                return (DateTimeRollerHostCF)AdaptedObject;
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
