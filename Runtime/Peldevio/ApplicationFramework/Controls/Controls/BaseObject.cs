using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.DelayInput;
using Peldevio.ApplicationFramework.Common.MouseEvents;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// BaseObject
    /// </summary>
    [ScriptAdapter(typeof(ControlCFAdapter))]
    public class BaseObject : BindableObject, IDrawingPrimitive, IScreenOwner, IValue, IKeyPanelEditControl, IOwnedControl, IVisibilityBasedDynamicsSupport, IEnabledBasedDynamicsSupport, IHibernation, IBeepable
    {
        /// <summary>
        /// The log.
        /// </summary>
        public static readonly ILog Log = LogManager.GetLogger(typeof(BaseObject));

        /// <summary>
        /// The invalidate rect delegate.
        /// </summary>
        /// <param name="rectangle">
        /// The invalidated rect.
        /// </param>
        protected delegate void InvalidateRectDelegate(Rectangle rectangle);

        #region field
        private string screenOwnerName;

        /// <summary>
        /// Represents the rectangle.
        /// </summary>
        protected Rectangle m_Rectangle;
        #endregion

        #region Events

        private bool m_Visible = true;
        private bool m_Enabled = true;
        private EventHandler clickHandler;
        private EventHandler mouseEnterHandler;
        private EventHandler mouseLeaveHandler;
        private EventHandler mouseDownHandler;
        private EventHandler mouseUpHandler;
        /// <summary>
        /// Flag which indicates whether IsBlinkEnabled is changed.
        /// </summary>
        private bool m_isBlinkEnabled = false;

        /// <summary>
        /// Blink interval in ms.
        /// </summary>
        private int m_blinkInterval = 1200;

        /// <summary>
        /// Represents the blink dynamics state.
        /// </summary>
        protected bool m_blinkDynamicsValue = false;

        /// <summary>
        /// Represents the visible dynamics state.
        /// </summary>
        protected bool m_visibleDynamicsValue = true;

        /// <summary>
        /// Indicates whether visible dynamics are enabled.
        /// </summary>
        private bool m_visibleDynamicsEnabled = true;

        /// <summary>
        /// Indicates whether enabled dynamics are enabled.
        /// </summary>
        private bool m_enabledDynamicsEnabled = true;

        /// <summary>
        /// Indicates the enabled dynamics state.
        /// </summary>
        private bool m_enabledDynamicsValue = true;

        /// <summary>
        /// The owner form.
        /// </summary>
        private Form m_ownerForm;

        /// <summary>
        /// Indicates whether the control is in key panel edit mode.
        /// </summary>
        private bool m_keyPanelInEditMode;

        /// <summary>
        /// The parent.
        /// </summary>
        private IComponent m_parent;
        #endregion

        #region IDrawingPrimitive

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseObject"/> class.
        /// </summary>
        public BaseObject()
        {
            // Name starts empty rather than null, so FullName can call StartsWith before a name is
            // assigned.
            Name = String.Empty;
            // The largest tab index puts new objects after all the others in tab order until an
            // index is set.
            TabIndex = Int32.MaxValue;
        }

        /// <summary>
        /// Gets or sets the <see cref="Form"/> which owns the control.
        /// </summary>
        /// <value>The form.</value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public Form OwnerForm
        {
            get
            {
                return m_ownerForm;
            }

            set
            {
                m_ownerForm = value;

                if (m_ownerForm != null)
                {
                    // Blink registration is done here as well as in the blink setters, because
                    // IsBlinkEnabled and BlinkInterval may be set before the control has a form,
                    // when the setters cannot reach the screen blink service. In design mode
                    // nothing is registered.
                    if (IsBlinkEnabled && !PeldevioDesignerProperties.IsInDesignMode)
                    {
                        ((IForm)m_ownerForm).ScreenBlinkService.IsBlinkEnabledChanged(this, IsBlinkEnabled, BlinkInterval);
                        ((IForm)m_ownerForm).ScreenBlinkService.BlinkIntervalChanged(this, IsBlinkEnabled, BlinkHelper.AdjustBlinkInterval(0, true), BlinkInterval);
                    }
                }

                // This runs on every assignment, including null and the same form again, so
                // overrides must allow repeated calls.
                OnOwnerFormChanged();
            }
        }

        /// <summary>
        /// The parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IComponent Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets a unique name.
        /// </summary>
        /// <value>The full name.</value>
        protected string FullName
        {
            get
            {
                // A leading "m_" is removed from both parts, so a Name of "m_Button1" on a screen
                // named "m_Screen1" gives "Screen1.Button1". ScreenOwnerName must not be null
                // here, or StartsWith throws.
                string name = Name.StartsWith("m_") ? Name.Substring(2) : Name;
                string owner = ScreenOwnerName.StartsWith("m_") ? ScreenOwnerName.Substring(2) : ScreenOwnerName;
                return string.Format("{0}.{1}", owner, name);
            }
        }

        /// <summary>
        /// Gets or sets the rectangle that this object resides in.
        /// </summary>
        /// <value>
        /// The rectangle.
        /// </value>
        public Rectangle Rectangle
        {
            get
            {
                return m_Rectangle;
            }

            set
            {
                // The old area is invalidated before the move and the new area after it, so that
                // nothing is left painted where the object used to be. Left, Top, Width, Height
                // and Scale keep the same order.
                Invalidate();
                m_Rectangle = value;
                OnAffectsBackgroundRendering();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the left position of this object
        /// </summary>
        public virtual int Left
        {
            get { return m_Rectangle.X; }
            set
            {
                Invalidate();
                m_Rectangle.X = value;
                // This is called between the two invalidations, so a subclass can refresh
                // background state before the new area is repainted.
                OnAffectsBackgroundRendering();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the top position of this object
        /// </summary>
        public virtual int Top
        {
            get { return m_Rectangle.Y; }
            set
            {
                Invalidate();
                m_Rectangle.Y = value;
                OnAffectsBackgroundRendering();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the right position of this object
        /// </summary>
        public virtual int Right
        {
            get { return m_Rectangle.Right; }
        }

        /// <summary>
        /// Gets the bottom position of this object
        /// </summary>
        public virtual int Bottom
        {
            get { return m_Rectangle.Bottom; }
        }

        /// <summary>
        /// Gets or sets the width of this object
        /// </summary>
        public virtual int Width
        {
            get { return m_Rectangle.Width; }
            set
            {
                Invalidate();
                m_Rectangle.Width = value;
                OnAffectsBackgroundRendering();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the height of this object
        /// </summary>
        public virtual int Height
        {
            get { return m_Rectangle.Height; }
            set
            {
                Invalidate();
                m_Rectangle.Height = value;
                OnAffectsBackgroundRendering();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the tab index.
        /// </summary>
        /// <value>The tab index.</value>
        [PeldevioDefaultValue(Int32.MaxValue)]
        public int TabIndex { get; set; }

        /// <summary>
        /// Gets or sets the duration a sensed mouse / touch down event is ignored after the first sense.
        /// </summary>
        /// <remarks>The value is milliseconds, set to 0 to disable.</remarks>
        public virtual int DelayMouseInputPeriod
        {
            get
            {
                // With no owner form or no DelayInputExtender, reads return 0, which means no
                // delay, and writes are dropped. A value set before the form is assigned is
                // therefore lost.
                if (OwnerForm == null)
                {
                    return 0;
                }

                // The period is kept in the form's extender per control, not in this object.
                var storage = ((IForm)OwnerForm).Extenders.OfType<DelayInputExtender>().FirstOrDefault();
                if (storage == null)
                {
                    return 0;
                }

                return storage.GetDelayMouseInputPeriod(this);
            }

            set
            {
                if (OwnerForm == null)
                {
                    return;
                }

                var storage = ((IForm)OwnerForm).Extenders.OfType<DelayInputExtender>().FirstOrDefault();
                if (storage == null)
                {
                    return;
                }

                storage.SetDelayMouseInputPeriod(this, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether to generate a member for this control.
        /// </summary>
        public override bool GenerateMember
        {
            get { return true; }
        }

        /// <summary>
        /// Handles the invalidation state of the control.
        /// </summary>
        protected internal virtual void QueryInvalidation()
        {
        }

        /// <summary>
        /// Draws the background of the primitive to the rendering context.
        /// </summary>
        /// <param name="g">
        /// The graphics to draw to.
        /// </param>
        public virtual void DrawBackground(OffscreenGraphics g)
        {
            OnPaint(g);
        }

        /// <summary>
        /// Called when primitives can actually paint themselves onto the device context.
        /// </summary>
        /// <param name="g">
        /// The graphics object that is associated with the window handle. 
        /// This gives us a device context that can just be drawn right on the window.
        /// </param>
        public virtual void OnPaint(OffscreenGraphics g)
        {
        }

        /// <summary>
        /// Draws the given specific rectangle area of the primitive to the rendering context.
        /// </summary>
        /// <param name="g">
        /// The graphics to draw to.
        /// </param>
        /// <param name="rectangle">
        /// The rectangle of the primitive to draw
        /// </param>
        public virtual void OnPaint(OffscreenGraphics g, Rectangle rectangle)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Method called when the primitive is asked to paint its background.
        /// </summary>
        /// <param name="graphics">
        /// Device context to paint onto.
        /// </param>
        public virtual void OnPaintBackground(OffscreenGraphics graphics)
        {
            // Virtual method provided for implementors.
        }

        /// <summary>
        /// Gets whether our object isn't disposed and has an owner form.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is parent valid; otherwise, <c>false</c>.
        /// </value>
        protected bool IsParentValid
        {
            get
            {
                if (this.IsDisposed)
                {
                    return false;
                }

                if (this.OwnerForm == null)
                {
                    return false;
                }

                return true;
            }

        }

        /// <summary>
        /// Used to specify that the object has been deactivated.  This will
        /// be called by the containing form when it is deactivated.
        /// </summary>
        public virtual void OnDeactivated()
        {
        }

        /// <summary>
        /// Used to specify that the object has been activated.  This will be
        /// called by the contaning form when it is activated.
        /// </summary>
        public virtual void OnActivated()
        {
        }

        /// <summary>
        /// Method that calls the parent forms invalidaterect method.
        /// </summary>
        protected virtual void Invalidate()
        {
            InvalidateRect(m_Rectangle);
        }

        /// <summary>
        /// The invalidate rect form.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        private void InvalidateRectForm(Rectangle obj)
        {
            try
            {
                // This runs on a thread other than the form's. The form may have been disposed
                // since IsParentValid was checked.
                if (OwnerForm.IsDisposed)
                {
                    return;
                }

                var invalidRect = new InvalidateRectDelegate(OwnerForm.InvalidateRect);
                // Invoke blocks until the UI thread has invalidated the rectangle. An
                // InvalidOperationException, such as when the handle is gone, is only logged.
                OwnerForm.Invoke(invalidRect, new object[] { obj });
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Log.Warn("Invalid operation on Parent.", invalidOperationException);
            }
        }

        /// <summary>
        /// Method that calls the parent forms refresh method.
        /// </summary>
        protected void InvalidateForm()
        {
        }

        /// <summary>
        /// Method that calls the parent forms invalidaterect method.
        /// </summary>
        /// <param name="rectangle">
        /// The rectangle to invalidate.
        /// </param>
        protected void InvalidateRect(Rectangle rectangle)
        {
            // Without an owner form, or once disposed, the call does nothing, so geometry and
            // state can be changed before the object is placed on a screen.
            if (!IsParentValid)
            {
                return;
            }

            // InvalidateRect is a form call, so it must run on the UI thread. A call from another
            // thread is marshalled through InvalidateRectForm.
            if (OwnerForm.InvokeRequired)
            {
                this.InvalidateRectForm(rectangle);
            }
            else
            {
                OwnerForm.InvalidateRect(rectangle);
            }
        }

        /// <summary>
        /// Scales this instance.
        /// </summary>
        /// <param name="scaleFactor">
        /// The scale factor.
        /// </param>
        public virtual void Scale(SizeF scaleFactor)
        {
            Invalidate();
            // Each value is multiplied in float and truncated toward zero. For example, X = 15 at
            // a factor of 1.5 gives 22, and a Width of 3 at 0.3 gives 0. Repeated scaling can
            // therefore drift.
            m_Rectangle.X = (int)((float)m_Rectangle.X * scaleFactor.Width);
            m_Rectangle.Y = (int)((float)m_Rectangle.Y * scaleFactor.Height);
            m_Rectangle.Width = (int)((float)m_Rectangle.Width * scaleFactor.Width);
            m_Rectangle.Height = (int)((float)m_Rectangle.Height * scaleFactor.Height);
            OnAffectsBackgroundRendering();
            Invalidate();
        }

        #endregion

        #region hit testing

        /// <summary>
        /// The on mouse down.
        /// </summary>
        /// <param name="e">
        /// The MouseEventArgs.
        /// </param>
        public virtual void OnMouseDown(MouseEventArgs e)
        {
            FireMouseDown();
        }

        /// <summary>
        /// The on mouse up.
        /// </summary>
        /// <param name="e">
        /// The MouseEventArgs.
        /// </param>
        public virtual void OnMouseUp(MouseEventArgs e)
        {
            FireMouseUp();
        }

        /// <summary>
        /// The on click.
        /// </summary>
        /// <param name="e">
        /// The MouseEventArgs.
        /// </param>
        public virtual void OnClick(MouseEventArgs e)
        {
            FireClick();
        }

        /// <summary>
        /// The on mouse move.
        /// </summary>
        /// <param name="e">
        /// The MouseEventArgs.
        /// </param>
        public virtual void OnMouseMove(MouseEventArgs e)
        {
        }

        /// <summary>
        /// The on mouse enter.
        /// </summary>
        /// <param name="e">
        /// The MouseEventArgs.
        /// </param>
        public virtual void OnMouseEnter(MouseEventArgs e)
        {
            FireMouseEnter();
        }

        /// <summary>
        /// The on mouse leave.
        /// </summary>
        /// <param name="e">
        /// The MouseEventArgs.
        /// </param>
        public virtual void OnMouseLeave(MouseEventArgs e)
        {
            FireMouseLeave();
        }

        /// <summary>
        /// Bridge method which calls HitTest(x, y) for hit testing purposes
        /// </summary>
        /// <param name="x">
        /// The x - coordinate.
        /// </param>
        /// <param name="y">
        /// The y - coordinate.
        /// </param>
        /// <returns>
        /// Returns true if the point (x,y) is inside the rectangle of this object.
        /// </returns>
        public virtual bool HitTestIgnoreEnabled(int x, int y)
        {
            // Hidden objects never take hits, even when enabled.
            if (!Visible)
            {
                return false;
            }

            // Rectangle.Contains excludes the right and bottom edges. For X = 10 and Width = 20, x
            // = 29 hits and x = 30 does not.
            return Rectangle.Contains(x, y);
        }

        /// <summary>
        /// Bridge method which calls HitTest(x, y) for hit testing purposes
        /// </summary>
        /// <param name="x">
        /// The x - coordinate.
        /// </param>
        /// <param name="y">
        /// The y - coordinate.
        /// </param>
        /// <returns>
        /// Returns true if the point (x,y) is inside the rectangle of this object.
        /// </returns>
        public virtual bool HitTest(int x, int y)
        {
            // A disabled object never takes hits from this overload. HitTestIgnoreEnabled is for
            // callers that must still find a disabled object.
            if (!Enabled)
            {
                return false;
            }

            return HitTestIgnoreEnabled(x, y);
        }

        /// <summary>
        /// Bridge method which calls HitTest(x, y) for hit testing purposes
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// Returns true if the point (x,y) is inside the rectangle of this object.
        /// </returns>
        public virtual bool HitTest(Point point)
        {
            // This applies the same rule as HitTest(int, int), but it is written out in full, so a
            // subclass that overrides HitTestIgnoreEnabled does not change this overload.
            if (!Visible || !Enabled)
            {
                return false;
            }

            return Rectangle.Contains(point);
        }
        #endregion

        #region Blink

        /// <summary>
        /// Gets or sets a value indicating whether this instance can blink.
        /// </summary>
        [PeldevioDefaultValue(false)]
        public virtual bool IsBlinkEnabled
        {
            get
            {
                return m_isBlinkEnabled;
            }

            set
            {
                // An unchanged value returns early, so the blink service is told only about real
                // changes.
                if (m_isBlinkEnabled == value)
                {
                    return;
                }

                m_isBlinkEnabled = value;

                // While there is no form, the service is not told. The OwnerForm setter registers
                // later instead.
                if (m_ownerForm != null && !PeldevioDesignerProperties.IsInDesignMode)
                {
                    ((IForm)m_ownerForm).ScreenBlinkService.IsBlinkEnabledChanged(this, value, BlinkInterval);
                }
                
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the scale interval of the blink within one second, it is a factor of 1000ms
        /// </summary>
        [PeldevioDefaultValue(1200)]
        public virtual int BlinkInterval
        {
            get
            {
                return m_blinkInterval;
            }

            set
            {
                // limit the blinking frequency to a reasonable level
                var newBlinkInterval = BlinkHelper.AdjustBlinkInterval(value, true);

                if (m_blinkInterval == newBlinkInterval)
                {
                    return;
                }

                // The service receives the old interval before the field is overwritten, so it can
                // move this control from the old interval to the new one. Swapping these two steps
                // would pass the new value twice.
                if (m_ownerForm != null && !PeldevioDesignerProperties.IsInDesignMode)
                {
                    ((IForm)m_ownerForm).ScreenBlinkService.BlinkIntervalChanged(this, IsBlinkEnabled, m_blinkInterval, newBlinkInterval);    
                }

                m_blinkInterval = newBlinkInterval;

                Invalidate();
            }
        }
        #endregion

        #region Visibility Dynamics / Security
        /// <summary>
        /// Gets or sets a value indicating whether this object is visible
        /// </summary>
        [PeldevioDefaultValue(true)]
        public virtual bool Visible
        {
            get { return m_Visible; }
            set
            {
                // Setting the same value does not repaint.
                if (m_Visible == value)
                {
                    return;
                }

                m_Visible = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can blink.
        /// </summary>
        public bool BlinkDynamicsValue
        {
            get
            {
                return m_blinkDynamicsValue;
            }

            set
            {
                // The blink phase only matters while blinking is enabled; GetVisibility(true)
                // ignores it otherwise. Each real change reevaluates visibility, so the object is
                // shown or hidden in step with the blink.
                if (m_blinkDynamicsValue == value)
                {
                    return;
                }

                m_blinkDynamicsValue = value;
                this.ReevaluateVisibility();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this visible based dynamics is enabled
        /// </summary>
        [PeldevioDefaultValue(true)]
        public bool VisibleDynamicsValue
        {
            get
            {
                return m_visibleDynamicsValue;
            }

            set
            {
                if (m_visibleDynamicsValue == value)
                {
                    return;
                }

                // The dynamics value is stored even while visible dynamics are disabled, but
                // Visible is then left unchanged.
                m_visibleDynamicsValue = value;
                this.ReevaluateVisibility();
            }
        }

        /// <summary>
        /// Updates the visibility property.
        /// </summary>
        protected virtual void ReevaluateVisibility()
        {
            // Once DisableVisibleDynamics has run at runtime, Visible is no longer driven by
            // security, group, dynamics or blink. Only direct assignments change it.
            if (!this.m_visibleDynamicsEnabled)
            {
                return;
            }

            // Visibility is the AND of hidden-security, parent group visibility, the visible
            // dynamics value and, while blinking, the blink phase.
            this.Visible = this.GetVisibility(true);
        }

        /// <summary>
        /// Disables the visible dynamics when not in design mode.
        /// </summary>
        protected virtual void DisableVisibleDynamics()
        {
            // In design mode the flag is never cleared, so dynamics keep updating the object
            // there.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                this.m_visibleDynamicsEnabled = false;
            }
        }
        #endregion

        #region Enabled Dynamics

        /// <summary>
        /// Gets or sets a value indicating whether this object is enabled.
        /// </summary>
        [PeldevioDefaultValue(true)]
        public virtual bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the enabled dynamics state.
        /// </summary>
        public bool EnabledDynamicsValue
        {
            get
            {
                return m_enabledDynamicsValue;
            }

            set
            {
                if (m_enabledDynamicsValue == value)
                {
                    return;
                }

                // As with visibility, the value is kept even while enabled dynamics are disabled.
                m_enabledDynamicsValue = value;
                this.ReevaluateEnabled();
            }
        }

        /// <summary>
        /// Updates the enabled property based on the given status.
        /// </summary>
        protected virtual void ReevaluateEnabled()
        {
            if (!this.m_enabledDynamicsEnabled)
            {
                return;
            }

            // The object is enabled only when security allows it, the parent GroupCF, if any, is
            // enabled, and the dynamics value is true. A parent that is not a GroupCF does not
            // count.
            bool disabledSecurity = VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, this.OwnerForm);

            GroupCF group = this.Parent as GroupCF;
            bool parentEnabled = group == null || group.Enabled;

            // This assignment goes through Enabled, so it repaints only when the result actually
            // changes.
            Enabled = disabledSecurity && parentEnabled && EnabledDynamicsValue;
        }

        /// <summary>
        /// Disables the enabled dynamics when not in design mode.
        /// </summary>
        protected virtual void DisableEnabledDynamics()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                this.m_enabledDynamicsEnabled = false;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Fired when the object is disabled / enabled.
        /// </summary>
        protected virtual void OnAffectsBackgroundRendering()
        {
            // This is a virtual function
        }

        /// <summary>
        /// Gets or sets the name of the owning screen.
        /// </summary>
        /// <value>
        /// The name of the owning screen.
        /// </value>
        public virtual string ScreenOwnerName
        {
            get
            {
                return this.screenOwnerName;
            }

            set
            {
                this.screenOwnerName = value;
            }
        }
        /// <summary>
        /// The click.
        /// </summary>
        public event EventHandler Click
        {
            add { clickHandler += value; }
            remove { clickHandler -= value; }
        }

        /// <summary>
        /// The mouse enter.
        /// </summary>
        public event EventHandler MouseEnter
        {
            add { mouseEnterHandler += value; }
            remove { mouseEnterHandler -= value; }
        }

        /// <summary>
        /// The mouse leave.
        /// </summary>
        public event EventHandler MouseLeave
        {
            add { mouseLeaveHandler += value; }
            remove { mouseLeaveHandler -= value; }
        }

        /// <summary>
        /// The mouse down.
        /// </summary>
        public event EventHandler MouseDown
        {
            add { mouseDownHandler += value; }
            remove { mouseDownHandler -= value; }
        }

        /// <summary>
        /// The mouse up.
        /// </summary>
        public event EventHandler MouseUp
        {
            add { mouseUpHandler += value; }
            remove { mouseUpHandler -= value; }
        }
        
        /// <summary>
        /// The fire click.
        /// </summary>
        protected virtual void FireClick()
        {
            // Every Fire method drops the event while the object is disabled. Subclasses that
            // override one of them must keep this check if they want the same rule.
            if (!Enabled)
            {
                return;
            }

            if (clickHandler != null)
            {
                clickHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires the mouse enter event.
        /// </summary>
        protected virtual void FireMouseEnter()
        {
            if (!Enabled)
            {
                return;
            }

            if (mouseEnterHandler != null)
            {
                // Enter and leave pass their own event-argument types, while click, down and up
                // pass EventArgs.Empty. Handlers that inspect the arguments must allow for both.
                mouseEnterHandler(this, new MouseEnterEventArgs());
            }
        }

        /// <summary>
        /// The fire mouse leave.
        /// </summary>
        protected virtual void FireMouseLeave()
        {
            if (!Enabled)
            {
                return;
            }

            if (mouseLeaveHandler != null)
            {
                mouseLeaveHandler(this, new MouseLeaveEventArgs());
            }
        }

        /// <summary>
        /// Fires the mouse down.
        /// </summary>
        protected virtual void FireMouseDown()
        {
            if (!Enabled)
            {
                return;
            }

            if (mouseDownHandler != null)
            {
                mouseDownHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The fire mouse up.
        /// </summary>
        protected virtual void FireMouseUp()
        {
            if (!Enabled)
            {
                return;
            }

            if (mouseUpHandler != null)
            {
                mouseUpHandler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Optimization

        /// <summary>
        /// By default no value is stored and null is returned.
        /// </summary>
        /// <value>
        /// The optimized value.
        /// </value>
        protected virtual object OptimizedValue
        {
            get
            {
                return null;
            }

            set
            {
            }
        }
        #endregion

        /// <summary>
        /// A value indicating whether or not the events have actually been hooked
        /// on design.
        /// </summary>
        /// <returns>
        /// if the events have been hooked to a function then it returns true,
        /// otherwise it returns false.
        /// </returns>
        public bool EventsHooked
        {
            get
            {
                // This is true when any one of the five pointer events has a handler. It is the
                // same test as HasInteractionActions.
                if (clickHandler != null || mouseEnterHandler != null || mouseLeaveHandler != null || mouseUpHandler != null || mouseDownHandler != null)
                {
                    return true;
                }

                return false;
            }
        }

        #region Security

        /// <summary>
        /// Gets whether or not the object can be manipulated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can maneuver; otherwise, <c>false</c>.
        /// </value>
        public virtual bool Maneuverable
        {
            get
            {
                // The security service is looked up on every read, so it must be registered before
                // this property is used.
                bool granted = ServiceContainerCF.GetService<ISecurityServiceCF>().IsAccessGranted(this, OwnerForm, false);

                // Visibility here ignores the blink phase, so a blinking object stays maneuverable
                // while it is in its hidden phase. An object with no event handlers is never
                // maneuverable, even if access is granted.
                if (granted && this.GetVisibility(false) && Enabled)
                {
                    return EventsHooked;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets whether this control should actually be visible.
        /// </summary>
        /// <value>if this control should be visible then <c>true</c>, otherwise <c>false</c>.</value>
        public bool GetVisibility(bool useBlink)
        {
            bool groupVisible = true;
            GroupCF parentGroup = Parent as GroupCF;
            
            // Only a GroupCF parent is checked, and only its Visible flag. Other parent types
            // count as visible.
            if(parentGroup != null)
            {
                groupVisible = parentGroup.Visible;
            }

            if (useBlink)
            {
                return VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, OwnerForm) && groupVisible && VisibleDynamicsValue &&
                (IsBlinkEnabled ? BlinkDynamicsValue : true);
            }
             
            return VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, OwnerForm) && groupVisible && VisibleDynamicsValue;
        }

        /// <summary>
        /// This handler is called when the OwnerForm is changed.
        /// </summary>
        protected virtual void OnOwnerFormChanged()
        {
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether this control has any interaction actions.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this control has interaction actions; otherwise, <c>false</c>.
        /// </value>
        protected bool HasInteractionActions
        {
            get
            {
                return clickHandler != null || mouseEnterHandler != null || mouseLeaveHandler != null || mouseDownHandler != null || mouseUpHandler != null;
            }
        }

        #region IBeepable

        /// <summary>
        /// Gets a value indicating whether we should beep for the Enabled toggle.
        /// </summary>
        /// <value>
        ///   <c>true</c> if should beep; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool ShouldBeep
        {
            // By default every object asks for a beep. Subclasses override this to keep quiet.
            get { return true; }
        }

        #endregion
        #region IKeyPanelSelectable

        /// <summary>
        /// Gets a value indicating whether we are in a keypanel panel.
        /// </summary>
        /// <value>
        ///   <c>true</c> if we are in a keypanel; otherwise, <c>false</c>.
        /// </value>
        protected static bool IsKeyPanel
        {
            get
            {
                ISettings settings = GlobalsBase.Instance;
                // Missing global settings or system settings count as not a key panel, rather than
                // throwing.
                return settings != null && settings.SystemSettings != null && settings.SystemSettings.IsKeyPanel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is editable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is editable; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool KeyPanelIsEditable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is selectable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selectable; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool KeyPanelIsSelectable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in edit mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this control is in edit mode; otherwise, <c>false</c>.
        /// </value>
        protected bool KeyPanelInEditMode
        {
            get
            {
                return m_keyPanelInEditMode;
            }

            private set
            {
                // The start and end hooks run only on a real change of state, so setting the same
                // mode twice does not start or end an edit again.
                if (m_keyPanelInEditMode == value)
                {
                    return;
                }

                m_keyPanelInEditMode = value;

                // The field is set before the hook runs, so KeyPanelStartEdit and KeyPanelEndEdit
                // already see the new state.
                if (m_keyPanelInEditMode)
                {
                    KeyPanelStartEdit();
                    return;
                }

                KeyPanelEndEdit();
            }
        }

        /// <summary>
        /// Toggles the editable state.
        /// </summary>
        /// <returns>
        /// True if the editable is active, false otherwise
        /// </returns>
        protected virtual bool KeyPanelEditToggle()
        {
            // The base toggle never turns on editing. Subclasses that are editable must override
            // it.
            return false;
        }

        /// <summary>
        /// Starts a control edit operation.
        /// </summary>
        protected virtual void KeyPanelStartEdit()
        {
            // This is a virtual function
        }

        /// <summary>
        /// Ends a control edit operation.
        /// </summary>
        protected virtual void KeyPanelEndEdit()
        {
            // This is a virtual function
        }

        /// <summary>
        /// Called when edit operation has been cancelled by the keypanel.
        /// </summary>
        protected virtual void KeyPanelCancelEdit()
        {
            // This is a virtual function
        }
        #endregion

        #region IDrawingPrimitive Implemented Interface

        /// <summary>
        /// Gets or sets a value indicating whether this object is visible
        /// </summary>
        bool IDrawingPrimitive.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this object is enabled.
        /// </summary>
        bool IDrawingPrimitive.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
        #endregion

        #region IValue Implemented Interface

        /// <summary>
        /// Event raised when the value of this <see cref="IValue"/> has changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            add { throw new Exception("The method or operation is not implemented."); }
            remove { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Gets or sets the current value of this <see cref="IValue"/>
        /// </summary>
        object IValue.Value
        {
            get
            {
                // The base class stores nothing, so reads return null and writes are dropped
                // unless a subclass overrides OptimizedValue.
                return OptimizedValue;
            }

            set
            {
                OptimizedValue = value;
            }
        }
        #endregion

        #region IScreenOwner Implemented Interface

        string IScreenOwner.ScreenOwnerName
        {
            get
            {
                return this.ScreenOwnerName;
            }

            set
            {
                this.ScreenOwnerName = value;
            }
        }
        #endregion

        #region IVisibilityBasedDynamicsSupport Implemented Interface
        /// <summary>
        /// Gets or sets a value indicating whether this instance can blink.
        /// </summary>
        bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled
        {
            get
            {
                return this.IsBlinkEnabled;
            }

            set
            {
                this.IsBlinkEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the scale interval of the blink within one second, it is a factor of 1000ms
        /// </summary>
        int IVisibilityBasedDynamicsSupport.BlinkInterval
        {
            get
            {
                return this.BlinkInterval;
            }

            set
            {
                this.BlinkInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can blink.
        /// </summary>
        bool IVisibilityBasedDynamicsSupport.BlinkDynamicsValue
        {
            get
            {
                return this.BlinkDynamicsValue;
            }

            set
            {
                this.BlinkDynamicsValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this visible based dynamics is enabled
        /// </summary>
        bool IVisibilityBasedDynamicsSupport.VisibleDynamicsValue
        {
            get
            {
                return this.VisibleDynamicsValue;
            }

            set
            {
                this.VisibleDynamicsValue = value;
            }
        }

        /// <summary>
        /// Updates the visibility property.
        /// </summary>
        void IVisibilityBasedDynamicsSupport.ReevaluateVisibility()
        {
            this.ReevaluateVisibility();
        }

        /// <summary>
        /// Disables the visible dynamics when not in design mode.
        /// </summary>
        void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics()
        {
            this.DisableVisibleDynamics();
        }
        #endregion

        #region IOwnedControl Implemented Interface
        /// <summary>
        /// Gets the <see cref="Form"/> which owns the control.
        /// </summary>
        /// <value>The form.</value>
        Form IOwnedControl.OwnerForm
        {
            get
            {
                return this.OwnerForm;
            }
        }
        #endregion

        #region IEnabledBasedDynamicsSupport Implemented Interface
        /// <summary>
        /// Updates the enabled property based on the given status.
        /// </summary>
        void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
        {
            this.ReevaluateEnabled();
        }

        /// <summary>
        /// Disables the enabled dynamics when not in design mode.
        /// </summary>
        void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
        {
            this.DisableEnabledDynamics();
        }
        #endregion

        #region IKeyPanelEditControl Interface Implementation

        bool IKeyPanelEditControl.IsEditable
        {
            get { return KeyPanelIsEditable; }
        }

        bool IKeyPanelEditControl.IsSelectable
        {
            get { return KeyPanelIsSelectable; }
        }

        bool IKeyPanelEditControl.IsSelected
        {
            get { return KeyPanelIsSelected; }
        }

        bool IKeyPanelEditControl.Toggle()
        {
            return KeyPanelEditToggle();
        }

        void IKeyPanelEditControl.Select()
        {
            // Select calls the start hook directly and leaves the edit-mode flag unchanged, so
            // KeyPanelEndEdit is not called for it when edit mode is later turned off.
            KeyPanelStartEdit();
        }

        bool IKeyPanelEditControl.InEditMode
        {
            get { return KeyPanelInEditMode; }
            // This goes through the private setter, so the start and end hooks run on a change.
            set { KeyPanelInEditMode = value; }
        }

        bool IKeyPanelEditControl.EnsureEditControlExists()
        {
            return KeyPanelEnsureEditControlExists();
        }

        /// <summary>
        /// Handles the key event.
        /// </summary>
        /// <param name="e">
        /// The <see cref="Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs"/> instance containing the event data.
        /// </param>
        /// <returns>
        /// true if the event is handled by the control; false otherwise.
        /// </returns>
        bool IKeyPanelEditControl.HandleKeyEvent(TerminalKeyEventArgs e)
        {
            return KeyPanelHandleKeyEvent(e);
        }

        void IKeyPanelEditControl.KeyPanelCancelEdit()
        {
            KeyPanelCancelEdit();
        }

        /// <summary>
        /// Gets a value indicating whether this control is selected.
        /// </summary>
        protected virtual bool KeyPanelIsSelected
        {
            // A control counts as selected only while it has focus and is not being edited.
            // Entering edit mode clears its selection.
            get { return KeyPanelInEditMode == false && KeyPanelEditFocused; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is edit focused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is edit focused; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool KeyPanelEditFocused
        {
            get { return false; }
        }

        /// <summary>
        /// Makes sure the edit control exists.
        /// </summary>
        /// <returns>
        /// True on success, false otherwise
        /// </returns>
        protected virtual bool KeyPanelEnsureEditControlExists()
        {
            // By default the base class reports that no edit control could be created.
            return false;
        }

        /// <summary>
        /// Handles the key event.
        /// </summary>
        /// <param name="e">
        /// The <see cref="Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs"/> instance containing the event data.
        /// </param>
        /// <returns>
        /// true if the event is handled by the control; false otherwise.
        /// </returns>
        protected virtual bool KeyPanelHandleKeyEvent(TerminalKeyEventArgs e)
        {
            // By default no key is handled, so the key panel keeps processing every key for the
            // base class.
            return false;
        }
        #endregion
        #region IBeepable Members

        /// <summary>
        /// Gets a value indicating whether we should beep for the Enabled toggle.
        /// </summary>
        /// <value>
        ///   <c>true</c> if should beep; otherwise, <c>false</c>.
        /// </value>
        bool IBeepable.ShouldBeep
        {
            get { return ShouldBeep; }
        }

        #endregion
    }
}
