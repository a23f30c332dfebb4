/*
 * Base adapter that binds a WPF FrameworkElement and exposes its layout, visibility, enablement
 * and input delay to scripts as integer and bool properties. Binding subscribes four mouse events
 * that call the virtual On* handlers. Those handlers turn the events into the Fire* calls of the
 * base adapter class. Derived adapters call ThrowIfAdaptedObjectInitialized to make binding
 * one-time.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Logic;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ElementAdapter : ControlCFAdapterBase
    {
        protected FrameworkElement m_FrameworkElement;

        public override object AdaptedObject
        {
            get
            {
                return m_FrameworkElement;
            }

            // The cast throws InvalidCastException for a non-FrameworkElement, and a null value
            // reaches the event hookups as null. The mouse events stay subscribed for the
            // element's lifetime.
            set
            {
                m_FrameworkElement = (FrameworkElement)value;
                base.AdaptedObject = value;
                m_FrameworkElement.MouseEnter += new System.Windows.Input.MouseEventHandler(OnMouseEnter);
                m_FrameworkElement.MouseLeave += new System.Windows.Input.MouseEventHandler(OnMouseLeave);
                m_FrameworkElement.MouseUp += new System.Windows.Input.MouseButtonEventHandler(OnMouseUp);
                m_FrameworkElement.MouseDown += new System.Windows.Input.MouseButtonEventHandler(OnMouseDown);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change or block the mapping. Derived adapters also route
        /// preview events here through OnMouseDown and OnMouseUp.
        /// </summary>
        protected virtual void OnMouseEnter(object sender, EventArgs e)
        {
            FireMouseEnter();
        }

        protected virtual void OnMouseLeave(object sender, EventArgs e)
        {
            FireMouseLeave();
        }

        protected virtual void OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FireMouseUp();
        }

        protected virtual void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FireMouseDown();
        }

        public override string Name
        {
            get
            {
                return ((FrameworkElement)AdaptedObject).Name;
            }
        }

        protected System.Windows.FrameworkElement FrameworkElement
        {
            get { return AdaptedObject as System.Windows.FrameworkElement; }
        }

        /// <summary>
        /// Reads the Canvas.Left attached property, which only positions the element when its
        /// parent is a Canvas.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Left
        {
            get
            {
                // Convert.ToInt32 rounds half to even, so 10.5 reads as 10 and 11.5 as 12. An
                // unset Canvas.Left gives NaN, which Convert.ToInt32 rejects with
                // OverflowException.
                return Convert.ToInt32(Canvas.GetLeft(this.FrameworkElement));
            }

            set
            {
                Canvas.SetLeft(FrameworkElement, value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Top
        {
            get
            {
                return Convert.ToInt32(Canvas.GetTop(this.FrameworkElement));
            }

            set
            {
                Canvas.SetTop(FrameworkElement, value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Width
        {
            get
            {
                // Same conversion as Left. An auto-sized element has Width NaN, so reading it
                // throws rather than returning the rendered size.
                return Convert.ToInt32(this.FrameworkElement.Width);
            }

            set
            {
                FrameworkElement.Width = Convert.ToInt32(value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Height
        {
            get
            {
                return Convert.ToInt32(this.FrameworkElement.Height);
            }

            set
            {
                FrameworkElement.Height = Convert.ToInt32(value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override bool Visible
        {
            get
            {
                return FrameworkElement.Visibility == Visibility.Visible;
            }

            set
            {
                // False maps to Collapsed, which also frees layout space. The getter is true only
                // for Visible, so an element set to Hidden elsewhere also reads as false.
                if (value)
                {
                    this.FrameworkElement.Visibility = Visibility.Visible;
                }
                else
                {
                    this.FrameworkElement.Visibility = Visibility.Collapsed;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override bool IsEnabled
        {
            get
            {
                return FrameworkElement.IsEnabled;
            }

            set
            {
                FrameworkElement.IsEnabled = value;
            }
        }

        /// <summary>
        /// Stored as the DelayInputEvents attached property on the element itself, so the value
        /// stays with the element.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int DelayPeriod
        {
            get
            {
                return DelayInputEvents.GetDelayMouseInputPeriod(m_FrameworkElement);
            }

            set
            {
                DelayInputEvents.SetDelayMouseInputPeriod(m_FrameworkElement, value);
            }
        }

        /// <summary>
        /// Reads AdaptedObject through the virtual getter, so each subclass's own field decides
        /// whether the adapter counts as bound. The exception message includes the object already
        /// bound.
        /// </summary>
        protected void ThrowIfAdaptedObjectInitialized()
        {
            if (AdaptedObject != null)
            {
                throw new InvalidOperationException(string.Format(global::adf.bry(38673), AdaptedObject));
            }
        }
    }
}
