/*
 * Exposes a backlight controller through IBacklightService, forwarding each call to it and
 * relaying its events to this service's own subscribers. The controller is created lazily, and the
 * implementation is picked from a BeHwApiEx flag. The constructor already reads the controller
 * property, so the choice is made when the service is constructed and does not change afterwards.
 * Turn-on and turn-off events come from the controller, but the brightness event is raised here
 * after a set. Disposing the service disposes the controller.
 */
using System;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.BacklightFileMapping;
using BeHwApi = BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;

namespace Peldevio.ApplicationFramework.Tools.Backlight
{
    public class BacklightService : IBacklightService, IDisposable
    {
        /// <summary>
        /// Backing delegates for the three protected events. The raise methods at the end of the
        /// class invoke them with a null sender and EventArgs.Empty.
        /// </summary>
        private EventHandler backlightTurnedOn;
        private EventHandler backlightTurnedOff;
        private EventHandler brightLevelChanged;
        private IBacklightController backlightController;
        private IPowerLeds powerLeds;

        /// <summary>
        /// Subscribing reads the BacklightController property, which creates the controller right
        /// away. Whichever implementation the flag selects at this moment is the one used for the
        /// lifetime of the service.
        /// </summary>
        public BacklightService()
        {
            BacklightController.BacklightTurnedOff += OnBacklightTurnedOff;
            BacklightController.BacklightTurnedOn += OnBacklightTurnedOn;
        }

        private void OnBacklightTurnedOn(object sender, EventArgs eventArgs)
        {
            RaiseBacklightTurnedOnEvent();
        }

        private void OnBacklightTurnedOff(object sender, EventArgs eventArgs)
        {
            RaiseBacklightTurnedOffEvent();
        }

        /// <summary>
        /// Creates the controller on first access and caches it. The flag is only consulted while
        /// the field is null. If the flag changes later, the service keeps the implementation it
        /// already built.
        /// </summary>
        private IBacklightController BacklightController
        {
            get
            {
                if (this.backlightController == null)
                {
                    if (BeHwApi.BeHwApiEx.UseBeHwApiForBacklightFunctions == true)
                    {
                        this.backlightController = new BacklightControllerBeHwApi();
                    }
                    else
                    {
                        this.backlightController = new BacklightController();
                    }
                }

                return this.backlightController;
            }
        }

        /// <summary>
        /// Resolves the power LED object once and caches it. On WinCE, or when IsOptimus() is true,
        /// the controller is reused if it also implements IPowerLeds. For example, on a desktop
        /// platform where IsOptimus() is false, the first branch is skipped and a NullPowerLeds is
        /// stored.
        /// </summary>
        private IPowerLeds PowerLedsController
        {
            get
            {
                if (powerLeds == null)
                {
                    if (Environment.OSVersion.Platform == PlatformID.WinCE || BeHwApi.BeHwApiEx.IsOptimus())
                    {
                        powerLeds = this.BacklightController as IPowerLeds;
                    }

                    // Reached in two cases: when the platform check failed, or when the `as` cast
                    // returned null because the controller does not implement IPowerLeds. Callers
                    // therefore never receive null.
                    if (powerLeds == null)
                        powerLeds = new NullPowerLeds();
                }
                return powerLeds;
            }
        }

        private void ShowBacklightSettings()
        {
            // When called off the application's UI thread, the call is marshalled and waits for
            // completion. The re-entered call then runs the else branch on the right thread.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(ShowBacklightSettings);
            }
            else
            {

                // The form gets this service so its changes go through the same controller.
                // ShowDialog blocks the calling thread until the form is closed.
                BacklightSettingsForm configurationForm = new BacklightSettingsForm(this);

                configurationForm.ShowDialog();
            }
        }

        /// <summary>
        /// Turns the backlight on.
        /// </summary>
        protected virtual void TurnBacklightOn()
        {
            this.BacklightController.TurnBacklightOn();
        }

        /// <summary>
        /// Set the timeout for the backlight.
        /// </summary>
        /// <param name="backlightTimeout">Backlight timeout in seconds.</param>
        protected virtual void SetBacklightTimout(double backlightTimeout)
        {
            this.BacklightController.SetBacklightTimout(backlightTimeout);
        }

        /// <summary>
        /// Get the timeout for the backlight.
        /// </summary>
        /// <returns>Backlight timeout in seconds.</returns>
        protected virtual double GetBacklightTimout()
        {
            return BacklightController.GetBacklightTimout();
        }

        /// <summary>
        /// Set whether the controller should automatically turn off the backlight, or if the there is an external service, which takes care of it.
        /// </summary>
        protected virtual void SetAutomaticallyTurnOfBacklight(bool enable)
        {
            this.BacklightController.SetAutomaticallyTurnOfBacklight(enable);
        }

        /// <summary>
        /// Set whether the controller should keep the backlight on if the notifier window is visible.
        /// </summary>
        protected virtual void SetKeepBacklightOnIfNotifierWindowIsVisible(bool enable)
        {
            this.BacklightController.SetKeepBacklightOnIfNotifierWindowIsVisible(enable);
        }

        /// <summary>
        /// Unlike the other getters, this one is private and non-virtual. Derived classes cannot
        /// override it, and it can only be reached through the interface.
        /// </summary>
        private bool GetKeepBacklightOnIfNotifierWindowIsVisible()
        {
            return BacklightController.GetKeepBacklightOnIfNotifierWindowIsVisible();
        }

        /// <summary>
        /// Gets whether the controller should automatically turn off the backlight, or if the there is an external service, which takes care of it.
        /// </summary>
        protected virtual bool GetAutomaticallyTurnOfBacklight()
        {
            return this.BacklightController.GetAutomaticallyTurnOfBacklight();
        }

        /// <summary>
        /// Sets the current level of brightness.
        /// </summary>
        /// <param name="level">Brightness level.</param>
        protected virtual void SetBacklightBrightLevel(int level)
        {
            BacklightController.SetBacklightBrightLevel(level);
            // Raised only after the controller call returns, so a handler that calls
            // GetBacklightBrightLevel sees the new value. It is raised even if the level did not
            // change, and it is not raised if the controller throws.
            RaiseBrightLevelChangedEvent();
        }

        /// <summary>
        /// Gets the current level of brightness.
        /// </summary>
        /// <returns>Brightness level.</returns>
        protected virtual int GetBacklightBrightLevel()
        {
            return BacklightController.GetBacklightBrightLevel();
        }

        /// <summary>
        /// Occurs whenever the backlight was turned off.
        /// </summary>
        protected virtual event EventHandler BacklightTurnedOff
        {
            // Subscriptions land in the backing fields. The explicit interface events route
            // through these virtual events, so a derived class that overrides them also intercepts
            // interface subscribers.
            add
            {
                this.backlightTurnedOff += value;
            }

            remove
            {
                this.backlightTurnedOff -= value;
            }
        }

        /// <summary>
        /// Occurs whenever the backlight was turned on.
        /// </summary>
        protected virtual event EventHandler BacklightTurnedOn
        {
            add
            {
                this.backlightTurnedOn += value;
            }

            remove
            {
                this.backlightTurnedOn -= value;
            }
        }

        /// <summary>
        /// Occurs whenever the brightness level was changed.
        /// </summary>
        protected virtual event EventHandler BrightLevelChanged
        {
            add
            {
                this.brightLevelChanged += value;
            }

            remove
            {
                this.brightLevelChanged -= value;
            }
        }

        /// <summary>
        /// The null check skips raising when nobody is subscribed. Handlers get a null sender, so
        /// they cannot identify the service from it.
        /// </summary>
        private void RaiseBacklightTurnedOnEvent()
        {
            if (this.backlightTurnedOn != null)
            {
                this.backlightTurnedOn(null, EventArgs.Empty);
            }
        }

        private void RaiseBacklightTurnedOffEvent()
        {
            if (this.backlightTurnedOff != null)
            {
                this.backlightTurnedOff(null, EventArgs.Empty);
            }
        }

        private void RaiseBrightLevelChangedEvent()
        {
            if (this.brightLevelChanged != null)
            {
                this.brightLevelChanged(null, EventArgs.Empty);
            }
        }

        #region IBacklightService Members

        /// <summary>
        /// Each explicit interface member forwards to its protected virtual counterpart, so
        /// overrides in derived classes take effect for interface callers.
        /// </summary>
        void IBacklightService.ShowBacklightSettings()
        {
            this.ShowBacklightSettings();
        }

        void IBacklightService.TurnBacklightOn()
        {
            this.TurnBacklightOn();
        }

        void IBacklightService.SetBacklightTimout(double backlightTimeout)
        {
            this.SetBacklightTimout(backlightTimeout);
        }

        double IBacklightService.GetBacklightTimout()
        {
            return GetBacklightTimout();
        }

        void IBacklightService.SetAutomaticallyTurnOfBacklight(bool enable)
        {
            this.SetAutomaticallyTurnOfBacklight(enable);
        }

        void IBacklightService.SetKeepBacklightOnIfNotifierWindowIsVisible(bool enable)
        {
            this.SetKeepBacklightOnIfNotifierWindowIsVisible(enable);
        }

        bool IBacklightService.GetKeepBacklightOnIfNotifierWindowIsVisible()
        {
            return this.GetKeepBacklightOnIfNotifierWindowIsVisible();
        }

        bool IBacklightService.GetAutomaticallyTurnOfBacklight()
        {
            return this.GetAutomaticallyTurnOfBacklight();
        }

        void IBacklightService.SetBacklightBrightLevel(int level)
        {
            this.SetBacklightBrightLevel(level);
        }

        int IBacklightService.GetBacklightBrightLevel()
        {
            return this.GetBacklightBrightLevel();
        }

        /// <summary>
        /// Returns the cached LED object, which may be the controller itself or a NullPowerLeds.
        /// </summary>
        IPowerLeds IBacklightService.PowerLeds
        {
            get { return PowerLedsController; }
        }

        #endregion

        /// <summary>
        /// Goes through the protected virtual event rather than the field, keeping derived
        /// overrides in the path.
        /// </summary>
        event EventHandler IBacklightService.BacklightTurnedOff
        {
            add
            {
                this.BacklightTurnedOff += value;
            }

            remove
            {
                this.BacklightTurnedOff -= value;
            }
        }

        event EventHandler IBacklightService.BacklightTurnedOn
        {
            add
            {
                this.BacklightTurnedOn += value;
            }

            remove
            {
                this.BacklightTurnedOn -= value;
            }
        }

        /// <summary>
        /// The interface name BacklightBrightLevelChanged maps onto the class's BrightLevelChanged
        /// event.
        /// </summary>
        event EventHandler IBacklightService.BacklightBrightLevelChanged
        {
            add
            {
                this.BrightLevelChanged += value;
            }

            remove
            {
                this.BrightLevelChanged -= value;
            }
        }

        /// <summary>
        /// Relies on the controller being disposable. The controller already exists by this point
        /// because the constructor created it.
        /// </summary>
        protected virtual void Dispose()
        {
            ((IDisposable)BacklightController).Dispose();
        }

        /// <summary>
        /// Forwards to the virtual Dispose, so a derived class's override runs when callers dispose
        /// through IDisposable.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }
    }
}
