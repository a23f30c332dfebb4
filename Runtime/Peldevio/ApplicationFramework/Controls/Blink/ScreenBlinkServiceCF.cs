using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Blink
{
    /// <summary>
    /// This class is responsible for handling the blinking of elements. 
    /// If a user has provided a runtime-valid blink interval, all elements on screen will be checked if they are enabled for blinking,
    /// and set to be invisible/visible depending on the last timer's TriggerTime bool.
    /// </summary>
    public partial class ScreenBlinkServiceCF : IScreenBlinkService
    {
        private ITimerService timerService;

        private readonly IForm parentForm;

        private readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> registeredCallbackIntervals;

        private ISecurityServiceCF securityServiceCF;

        #region IDisposable Members

        /// <summary>
        /// Has the object been disposed yet?
        /// </summary>
        protected bool m_IsDisposed = false;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenBlinkServiceCF"/> class.
        /// </summary>
        public ScreenBlinkServiceCF() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenBlinkServiceCF" /> class.
        /// </summary>
        /// <param name="form">The form.</param>
        public ScreenBlinkServiceCF(IForm form)
        {
            parentForm                = form;
            registeredCallbackIntervals = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();
        }
        
        private ITimerService TimerService
        {
            get
            {
                if (this.timerService == null)
                {
                    this.timerService = ServiceContainerCF.GetServiceSafe<ITimerService>();
                }

                return this.timerService;
            }
        }

        /// <summary>
        /// Provides access to the service that should log security events.
        /// </summary>
        protected ISecurityServiceCF SecurityServiceCF
        {
            get
            {
                if (this.securityServiceCF == null)
                {
                    this.securityServiceCF = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
                }

                return this.securityServiceCF;
            }
        }

        /// <summary>
        /// Manages blink services depending on changes in blink interval.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="isBlinkEnabled">The control's blink status.</param>
        /// <param name="oldBlinkInterval">The old blink interval.</param>
        /// <param name="newBlinkInterval">The new blink interval.</param>
        protected virtual void BlinkIntervalChanged(object control, bool isBlinkEnabled, int oldBlinkInterval, int newBlinkInterval)
        {
            if (this.m_IsDisposed)
            {
                return;
            }

            IScreen currentScreen = control as IScreen;

            if (currentScreen != null)
            {
                return;
            }

            string controlName = GetNameFromControl(control);
            RemoveTimerInterval(controlName, oldBlinkInterval);

            if (isBlinkEnabled)
            {
                AddTimerInterval(controlName, newBlinkInterval);
            }
        }

        /// <summary>
        /// Performs actions depending on the control's blinking status.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="isBlinkEnabled">The control's blink status.</param>
        /// <param name="blinkInterval"></param>
        protected virtual void IsBlinkEnabledChanged(object control, bool isBlinkEnabled, int blinkInterval)
        {
            HandleBlinkInterval(control, isBlinkEnabled, blinkInterval);

            if (!isBlinkEnabled)
            {
                SetVisibility(control, true);
            }
        }

        /// <summary>
        /// Handles the blink interval change.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="isBlinkEnabled">The control's blink status.</param>
        /// <param name="blinkInterval"></param>
        protected void HandleBlinkInterval(object control, bool isBlinkEnabled, int blinkInterval)
        {
            if (this.m_IsDisposed)
            {
                return;
            }

            IScreen currentScreen = control as IScreen;

            if (currentScreen != null)
            {
                return;
            }

            string controlName = GetNameFromControl(control);

            if (!isBlinkEnabled)
            {
                RemoveTimerInterval(controlName, blinkInterval);
            }
            else
            {
                AddTimerInterval(controlName, blinkInterval);
            }
        }

        /// <summary>
        /// Retrieve the name of the control.
        /// </summary>
        /// <param name="currentObject">The control.</param>
        /// <returns></returns>
        protected virtual string GetNameFromControl(object currentObject)
        {
            BaseObject currentBaseObject = currentObject as BaseObject;
            if (currentBaseObject != null)
            {
                return currentBaseObject.Name;
            }

            Control currentControl = currentObject as Control;
            if (currentControl != null)
            {
                return currentControl.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Callback function called by the timer, that changed visiblity whenever a control is available.
        /// </summary>
        protected virtual void BlinkCallback(int timerInterval, bool visible)
        {
            if (this.m_IsDisposed)
            {
                return;
            }

            ChangeVisibilityOfControlsOnScreen(this.parentForm.DrawingPrimitives, timerInterval, visible);
            ChangeVisibilityOfControlsOnScreen(this.parentForm.Controls, timerInterval, visible);
        }

        /// <summary>
        /// Changed the visibility of a given control.
        /// </summary>
        /// <param name="currentObject"></param>
        /// <param name="visible"></param>
        protected virtual void SetVisibility(object currentObject, bool visible)
        {
            var visibilityObject = currentObject as IVisibilityBasedDynamicsSupport;

            if (visibilityObject != null)
            {
                visibilityObject.BlinkDynamicsValue = visible;
                return;
            }

            SetControlVisibilityWithLogin(currentObject, visible);
        }

        /// <summary>
        /// Sets the visibility of the control, but keeps it hidden if the current user has no access to it.
        /// </summary>
        /// <param name="o">The object to set the visibility to.</param>
        /// <param name="visible">Visbility yes/no?</param>
        private void SetControlVisibilityWithLogin(object o, bool visible)
        {
            var securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();

            if (visible && securityService != null && (securityService.GetVisibilityMode(o) == VisibilityModes.IfUserHasAccess) && !securityService.IsAccessGranted(o, this.parentForm, false))
            {
                return;
            }

            Control control = o as Control;
            if (control != null)
            {
                control.Visible = visible;
            }
        }

        void IScreenBlinkService.BlinkIntervalChanged(object control, bool isBlinkEnabled, int oldBlinkInterval, int newBlinkInterval)
        {
            BlinkIntervalChanged(control, isBlinkEnabled, oldBlinkInterval, newBlinkInterval);
        }

        void IScreenBlinkService.IsBlinkEnabledChanged(object control, bool isBlinkEnabled, int blinkInterval)
        {
            IsBlinkEnabledChanged(control, isBlinkEnabled, blinkInterval);
        }
    }
}
