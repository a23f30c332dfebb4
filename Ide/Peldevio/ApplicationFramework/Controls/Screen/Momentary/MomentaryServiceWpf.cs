namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary
{
    #region Using directives

    using System.Windows;
    using System.Windows.Input;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;

    #endregion

    /// <summary>
    /// Mouse Momentary business logic class.
    /// </summary>
    public class MomentaryServiceWpf : IMomentaryServiceWpf
    {
        private MouseDownData mouseDownData;

        /// <summary>
        /// Gets the security service.
        /// </summary>
        /// <value>
        /// The security service.
        /// </value>
        private ISecurityServiceCF SecurityService => ServiceContainerCF.GetService<ISecurityServiceCF>();

        /// <summary>
        /// Handles the PreviewMouseDown and PrevdewMouseUp events of the widget.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        public void Register(DependencyObject dependencyObject)
        {
            // Each Register adds another subscription to the security service event, so calls must
            // pair one to one with Unregister.
            this.SecurityService.LogoutTimerExpired += this.OnSecurityServiceLogoutTimerExpired;
            Mouse.AddPreviewMouseDownHandler(dependencyObject, this.OnPreviewMouseDown);
            Mouse.AddPreviewMouseUpHandler(dependencyObject, this.OnPreviewMouseUp);
        }

        /// <summary>
        /// Un registers the specified dependency object.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        public void Unregister(DependencyObject dependencyObject)
        {
            this.SecurityService.LogoutTimerExpired -= this.OnSecurityServiceLogoutTimerExpired;
            Mouse.RemovePreviewMouseDownHandler(dependencyObject, this.OnPreviewMouseDown);
            Mouse.RemovePreviewMouseUpHandler(dependencyObject, this.OnPreviewMouseUp);
        }

        /// <summary>
        /// Handles switching screens during momentary press events.
        /// </summary>
        public void HandleSwitchingScreen()
        {
            if (this.mouseDownData == null)
            {
                return;
            }

            // The field is cleared before raising, so the OnPreviewMouseUp handler that runs
            // during the raise finds it already null and a second switch call does nothing.
            var mouseData = this.mouseDownData;
            this.mouseDownData = null;
            // A timestamp of zero is used for the synthetic release; the left button is assumed
            // because the press was not recorded per button.
            var args = new MouseButtonEventArgs(mouseData.MouseDevice, 0, MouseButton.Left)
            {
                RoutedEvent = Mouse.PreviewMouseUpEvent,
            };

            // Preview then bubbling, matching the real input order, so a held button sees a
            // complete release before the screen goes away.
            mouseData.Source?.RaiseEvent(args);
            // The same args instance is reused; only its routed event changes between the two
            // raises.
            args.RoutedEvent = Mouse.MouseUpEvent;
            mouseData.Source?.RaiseEvent(args);
        }

        /// <summary>
        /// Called on security service logout timer expired.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LogoutTimerExpiredEventArgs"/> instance containing the event data.</param>
        private void OnSecurityServiceLogoutTimerExpired(object sender, LogoutTimerExpiredEventArgs e)
        {
            if (this.mouseDownData != null)
            {
                // While any press is held, automatic logout is postponed by cancelling the expiry.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles the <see cref="Mouse.PreviewMouseUpEvent" /> event.
        /// </summary>
        /// <param name="sender">The <see cref="MomentaryPushButton" />.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any button release clears the held state, regardless of which button or element it
            // came from.
            this.mouseDownData = null;
        }

        /// <summary>
        /// Handles the <see cref="Mouse.PreviewMouseDownEvent" /> event.
        /// </summary>
        /// <param name="sender">The <see cref="MomentaryPushButton" />.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button starts a hold; Source may be null if the source is not a UIElement,
            // and a later screen switch then raises no release.
            this.mouseDownData = new MouseDownData(e.MouseDevice, e.Source as UIElement);
        }
    }
}
