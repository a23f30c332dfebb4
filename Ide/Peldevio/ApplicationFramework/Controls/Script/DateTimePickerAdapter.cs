namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System;

    using DateTimeRoller;
    using DateTimePicker;

    #endregion

    /// <summary>
    /// Control adapter for the date time picker.
    /// </summary>
    public class DateTimePickerAdapter : RollerPanelAdapterBase
    {
        #region Index

        /// <summary>
        /// Gets or sets the date and time format shown by the picker.
        /// </summary>
        /// <value>The date and time format.</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public DateTimeRollerFormat Format
        {
            get
            {
                // Reads straight through to the hosted picker; this cast throws if the adapted
                // object is not a DateTimePickerHost.
                return this.DateTimePickerObject.Format;
            }

            set
            {
                this.DateTimePickerObject.Format = value;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the underlying date time picker object.
        /// </summary>
        /// <remarks>The object returned from this property is excluded from the project's
        /// lifetime; i.e. its lifetime is NOT managed by the project (not disposed when the
        /// project is closed.)</remarks>
        public DateTimePickerHost DateTimePickerObject
        {
            get
            {
                // Direct cast, so a wrong adapted object type fails with InvalidCastException
                // rather than returning null.
                return (DateTimePickerHost)this.AdaptedObject;
            }
        }
        #endregion
    }
}
