/*
 * Adapts a WebBrowserControlCF for scripts, passing the address properties and back, forward and
 * home navigation straight to the wrapped control. Setting AdaptedObject subscribes to the
 * control's Navigating and Navigated events and hands the object to the base adapter. The two
 * handlers re-raise each event with the adapter as sender and the original event arguments. The
 * getter returns the object held by the base adapter, while every member here uses the typed field
 * set in the same setter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.WebBrowser;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class WebBrowserControlCFAdapter : WindowsControlCFAdapter
    {
        private WebBrowserControlCF adaptedDescription = null;

        public override object AdaptedObject
        {
            get { return base.AdaptedObject; }
            set
            {
                // The cast throws for anything other than a WebBrowserControlCF, and this happens
                // before the base adapter is updated.
                adaptedDescription = (WebBrowserControlCF)value;
                adaptedDescription.Navigating += OnNavigating;
                adaptedDescription.Navigated += OnNavigated;
                base.AdaptedObject = value;
            }
        }

        private void OnNavigating(Object sender, NavigatingEventArgs e)
        {
            // Reading the event into a local first means a handler removed between the check and
            // the call cannot leave a null delegate to invoke.
            EventHandler<NavigatingEventArgs> navigatingHandler = this.Navigating;
            if (!ReferenceEquals(navigatingHandler, null))
            {
                navigatingHandler(this, e);
            }
        }

        private void OnNavigated(Object sender, NavigatedEventArgs e)
        {
            EventHandler<NavigatedEventArgs> navigatedHandler = this.Navigated;
            if (!ReferenceEquals(navigatedHandler, null))
            {
                navigatedHandler(this, e);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Address
        {
            get { return adaptedDescription.Address; }
            set { adaptedDescription.Address = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public string HomeAddress
        {
            get { return adaptedDescription.HomeAddress; }
            set { adaptedDescription.HomeAddress = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GoBack()
        {
            adaptedDescription.GoBack();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GoForward()
        {
            adaptedDescription.GoForward();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GoHome()
        {
            adaptedDescription.GoHome();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler<NavigatingEventArgs> Navigating;

        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler<NavigatedEventArgs> Navigated;
    }
}
