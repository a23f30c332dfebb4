namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System;

    using DateTimeRoller;

    #endregion

    /// <summary>
    /// Control adapter for the date time roller.
    /// </summary>
    public class DateTimeRollerAdapter : RollerPanelAdapterBase
    {
        #region Index

        /// <summary>
        /// Gets or sets the date and time format shown by the roller.
        /// </summary>
        /// <value>The date and time format.</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public DateTimeRollerFormat Format
        {
            get
            {
                // Reads straight through to the hosted roller; this cast throws if the adapted
                // object is not a DateTimeRollerHost.
                return this.DateTimeRollerObject.Format;
            }

            set
            {
                this.DateTimeRollerObject.Format = value;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the underlying Roller object.
        /// </summary>
        /// <remarks>The object returned from this property is excluded from the project's
        /// lifetime; i.e. its lifetime is NOT managed by the project (not disposed when the
        /// project is closed.)</remarks>
        public DateTimeRollerHost DateTimeRollerObject
        {
            get
            {
                // Direct cast, so a wrong adapted object type fails with InvalidCastException
                // rather than returning null.
                return (DateTimeRollerHost)this.AdaptedObject;
            }
        }
        #endregion
    }
}
