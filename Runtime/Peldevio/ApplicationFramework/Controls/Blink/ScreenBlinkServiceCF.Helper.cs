/*
 * Tracks which named controls blink at each blink interval and applies one timer tick's visibility
 * to the matching elements. AddTimerInterval and RemoveTimerInterval edit the shared
 * registeredCallbackIntervals dictionary: BlinkCallback is registered with the timer service at
 * half the blink interval when an interval gains its first control, and unregistered when the last
 * one leaves. ChangeVisibilityOfControlsOnScreen receives the half interval from a tick and
 * doubles it to pick out the elements it should toggle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
        private void ChangeVisibilityOfControlsOnScreen(IEnumerable controls, int timerInterval, bool visible)
        {
            foreach (object currentObject in controls)
            {
                IVisibilityBasedDynamicsSupport visibilityObject = currentObject as IVisibilityBasedDynamicsSupport;

                if (visibilityObject == null)
                {
                    continue;
                }

                if (!visibilityObject.IsBlinkEnabled)
                {
                    continue;
                }

                // Timer intervals are half the blink interval, so a tick at 250 only affects
                // elements whose BlinkInterval is 500; other elements wait for their own timer.
                if (visibilityObject.BlinkInterval != timerInterval * 2)
                {
                    continue;
                }

                SetVisibility(visibilityObject, visible);
            }
        }

        private void RemoveTimerInterval(string controlName, int oldBlinkInterval)
        {
            List<string> controlsByBlinkInterval;
            if (!registeredCallbackIntervals.TryGetValue(oldBlinkInterval, out controlsByBlinkInterval))
            {
                return;
            }

            if (!controlsByBlinkInterval.Contains(controlName))
            {
                return;
            }

            controlsByBlinkInterval.Remove(controlName);

            // Several controls share one timer registration per interval, so it is dropped only
            // when no control uses that interval any more.
            if (controlsByBlinkInterval.Count == 0)
            {
                this.TimerService.Unregister(oldBlinkInterval / 2, this.BlinkCallback);
                registeredCallbackIntervals.Remove(oldBlinkInterval);
            }
        }

        private void AddTimerInterval(string controlName, int newBlinkInterval)
        {
            List<string> controlsByBlinkInterval;
            if (!registeredCallbackIntervals.TryGetValue(newBlinkInterval, out controlsByBlinkInterval))
            {
                controlsByBlinkInterval = new List<string> { controlName };
                registeredCallbackIntervals.Add(newBlinkInterval, controlsByBlinkInterval);
                // Half the interval makes one full on-off cycle last the blink interval, e.g. a
                // blink interval of 1000 gives a 500 timer.
                this.TimerService.Register(newBlinkInterval / 2, this.BlinkCallback);
                return;
            }

            // A name already in the list is ignored, so each control counts once per interval.
            if (controlsByBlinkInterval.Contains(controlName))
            {
                return;
            }

            controlsByBlinkInterval.Add(controlName);
            registeredCallbackIntervals[newBlinkInterval] = controlsByBlinkInterval;
        }
    }
}
