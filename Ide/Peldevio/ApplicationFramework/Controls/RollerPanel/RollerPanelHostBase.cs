/*
 * A WPF host wraps a Windows Forms roller panel, read through m_scrollHost as
 * RollerPanelHostBaseCF, and exposes its settings as designer properties. Three brush dependency
 * properties hold the title and selection colours, and their change callbacks push each new value
 * into the hosted control through SetColorProperty, returning early when IsHostedControlDisposed
 * is true. Title visibility, scroll friction and loop scrolling have no local storage and live on
 * the hosted control itself. Assigning HostedControl subscribes its Resize event to a virtual
 * hook, and Dispose removes that handler before base disposal.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq.Expressions;

using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.RollerPanel
{
    [DefaultProperty( "Value" )]
    [RibbonDefaultContext( "General" )]
    [RibbonContextContainer( "Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TouchSettingsViewModel, ControlsIde", SortOrder = 10 )]
    public abstract class RollerPanelHostBase : RescoHostCFContentHost
    {
        #region Fields

        /// <summary>
        /// Registered in the static constructor, and each one backs the Brush property of the same
        /// name below.
        /// </summary>
        public static readonly DependencyProperty TitleBackgroundProperty;
        public static readonly DependencyProperty SelectedForegroundProperty;
        public static readonly DependencyProperty TitleForegroundProperty;

        #endregion

        #region Construction

        /// <summary>
        /// One metadata variable is reused for each registration, giving defaults of white title
        /// foreground, blue selected foreground and black title background, each with its own
        /// change callback.
        /// </summary>
        static RollerPanelHostBase()
        {
            var m = new FrameworkPropertyMetadata( Brushes.White, OnTitleForePropertyChanged );
            TitleForegroundProperty = DependencyProperty.Register( "TitleForeground", typeof( Brush ), typeof( RollerPanelHostBase ), m );

            //-----------------------------------------------------------------
            m = new FrameworkPropertyMetadata( Brushes.Blue, OnSelectedForegroundPropertyChanged );
            SelectedForegroundProperty = DependencyProperty.Register( "SelectedForeground", typeof( Brush ), typeof( RollerPanelHostBase ), m );

            //-----------------------------------------------------------------
            m = new FrameworkPropertyMetadata( Brushes.Black, OnTitleBackPropertyChanged );
            TitleBackgroundProperty = DependencyProperty.Register( "TitleBackground", typeof( Brush ), typeof( RollerPanelHostBase ), m );
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting this also hooks OnHostedResize to the new control's Resize event, which Dispose
        /// later unhooks.
        /// </summary>
        protected override Control HostedControl
        {
            get
            {
                return base.HostedControl;
            }
            set
            {
                base.HostedControl = value;
                value.Resize += OnHostedResize;
            }
        }

        /// <summary>
        /// The cast goes through object to RollerPanelHostBaseCF, so it throws InvalidCastException
        /// if the hosted control is of any other type.
        /// </summary>
        private RollerPanelHostBaseCF m_scrollHost
        {
            get
            {
                return ( RollerPanelHostBaseCF ) ( object ) HostedControl;
            }
        }

        /// <summary>
        /// Hidden from the property browser but still passed straight to the base implementation.
        /// </summary>
        [DisplayName( "Property_Background" )]
        [Browsable( false )]
        public override Brush Background
        {
            get 
            {
                return base.Background;
            }
            set
            {
                base.Background = value;
            }
        }

        [Browsable( false )]
        public override Brush BorderBrush
        {
            get
            {
                return base.BorderBrush;
            }
            set
            {
                base.BorderBrush = value;
            }
        }

        /// <summary>
        /// The brush is stored in the dependency property, and the hosted control only receives it
        /// through OnTitleForePropertyChanged.
        /// </summary>
        [IsBindable( BindableTargets.BindingTarget | BindableTargets.BindableSource )]
        [Description( "Set and gets the title fore color." )]
        [Category( "PropertyCategory_Appearance" )]
        [DisplayName( "Property_TitleForeground" )]
        public Brush TitleForeground
        {
            get
            {
                return ( Brush ) ( GetValue( TitleForegroundProperty ) );
            }
            set
            {
                SetValue( TitleForegroundProperty, value );
            }
        }

        [IsBindable( BindableTargets.BindingTarget | BindableTargets.BindableSource )]
        [Description( "Set and gets the selected fore color." )]
        [Category( "PropertyCategory_Appearance" )]
        [DisplayName( "Property_SelectedForeground" )]
        public Brush SelectedForeground
        {
            get
            {
                return ( Brush ) ( GetValue( SelectedForegroundProperty ) );
            }
            set
            {
                SetValue( SelectedForegroundProperty, value );
            }
        }

        [IsBindable( BindableTargets.BindingTarget | BindableTargets.BindableSource )]
        [Description( "Set and gets the title back color." )]
        [Category( "PropertyCategory_Appearance" )]
        [DisplayName( "Property_TitleBackground" )]
        public Brush TitleBackground
        {
            get
            {
                return ( Brush ) ( GetValue( TitleBackgroundProperty ) );
            }
            set
            {
                SetValue( TitleBackgroundProperty, value );
            }
        }

        [DisplayName( "Property_IsTitleVisible" )]
        public bool IsTitleVisible
        {
            get
            {
                // Reads straight from the hosted control, so the value is whatever that control
                // currently holds.
                return m_scrollHost.IsTitleVisible;
            }
            set
            {
                // An unchanged value returns before any notification or repaint happens.
                if ( m_scrollHost.IsTitleVisible == value )
                {
                    return;
                }
                m_scrollHost.IsTitleVisible = value;
                FirePropertyChanged( () => IsTitleVisible );
                // A repaint follows the change, as it also does for IsLoopScrollEnabled.
                Invalidate();
            }
        }

        [DisplayName( "Property_TouchScrollFriction" )]
        public int TouchScrollFriction
        {
            get
            {
                return m_scrollHost.TouchScrollFriction;
            }
            set
            {
                // Unlike the two boolean settings, a friction change raises the notification but
                // never calls Invalidate.
                if ( m_scrollHost.TouchScrollFriction == value )
                {
                    return;
                }
                m_scrollHost.TouchScrollFriction = value;
                FirePropertyChanged( () => TouchScrollFriction );
            }
        }

        [DisplayName( "Property_IsLoopScrollEnabled" )]
        public bool IsLoopScrollEnabled
        {
            get
            {
                return m_scrollHost.IsLoopScrollEnabled;
            }
            set
            {
                if ( m_scrollHost.IsLoopScrollEnabled == value )
                {
                    return;
                }
                m_scrollHost.IsLoopScrollEnabled = value;
                FirePropertyChanged( () => IsLoopScrollEnabled );
                Invalidate();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on every TitleForeground change, with sender being the host whose property changed.
        /// </summary>
        private static void OnTitleForePropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            RollerPanelHostBase host = ( RollerPanelHostBase ) sender;
            // Once the hosted control is disposed, the new brush stays only in the dependency
            // property and is not forwarded.
            if ( host.IsHostedControlDisposed )
            {
                return;
            }

            // SetColorProperty receives the hosted control, the new brush as an object, and a
            // lambda that assigns the value it produces to the control's TitleForeground.
            host.SetColorProperty( host.m_scrollHost, e.NewValue, ( c, v ) => c.TitleForeground = v );
        }

        private static void OnSelectedForegroundPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            RollerPanelHostBase host = ( RollerPanelHostBase ) sender;
            if ( host.IsHostedControlDisposed )
            {
                return;
            }

            // The same pattern applies, but it targets the control's SelectedForeground.
            host.SetColorProperty( host.m_scrollHost, e.NewValue, ( c, v ) => c.SelectedForeground = v );
        }

        private static void OnTitleBackPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            RollerPanelHostBase host = ( RollerPanelHostBase ) sender;
            if ( host.IsHostedControlDisposed )
            {
                return;
            }

            // The same pattern applies, but it targets the control's TitleBackground.
            host.SetColorProperty( host.m_scrollHost, e.NewValue, ( c, v ) => c.TitleBackground = v );
        }

        /// <summary>
        /// This is empty here. Derived hosts override it to react when the hosted Windows Forms
        /// control resizes, because the HostedControl setter wires it to Resize.
        /// </summary>
        protected virtual void OnHostedResize( object sender, EventArgs e )
        {
        }

        protected override void Dispose( bool disposing )
        {
            // The handler is removed before base.Dispose, while HostedControl is still reachable.
            // The null check covers a host that never had a control assigned.
            if ( HostedControl != null )
            {
                HostedControl.Resize -= OnHostedResize;
            }

            base.Dispose( disposing );
        }

        #endregion
    }
}
