/*
 * Defines the script-facing contract for control adapters: abstract geometry, visibility, enabled
 * and delay properties, plus the four mouse events. Handlers live in protected delegate fields
 * that derived adapters may also write to from their own event overrides, and the protected Fire
 * methods invoke whatever those fields hold. IEventAdapter subscriptions are routed through the
 * virtual events. A derived override, such as one that hooks the wrapped control on demand,
 * therefore applies to interface subscribers too.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public abstract class ControlCFAdapterBase : ComponentCFAdapter, IEventAdapter
    {
        public abstract int Left { get; set; }
        public abstract int Top { get; set; }
        public abstract int Width { get; set; }
        public abstract int Height { get; set; }
        public abstract bool Visible { get; set; }
        public abstract bool IsEnabled { get; set; }
        public abstract int DelayPeriod { get; set; }
        /// <summary>
        /// Constant equal to the name of the Visible member.
        /// </summary>
        public const string VisiblePropertyName = "Visible";

        #region Mouse Events
        /// <summary>
        /// Shared storage: the virtual events here and any overrides combine into these same
        /// fields, so the Fire methods see handlers added either way.
        /// </summary>
        protected MouseEventHandler m_MouseDown;
        protected MouseEventHandler m_MouseUp;
        protected EventHandler m_MouseEnter;
        protected EventHandler m_MouseLeave;

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual event MouseEventHandler MouseDown
        {
            add
            {
                // Delegate.Combine with a null field returns value itself, so the first handler
                // needs no special case.
                this.m_MouseDown = (MouseEventHandler)Delegate.Combine(this.m_MouseDown, value);
            }
            remove
            {
                this.m_MouseDown = (MouseEventHandler)Delegate.Remove(this.m_MouseDown, value);
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual event MouseEventHandler MouseUp
        {
            add
            {
                this.m_MouseUp = (MouseEventHandler)Delegate.Combine(m_MouseUp, value);
            }
            remove
            {
                this.m_MouseUp = (MouseEventHandler)Delegate.Remove(this.m_MouseUp, value);
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual event EventHandler MouseEnter
        {
            add
            {
                this.m_MouseEnter = (EventHandler)Delegate.Combine(this.m_MouseEnter, value);
            }
            remove
            {
                this.m_MouseEnter = (EventHandler)Delegate.Remove(this.m_MouseEnter, value);
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual event EventHandler MouseLeave
        {
            add
            {
                this.m_MouseLeave = (EventHandler)Delegate.Combine(m_MouseLeave, value);
            }
            remove
            {
                this.m_MouseLeave = (EventHandler)Delegate.Remove(m_MouseLeave, value);
            }
        }

        #endregion

        #region fire event
        /// <summary>
        /// The arguments are synthetic, since no real mouse data is passed in: left button, 0
        /// clicks, position 0,0 and wheel delta 0.
        /// </summary>
        protected virtual void FireMouseDown()
        {
            if (null != this.m_MouseDown)
                this.m_MouseDown(this, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
        }

        protected virtual void FireMouseUp()
        {
            if (null != this.m_MouseUp)
                this.m_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
        }

        /// <summary>
        /// Enter and leave carry no mouse data, so a fresh empty EventArgs is passed.
        /// </summary>
        protected virtual void FireMouseEnter()
        {
            if (null != this.m_MouseEnter)
                this.m_MouseEnter(this, new EventArgs());
        }

        protected virtual void FireMouseLeave()
        {
            if (null != this.m_MouseLeave)
                this.m_MouseLeave(this, new EventArgs());
        }
        #endregion

        #region interface methods
        event MouseEventHandler IEventAdapter.MouseDown
        {
            add
            {
                // Goes through the virtual event, so an override in a derived adapter also handles
                // interface subscriptions.
                MouseDown += value;
            }
            remove
            {
                MouseDown -= value;
            }
        }
        event MouseEventHandler IEventAdapter.MouseUp
        {
            add
            {
                MouseUp += value;
            }
            remove
            {
                MouseUp -= value;
            }
        }
        event EventHandler IEventAdapter.MouseEnter
        {
            add
            {
                MouseEnter += value;
            }
            remove
            {
                MouseEnter -= value;
            }
        }
        event EventHandler IEventAdapter.MouseLeave
        {
            add
            {
                MouseLeave += value;
            }
            remove
            {
                MouseLeave -= value;
            }
        }

        #endregion
    }
}
