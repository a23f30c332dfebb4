/*
 * Supplies the WPF side of screen blinking for the elements on one ElementCanvas, hiding and
 * showing them by setting opacity rather than the Visibility property. When blinking is enabled
 * for an element, its Opacity binding or non-default opacity value is stored under the element's
 * name. When blinking is disabled, the binding is reattached or the stored value written back, and
 * the entry is removed. The base class drives the timer and calls BlinkCallback, which walks the
 * canvas and any nested groups to toggle each element whose interval fits the tick.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Blink
{
	/// <summary>
	/// Class contains methods that are called from base service
	/// </summary>
	public class ScreenBlinkService : ScreenBlinkServiceCF
	{
		/// <summary>
		/// Root whose children are searched on every blink tick.
		/// </summary>
		private readonly ElementCanvas elementCanvas;

		/// <summary>
		/// Saved opacity per element name; elements that share a name share one entry.
		/// </summary>
		private readonly Dictionary<string, OpacitySettings> opacitiesDictionary;

        private class OpacitySettings
        {
            private BindingBase opacityBinding;
            private double opacity;

            public BindingBase OpacityBinding
            {
                get { return opacityBinding; }
                set { opacityBinding = value; }
            }

            public double Opacity
            {
                get { return opacity; }
                set { opacity = value; }
            }
        }

		public ScreenBlinkService(ElementCanvas elementCanvas)
		{
			this.elementCanvas = elementCanvas;
            this.opacitiesDictionary = new Dictionary<string, OpacitySettings>();
		}

		/// <summary>
		/// Visualisation of blinking
		/// </summary>
		/// <param name="timerInterval"></param>
		/// <param name="visible"></param>
		protected override void BlinkCallback(int timerInterval, bool visible)
		{
			// Ticks that arrive after disposal are ignored.
			if (m_IsDisposed) return;

			foreach (DependencyObject currentObject in elementCanvas.Children)
			{
				SetControlVisibilityOrBlinkInterval(currentObject, visible, timerInterval);
			}
		}

		protected override void IsBlinkEnabledChanged(object control, bool isBlinkEnabled, int blinkInterval)
		{
			HandleBlinkInterval(control, isBlinkEnabled, blinkInterval);

			if (isBlinkEnabled)
			{
				StoreOpacity(control);
			}
			else
			{
                // The binding is reattached only if one was saved; otherwise the element is made
                // visible, which writes the stored opacity value or 1. This must happen before the
                // entry is removed, or the stored value would be lost.
                if (ApplyOpacityIfStored(control) == false)
                {
				    SetVisibility(control, true);    // also set visibility when no opacity binding could be applied
                }
				HandleOpacityRemoval(control);
			}
		}

        /// <summary>
        /// Store the Binding of the Opacity Property otherwise the current opacity value 
        /// to be potentially restored afterwards.
        /// </summary>
        /// <param name="control"></param>
        private void StoreOpacity(object control)
        {
            var element = control as FrameworkElement;
            // An existing entry is kept, so the first stored opacity wins if blinking is enabled
            // again before it is disabled.
            if (opacitiesDictionary.ContainsKey(element.Name))
                return;

            BindingBase binding = GetBinding(element);
            // Nothing is stored for an unbound, fully opaque element, because restoring falls back
            // to opacity 1 anyway.
            if (binding == null && element.Opacity == 1.0d)
                return;

            OpacitySettings currentData = new OpacitySettings();
            currentData.OpacityBinding = binding;
            currentData.Opacity = element.Opacity;

            opacitiesDictionary.Add(element.Name, currentData);
        }

        /// <summary>
        /// Resets the opacity back to the stored one. 
        /// </summary>
        /// <param name="control"></param>
        /// <returns>
        /// Returns true if the opacity binding was restored
        /// Returns false if no binding has been saved
        /// </returns>
        private bool ApplyOpacityIfStored(object control)
        {
            var element = control as FrameworkElement;
            OpacitySettings settings;

            if (opacitiesDictionary.TryGetValue(element.Name, out settings))
            {
                // A stored plain value on its own yields false, leaving the caller to write that
                // value back.
                if (settings.OpacityBinding != null)
                {
                    SetBinding(element, settings.OpacityBinding);
                    return true;
                }
            }
            return false;
        }

		private void HandleOpacityRemoval(object control)
		{
			var element = control as FrameworkElement;
			opacitiesDictionary.Remove(element.Name);
		}

		/// <summary>
		/// Updates all grouped elements and sets the visibility of a blinking element whose interval matches the timer.
		/// </summary>
		/// <param name="currentObject"></param>
		/// <param name="visible"></param>
		/// <param name="timerInterval"></param>
		private void SetControlVisibilityOrBlinkInterval(DependencyObject currentObject, bool visible, int timerInterval)
		{
			Group group = currentObject as Group;
			if (group != null)
			{
				// Children of a group are handled first; the group itself then still goes through
				// the blink check below like any other element.
				foreach (DependencyObject item in group.Items)
				{
                    SetControlVisibilityOrBlinkInterval(item, visible, timerInterval);
				}
			}

			if (!(bool)currentObject.GetValue(BlinkProperties.IsBlinkEnabledProperty))
			{
				return;
			}

			// An element blinks on the tick whose timer interval is half its BlinkInterval. For
			// example, BlinkInterval 1000 matches timerInterval 500, so one full off-and-on cycle
			// spans the element's interval.
			if ((int)currentObject.GetValue(BlinkProperties.BlinkIntervalProperty) == timerInterval * 2)
			{
				// Elements whose visibility depends on user access are made transparent on every
				// matching tick instead of toggling.
				if (this.SecurityServiceCF.GetVisibilityMode(currentObject) == VisibilityModes.IfUserHasAccess)
				    SetVisibility(currentObject, false);
                else
			        SetVisibility(currentObject, visible);
			}
		}

        private void SetOpacity(IOpacityAdapter opacityAdapter, bool visible)
        {
            // Hiding always writes opacity 0; showing writes the opacity saved when blinking was
            // enabled, or 1 if none was saved.
            if (visible == false)
            {
                opacityAdapter.Opacity = 0;
                return;
            }

            OpacitySettings opacity;

            if (opacitiesDictionary.TryGetValue(opacityAdapter.Name, out opacity))
            {
                opacityAdapter.Opacity = opacity.Opacity;
            }
            else
            {
                opacityAdapter.Opacity = 1;
            }
        }

        private IOpacityAdapter GetOpacityAdapter(object control)
        {
            // A control that provides its own opacity adapter is used as is, and other
            // FrameworkElements get a wrapper. Anything else yields null, so SetVisibility does
            // nothing.
            var adapter = control as IOpacityAdapter;
            if (adapter != null)
            {
                return adapter;
            }
            
            var element = control as FrameworkElement;
            if (element != null)
            {
                return new FrameworkElementOpacityAdapter(element);
            }

            return null;
        }

		protected override void SetVisibility(object currentObject, bool visible)
		{
			var opacityAdapter = GetOpacityAdapter(currentObject);
            if (opacityAdapter != null)
            {
                SetOpacity(opacityAdapter, visible);
            }  
		}

		protected override string GetNameFromControl(object control)
		{
			return ((FrameworkElement)control).Name;
		}

        private void SetBinding(DependencyObject currentObject, BindingBase binding)
        {
            // Reattaches the saved binding to Opacity so that it drives the value again after
            // blinking has written opacity directly.
            BindingOperations.SetBinding(currentObject, UIElement.OpacityProperty, binding);
        }

        private BindingBase GetBinding(DependencyObject currentObject)
        {
            return BindingOperations.GetBindingBase(currentObject, UIElement.OpacityProperty);
        }
    }
}
