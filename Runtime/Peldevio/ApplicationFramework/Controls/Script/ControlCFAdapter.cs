/*
 * Wraps a framework BaseObject so script code can read and set its name, position, size,
 * visibility, enabled state and mouse-input delay, and can subscribe to its mouse events. Every
 * property forwards to the Control accessor, which reads back the object stored by the
 * AdaptedObject setter, so that setter must run before any other member except Name is used. Mouse
 * events are relayed lazily: the adapter hooks the wrapped object's event only while at least one
 * script handler is attached. The base class's Fire methods then turn each plain notification into
 * the call that script handlers receive.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Controls.Script
{
	public class ControlCFAdapter : ControlCFAdapterBase
	{
		/// <summary>
		/// Typed copy of the wrapped object, filled by the AdaptedObject setter.
		/// </summary>
		private BaseObject m_CfObj;

        #region IObjectAdapter

        public override object AdaptedObject
        {
            get { return m_CfObj; }
            set
            {
                // The cast throws for anything that is not a BaseObject, so a wrong object fails
                // here rather than in a later property access; null passes the cast.
                this.m_CfObj = (BaseObject)value;
                // Passed on so the base adapter also receives the same object.
                base.AdaptedObject = value;
            }
        }

        #endregion



        #region Events

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override event MouseEventHandler MouseDown
        {
            add
            {
                // Hook the wrapped object only for the first handler, so one subscription serves
                // any number of script handlers; Control must already be set or this dereference
                // fails.
                if (null == m_MouseDown)
                {
                    Control.MouseDown += new EventHandler(Control_MouseDown);
                }
                this.m_MouseDown = (MouseEventHandler)Delegate.Combine(this.m_MouseDown, value);
            }
            remove
            {
                // Remove first, then test, so the wrapped object is unhooked only once the last
                // script handler is gone; a new EventHandler over the same method compares equal,
                // so the -= below removes the subscription made in add.
                this.m_MouseDown = (MouseEventHandler)Delegate.Remove(this.m_MouseDown, value);
                if (null == m_MouseDown)
                {
                    Control.MouseDown -= new EventHandler(Control_MouseDown);
                }
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override event MouseEventHandler MouseUp
        {
            add
            {
                // Same first-handler hookup and last-handler release as MouseDown, for the release
                // notification.
                if (null == m_MouseUp)
                {
                    Control.MouseUp += new EventHandler(Control_MouseUp);
                }
                this.m_MouseUp = (MouseEventHandler)Delegate.Combine(this.m_MouseUp, value);
            }
            remove
            {
                this.m_MouseUp = (MouseEventHandler)Delegate.Remove(this.m_MouseUp, value);
                if (null == m_MouseUp)
                {
                    Control.MouseUp -= new EventHandler(Control_MouseUp);
                }
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override event EventHandler MouseEnter
        {
            add
            {
                if (null == m_MouseEnter)
                {
                    Control.MouseEnter += new EventHandler(Control_MouseEnter);
                }
                this.m_MouseEnter = (EventHandler)Delegate.Combine(this.m_MouseEnter, value);
            }
            remove
            {
                this.m_MouseEnter = (EventHandler)Delegate.Remove(this.m_MouseEnter, value);
                if (null == m_MouseEnter)
                {
                    Control.MouseEnter -= new EventHandler(Control_MouseEnter);
                }
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override event EventHandler MouseLeave
        {
            add
            {
                if (null == m_MouseLeave)
                {
                    Control.MouseLeave += new EventHandler(Control_MouseLeave);
                }
                this.m_MouseLeave = (EventHandler)Delegate.Combine(this.m_MouseLeave, value);
            }
            remove
            {
                this.m_MouseLeave = (EventHandler)Delegate.Remove(this.m_MouseLeave, value);
                if (null == m_MouseLeave)
                {
                    Control.MouseLeave -= new EventHandler(Control_MouseLeave);
                }
            }
        }

        /// <summary>
        /// The wrapped object raises a plain EventHandler, so its sender and arguments are dropped
        /// and the base class builds the MouseEventArgs that script handlers get.
        /// </summary>
        void Control_MouseDown(object sender, EventArgs e)
        {
            FireMouseDown();
        }

        void Control_MouseUp(object sender, EventArgs e)
        {
            FireMouseUp();
        }

        void Control_MouseEnter(object sender, EventArgs e)
        {
            FireMouseEnter();
        }

        void Control_MouseLeave(object sender, EventArgs e)
        {
            FireMouseLeave();
        }

        #endregion

        /// <summary>
        /// Reads through the virtual AdaptedObject getter, so a subclass override decides what this
        /// returns; here it is m_CfObj, or null until AdaptedObject is set.
        /// </summary>
        protected BaseObject Control { get { return AdaptedObject as BaseObject; } }

        #region IElementAdapter Members

        public override string Name
        {
            // The only member here that tolerates an unset object: it falls back to the base name
            // instead of dereferencing Control.
            get { return ((Control == null) ? base.Name : Control.Name); }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int Left
        {
            get
            {
                // Like the other geometry members, there is no null check, so reading or writing
                // before AdaptedObject is set throws.
                return Control.Left;
            }
            set
            {
                Control.Left = value;
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int Top
        {
            get
            {
                return Control.Top;
            }
            set
            {
                Control.Top = value;
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int Width
        {
            get
            {
                return Control.Width;
            }
            set
            {
                Control.Width = value;
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int Height
        {
            get
            {
                return Control.Height;
            }
            set
            {
                Control.Height = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Visible
        {
            get
            {
                return Control.Visible;
            }
            set
            {
                (Control as IVisibilityBasedDynamicsSupport)?.DisableVisibleDynamics();
                // If the control implements IVisibilityBasedDynamicsSupport, its visibility
                // dynamics are disabled before the script value is written; other controls just
                // get the value.
                Control.Visible = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsEnabled
        {
            get
            {
                return Control.Enabled;
            }
            set
            {
                (Control as IEnabledBasedDynamicsSupport)?.DisableEnabledDynamics();
                // Same order as Visible, using IEnabledBasedDynamicsSupport; the script name
                // IsEnabled maps to the control's Enabled.
                Control.Enabled = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int DelayPeriod
        {
            // The script-facing DelayPeriod maps to the control's DelayMouseInputPeriod.
            get { return Control.DelayMouseInputPeriod; }
            set { Control.DelayMouseInputPeriod = value; }
        }

        #endregion
    }
}
