/*
 * Hosts a Windows Forms control inside a WPF element through a SecurityAwareWindowsFormsHost. It
 * turns the WinForms control's mouse down and up into the bubbling routed events HostedMouseDown
 * and HostedMouseUp. Assigning HostedControl outside design mode docks the control, hooks its
 * mouse events and sets the host as Content. Layout pushes ActualWidth and ActualHeight to both
 * the WinForms control and the host, and IsEnabled is mirrored to the control's Enabled. Opacity
 * set through IOpacityAdapter also hides the host at zero, and disposal unhooks the mouse
 * handlers.
 */
using log4net;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Security;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Core.Controls.Api.Visualization;
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [NonRotatable]
    [MappedCFEvent("HostedMouseDown", "MouseDown")]
    [MappedCFEvent("HostedMouseUp", "MouseUp")]
    public abstract class ThirdPartyControlContentHost : ThirdPartyHost<System.Windows.Forms.Control>, IOpacityAdapter
    {
        /// <summary>
        /// Calling this empty method makes the runtime run the static constructor, which registers
        /// the routed events and the IsEnabled metadata override.
        /// </summary>
        protected static void ForceStaticConstructor()
        {
        }

        public static readonly RoutedEvent HostedMouseDownEvent;
        public static readonly RoutedEvent HostedMouseUpEvent;

        private static readonly ILog m_Log;

        /// <summary>
        /// Created only when HostedControl is assigned outside design mode; CalculateContentBounds
        /// and the IOpacityAdapter members depend on it.
        /// </summary>
        private SecurityAwareWindowsFormsHost m_SecurityAwareWindowsFormsHost;

        static ThirdPartyControlContentHost()
        {
            m_Log = LogManager.GetLogger(typeof(ThirdPartyControlContentHost));

            // Forces the generic base type's static initialization before this type overrides
            // metadata and registers its events.
            ThirdPartyHost<System.Windows.Forms.Control>.ForceStaticConstructor();
            // Every IsEnabled change on this type now calls OnIsEnabledChanged, with the default
            // kept at true.
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(ThirdPartyControlContentHost), new FrameworkPropertyMetadata(true, OnIsEnabledChanged));
            // Bubble routing lets ancestors of this element handle presses on the hosted control.
            HostedMouseDownEvent = EventManager.RegisterRoutedEvent("HostedMouseDown", RoutingStrategy.Bubble, typeof(MouseButtonEventHandler), typeof(ThirdPartyControlContentHost));
            HostedMouseUpEvent = EventManager.RegisterRoutedEvent("HostedMouseUp", RoutingStrategy.Bubble, typeof(MouseButtonEventHandler), typeof(ThirdPartyControlContentHost));
        }

        public ThirdPartyControlContentHost()
        {
            StyleName = "ThirdPartyControlContentHost";
        }

        #region Properties
        /// <summary>
        /// Opacity, Transparent and Effect forward unchanged to the base members and are redeclared
        /// with Browsable(false), which hides them from the property grid.
        /// </summary>
        [Browsable(false)]
        public new double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
            }
        }

        [Browsable(false)]
        public override Visibility Transparent
        {
            get
            {
                return base.Transparent;
            }
            set
            {
                base.Transparent = value;
            }
        }

        [Browsable(false)]
        public new Effect Effect
        {
            get
            {
                return base.Effect;
            }
            set
            {
                base.Effect = value;
            }
        }

        /// <summary>
        /// MouseEnter and MouseLeave accessors discard handlers, so subscribing through this type
        /// has no effect.
        /// </summary>
        [Browsable(false)]
        public new event EventHandler MouseEnter
        {
            add { }
            remove { }
        }

        [Browsable(false)]
        public new event EventHandler MouseLeave
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Occurs when the mouse pointer is over the hosted control and a mouse button is pressed.
        /// </summary>
        public event MouseButtonEventHandler HostedMouseDown
        {
            add { AddHandler(HostedMouseDownEvent, value); }
            remove { RemoveHandler(HostedMouseDownEvent, value); }
        }

        /// <summary>
        /// Occurs when the mouse pointer is over the hosted control and a mouse button is released.
        /// </summary>
        public event MouseButtonEventHandler HostedMouseUp
        {
            add { AddHandler(HostedMouseUpEvent, value); }
            remove { RemoveHandler(HostedMouseUpEvent, value); }
        }

        protected override object OnCoerceBackground(DependencyObject dependencyObject, object baseValue)
        {
            // The comparison is by reference, so only the Brushes.Transparent instance matches,
            // not a newly built transparent brush. A null or matching value is coerced back to the
            // current Background.
            if (baseValue == null || baseValue == Brushes.Transparent)
            {
                return Background;
            }
            return base.OnCoerceBackground(dependencyObject, baseValue);
        }

        protected override Size ContentSize
        {
            get
            {
                // Reads from m_HostedControl, so the hosted control must already be set; WinForms
                // sizes are integer pixels.
                return new Size(m_HostedControl.Width, m_HostedControl.Height);
            }
            set
            {
                // Fractional sizes truncate; for example, 120.8 x 40.5 becomes 120 x 40. The
                // design-time bitmap is then invalidated to match the new size.
                m_HostedControl.Size = new System.Drawing.Size((int)value.Width, (int)value.Height);
                InvalidateDesignTimeBitmap();
            }
        }

        protected override System.Windows.Forms.Control HostedControl
        {
            get
            {
                return base.HostedControl;
            }
            set
            {
                base.HostedControl = value;

                // In design mode the control is neither docked, hooked nor wrapped, and
                // m_SecurityAwareWindowsFormsHost keeps its previous value.
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    value.Dock = System.Windows.Forms.DockStyle.Fill;
                    value.MouseDown += HostedControlMouseDown;
                    value.MouseUp += HostedControlMouseUp;


                    m_SecurityAwareWindowsFormsHost = new SecurityAwareWindowsFormsHost(this);
                    m_SecurityAwareWindowsFormsHost.Child = value;
                    Content = m_SecurityAwareWindowsFormsHost;
                }

                // The default-value hook runs only when the getter returns a non-null control.
                if (HostedControl != null)
                {
                    InitializeHostedControlDefaultValues();
                }
            }
        }

        /// <summary>
        /// Override point for subclasses to configure the hosted control after each non-null
        /// assignment of HostedControl.
        /// </summary>
        protected virtual void InitializeHostedControlDefaultValues()
        {
        }
        #endregion

        #region Methods

        protected override void Invalidate()
        {
            // Only design mode invalidates the cached bitmap; outside it this override does
            // nothing.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }
            InvalidateDesignTimeBitmap();
        }

        protected override void CalculateContentBounds()
        {
            // Uses base layout in design mode or while no host has been created.
            if (PeldevioDesignerProperties.IsInDesignMode || m_SecurityAwareWindowsFormsHost == null)
            {
                base.CalculateContentBounds();
                return;
            }
            // Size flows from the WPF layout to the WinForms control through ContentSize, which
            // also invalidates the design bitmap, and then to the host element.
            ContentSize = new Size(ActualWidth, ActualHeight);

            m_SecurityAwareWindowsFormsHost.Width = ActualWidth;

            m_SecurityAwareWindowsFormsHost.Height = ActualHeight;
        }

        protected override ImageSource CreateBitmap()
        {
            // Returns null instead of drawing when the control is disposed or either dimension is
            // zero or negative; a GDI+ Bitmap throws on such sizes.
            if (m_HostedControl.IsDisposed)
            {
                return null;
            }
            Size contentSize = ContentSize;
            if (contentSize.Height <= 0.0)
            {
                return null;
            }
            if (contentSize.Width <= 0.0)
            {
                return null;
            }
            ImageSource result;

            // The bitmap uses the truncated content size and receives the control's client
            // rectangle.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)contentSize.Width, (int)contentSize.Height))
            {
                m_HostedControl.DrawToBitmap(bitmap, m_HostedControl.ClientRectangle);
                result = BitmapHelper.CreateImageSourceFromImage(bitmap);
            }
            return result;
        }
        #endregion

        #region Helpers

        private MouseButton ConvertMouseButton(System.Windows.Forms.MouseButtons mouseButtons)
        {
            // Converts by enum name: Left, Right, Middle, XButton1 and XButton2 exist in both
            // enums, but None has no WPF counterpart and makes Enum.Parse throw.
            return (MouseButton)Enum.Parse(typeof(MouseButton), mouseButtons.ToString());
        }

        private void RaiseHostedMouseEvent(System.Windows.Forms.MouseButtons button, RoutedEvent mouseRoutedEvent)
        {
            MouseButton mouseButton = ConvertMouseButton(button);
            // The timestamp keeps only the low 32 bits of DateTime.UtcNow.Ticks, and Source is set
            // to this host so that handlers see it as the sender.
            var mouseButtonEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, (int)DateTime.UtcNow.Ticks,
                mouseButton) { RoutedEvent = mouseRoutedEvent, Source = this };
            RaiseEvent(mouseButtonEventArgs);
        }

        private void HostedControlMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            RaiseHostedMouseEvent(e.Button, HostedMouseDownEvent);
        }

        private void HostedControlMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            RaiseHostedMouseEvent(e.Button, HostedMouseUpEvent);
        }

        private static void OnIsEnabledChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var controlContentHost = (ThirdPartyControlContentHost)dependencyObject;
            // Copies the effective IsEnabled onto the WinForms control, whose Enabled then follows
            // every change.
            controlContentHost.HostedControl.Enabled = controlContentHost.IsEnabled;
        }

        double IOpacityAdapter.Opacity
        {
            get { return m_SecurityAwareWindowsFormsHost.Opacity; }
            set
            {
                m_SecurityAwareWindowsFormsHost.Opacity = value;
                // For example, 0.0 sets the host Hidden and 0.3 sets it Visible; Hidden still
                // keeps the host's layout space.
                m_SecurityAwareWindowsFormsHost.Visibility = value != 0.0 ? Visibility.Visible : Visibility.Hidden;
            }
        }

        string IOpacityAdapter.Name
        {
            get { return Name; }
        }
        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // Unhooks the two mouse handlers added in the HostedControl setter before base
            // disposal runs.
            if (HostedControl != null)
            {
                HostedControl.MouseDown -= HostedControlMouseDown;
                HostedControl.MouseUp -= HostedControlMouseUp;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
