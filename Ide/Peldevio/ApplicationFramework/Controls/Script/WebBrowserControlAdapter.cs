namespace Peldevio.ApplicationFramework.Controls.Script
{
    using System;
    using System.Windows;
    using System.ComponentModel;
    using System.Linq;

    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.Collections;
    using Peldevio.ApplicationFramework.Controls.WebBrowser;

    /// <summary>
    /// Represents web browser control adapter which used in animation editor.
    /// </summary>
    public class WebBrowserControlAdapter : ElementAdapter, IWebBrowserControlAdapter
    {
        /// <summary>
        /// Null until AdaptedObject is set; every forwarding property reads it directly, so any
        /// access before then throws a NullReferenceException.
        /// </summary>
        private WebBrowserControl control;

        /// <summary>
        /// Script subscribers are held here rather than on the control so that handlers receive
        /// this adapter, not the control, as sender.
        /// </summary>
        private event EventHandler<NavigatingEventArgs> NavigatingEvent;

        private event EventHandler<NavigatedEventArgs> NavigatedEvent;

        /// <summary>
        /// Gets or sets the object adapted by the Adapter.
        /// </summary>
        /// <value>The adapted object.</value>
        /// <remarks>This value must be set before any members of the object are used. The type of this object depends on the derived class. 
        /// You must send in the correct object type.</remarks>
        public override object AdaptedObject
        {
            get
            {
                return this.control;
            }

            set
            {
                // The cast throws InvalidCastException for anything but a WebBrowserControl, and
                // it runs before the base setter, so a wrong type leaves the base state unchanged.
                this.control = (WebBrowserControl)value;
                base.AdaptedObject = value;

                // Subscriptions are only added, never removed. Setting AdaptedObject twice with
                // the same control raises each event twice, and a replaced control keeps this
                // adapter alive through its handlers.
                this.control.Navigating += this.HandleOnNavigating;
                this.control.Navigated += this.HandleOnNavigated;
            }
        }

        /// <summary>
        /// Gets or sets the address of the webpage to be navigated to.
        /// </summary>
        /// <value>A valid url address in string</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Address
        {
            // Pure pass-through: the adapter keeps no state of its own, so values read back are
            // whatever the control holds.
            get { return this.control.Address; }
            set { this.control.Address = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether current web page address is available.
        /// </summary>
        /// <value>True if the web page address is available, otherwise false</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsAddressAvailable
        {
            get { return this.control.IsAddressAvailable; }
            set { this.control.IsAddressAvailable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating address is read-only in run-time mode.
        /// </summary>
        /// <value>True if the web page address is read-only, or false if the web page address can be edited by user.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsAddressReadOnly
        {
            get { return this.control.IsAddressReadOnly; }
            set { this.control.IsAddressReadOnly = value; }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether back command is activated.
        /// </summary>
        /// <value>True if back command is available, otherwise false</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsBackActivated
        {
            get { return this.control.IsBackActivated; }
            set { this.control.IsBackActivated = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether back command is available or not
        /// </summary>
        /// <value>True if back command is available, false if back action is disabled, and does not navigate to the previous web page when clicking on back button.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsBackAvailable
        {
            get { return this.control.IsBackAvailable; }
            set { this.control.IsBackAvailable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether forward command is activated.
        /// </summary>
        /// <value>True if forward command is available, otherwise false</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsForwardActivated
        {
            get { return this.control.IsForwardActivated; }
            set { this.control.IsForwardActivated = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether forward command is available or not.
        /// </summary>
        /// <value>True if forward command is available, or false if forward action is disabled, and does not navigate to the next web page when clicking on forward button.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsForwardAvailable
        {
            get { return this.control.IsForwardAvailable; }
            set { this.control.IsForwardAvailable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether go command is activated.
        /// </summary>
        /// <value>True if go command is available, or false if go is disabled, and does navigate to web page user inputted when clicking on refresh button.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsGoActivated
        {
            get { return this.control.IsGoActivated; }
            set { this.control.IsGoActivated = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether go command is available or not.
        /// </summary>
        /// <value>True if go is available, otherwise false, and does navigate to web page user inputted when clicking on refresh button.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsGoAvailable
        {
            get { return this.control.IsGoAvailable; }
            set { this.control.IsGoAvailable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether home command is activated.
        /// </summary>
        /// <value>True if home command is activated, or false if home is disabled, and does not navigate to the home web page when clicking on home button.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsHomeActivated
        {
            get { return this.control.IsHomeActivated; }
            set { this.control.IsHomeActivated = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether home command is available or not.
        /// </summary>
        /// <value>True if home command is available, or false if home action is disabled, and does not navigate to the home web page when clicking on home button.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsHomeAvailable
        {
            get { return this.control.IsHomeAvailable; }
            set { this.control.IsHomeAvailable = value; }
        }
        
        /// <summary>
        /// Gets or sets a value indicating hOME address URL which will be loaded when clicking on HOME key..
        /// </summary>
        /// <value>A valid url path where the home web page will be loaded.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string HomeAddress
        {
            get { return this.control.HomeAddress; }
            set { this.control.HomeAddress = value; }
        }

        /// <summary>
        /// Gets or sets predefine URL drop-down list box providing users with a drop-down list of URLs to select from.
        /// </summary>
        /// <value>A UrlList which include a group list of Urls</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public UrlList PredefinedAddresses
        {
            // The list instance is passed through as is, so changes a script makes to the returned
            // list act on the control's own list.
            get { return this.control.PredefinedAddresses; }
            set { this.control.PredefinedAddresses = value; }
        }

        /// <summary>
        /// Occurs when control is about to navigate to another URL.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler<NavigatingEventArgs> Navigating
        {
            // Adding a handler here does not touch the control; the control's events are hooked
            // once, when AdaptedObject is set.
            add { this.NavigatingEvent += value; }
            remove { this.NavigatingEvent -= value; }
        }
        
        /// <summary>
        /// Occurs when control navigates to another URL.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler<NavigatedEventArgs> Navigated
        {
            add { this.NavigatedEvent += value; }
            remove { this.NavigatedEvent -= value; }
        }

        /// <summary>
        /// Gets the object adapted by the Adapter.
        /// </summary>
        /// <value>The adapted object.</value>
        /// <remarks>This value must be set before any members of the object are used. The type of this object depends on the derived class. 
        /// You must send in the correct object type.</remarks>
        IWebBrowserControlInternal IWebBrowserControlAdapter.AdaptedObject
        {
            // Explicit implementation exposing the typed control to framework code while the
            // public AdaptedObject stays typed as object.
            get { return this.control; }
        }

        private void HandleOnNavigating(object sender, NavigatingEventArgs e)
        {
            // With no script subscribers the control's event is simply swallowed.
            if (null != this.NavigatingEvent)
            {
                // Re-raised with this adapter as sender, and the same event args instance is
                // passed on unchanged.
                this.NavigatingEvent(this, e);
            }
        }

        private void HandleOnNavigated(object sender, NavigatedEventArgs e)
        {
            if (null != this.NavigatedEvent)
            {
                this.NavigatedEvent(this, e);
            }
        }
    }
}
