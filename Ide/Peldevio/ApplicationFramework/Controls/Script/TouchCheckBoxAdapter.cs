namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System;
    using System.Windows;

    using Peldevio.ApplicationFramework.Controls.TouchCheckBox;

    #endregion

    /// <summary>
    /// Control adapter for the <see cref="Peldevio.ApplicationFramework.Controls.TouchCheckBox" />.
    /// </summary>
    public class TouchCheckBoxAdapter : ElementAdapter
    {
        #region Fields

        /// <summary>
        /// The checkBox object that is encapsulated.
        /// </summary>
        private TouchCheckBox checkBox;

        /// <summary>
        /// Backing field for the CheckChanged event.
        /// </summary>
        private EventHandler checkChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Script object being bridged. 
        /// </summary>
        /// <value>The Script object being bridged.</value>
        public override object AdaptedObject
        {
            get
            {
                return this.checkBox;
            }

            set
            {
                // A direct cast, so a non-TouchCheckBox value throws before the base value is
                // stored.
                this.checkBox = (TouchCheckBox)value;
                base.AdaptedObject = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Fires when the check state of the check box changes
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public event EventHandler CheckStateChanged
        {
            add
            {
                // Handlers are held in this adapter's own delegate and are raised only through
                // FireCheckStateChanged.
                this.checkChanged += value;
            }

            remove
            {
                this.checkChanged -= value;
            }
        }
        #endregion

        #region Index

        /// <summary>
        /// Gets or sets the Checked property.
        /// </summary>
        /// <value>The checked value.</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public bool Checked
        {
            get
            {
                return this.checkBox.IsChecked;
            }

            set
            {
                this.checkBox.IsChecked = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Virtual member to be overridden in derived classes. Used to fire 'CheckStateChanged' event.
        /// </summary>
        protected virtual void FireCheckStateChanged()
        {
            if (this.checkChanged != null)
            {
                // The adapter, not the check box, is passed as sender, so script handlers see the
                // adapter.
                this.checkChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Expose the CheckedChanged event from the underlying check box object.
        /// </summary>
        /// <param name="sender">The check box object that fired the event.</param>
        /// <param name="e">The event.</param>
        private void CheckChanged(object sender, RoutedEventArgs e)
        {
            // Relays the routed change of the check box into the adapter's plain event.
            this.FireCheckStateChanged();
        }

        #endregion
    }
}
