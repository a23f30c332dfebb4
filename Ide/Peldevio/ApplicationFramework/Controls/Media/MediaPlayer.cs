/*
 * A WPF control that carries media playback state as dependency properties and turns a stored
 * source path into a playable Uri. The static constructor registers the routed MediaStateChanged
 * event, the default style key and every dependency property. The instance constructor creates the
 * change-notification helper, which both IsOpenAvailable and the explicit INotifyPropertyChanged
 * event use. UriSource runs Source through UrlValidator, adding the current project path when the
 * target service supplies one. A coercion callback forces UseExternalCFcardAsSource to true
 * whenever the current terminal reports external memory card support.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using Core.Api.Application;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Lifecycle;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Variations;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;



namespace Peldevio.ApplicationFramework.Controls.Media
{
    /// <summary>
    /// Control exposed to the designer gallery. The MappedCFEvent and MappedCFProperty attributes
    /// pair each WPF member name with the name given as the second argument, for example Background
    /// with BackColor. Ribbon contexts and the designer helper are named as assembly-qualified type
    /// strings, so renaming those types breaks these links without a compile error.
    /// </summary>
    [VNextGap(true, true)]
    [HelpID("MISSING")]
    [ControlMetadata(typeof(MediaPlayer), DefaultWidth = 470.0, DefaultHeight = 300.0, DisplayName = "MediaPlayerObject", GroupName = "ObjectsGalleryGroupNameMediaControls")]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("MouseUp", "MouseUp")]
    [MappedCFEvent("MouseDown", "MouseDown")]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("Background", "BackColor")]
    [MappedCFProperty("Foreground", "ForeColor")]
    [ScriptAdapter(typeof(MediaPlayerAdapter))]
    [DefaultProperty("Source")]
    [SupportsSaveVariation(false)]
    [RibbonDefaultContext("General")]
    [RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Media.MediaPlayerSettingsViewModel, ControlsIde", SortOrder = 2)]
    [RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Media.BrowseFoldersViewModel, ControlsIde", SortOrder = 1)]
    [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.MediaPlayerDesigner, ControlsIde")]
    public class MediaPlayer : Control, INotifyPropertyChanged, IDisposable, IHibernation
    {
        #region Constructors

        /// <summary>
        /// Static field initializers run before this body, so MinUpdateInterval already holds one
        /// second when it is used as Duration's default below.
        /// </summary>
        static MediaPlayer()
        {
            // Bubble routing sends a raised MediaStateChanged from this control up through its
            // ancestors. Handlers attach through the MediaStateChanged event accessor.
            MediaStateChangedEvent = EventManager.RegisterRoutedEvent("MediaStateChanged", RoutingStrategy.Bubble, typeof(EventHandler), typeof(MediaPlayer));
            // Overriding the style key makes the control look up a theme style keyed by its own
            // type instead of by Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MediaPlayer), new FrameworkPropertyMetadata(typeof(MediaPlayer)));

            // Source takes its default from MediaElement.SourceProperty. BindsTwoWayByDefault lets
            // a binding on Source write back without setting Mode explicitly.
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(MediaElement.SourceProperty.DefaultMetadata.DefaultValue);
            metadata.BindsTwoWayByDefault = true;
            SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(MediaPlayer), metadata);

            // Duration defaults to one second (0 h, 0 min, 1 s), not to zero.
            metadata = new FrameworkPropertyMetadata(MinUpdateInterval);
            DurationProperty = DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(MediaPlayer), metadata);

            metadata = new FrameworkPropertyMetadata(TimeSpan.Zero);
            PositionProperty = DependencyProperty.Register("Position", typeof(TimeSpan), typeof(MediaPlayer), metadata);

            // A new player reports MediaState.Close until something sets the state.
            metadata = new FrameworkPropertyMetadata(MediaState.Close);
            MediaStateProperty = DependencyProperty.Register("MediaState", typeof(MediaState), typeof(MediaPlayer), metadata);

            metadata = new FrameworkPropertyMetadata(false);
            IsOpenFileActivatedProperty = DependencyProperty.Register("IsOpenFileActivated", typeof(bool), typeof(MediaPlayer), metadata);

            metadata = new FrameworkPropertyMetadata(false);
            IsPlayActivatedProperty = DependencyProperty.Register("IsPlayActivated", typeof(bool), typeof(MediaPlayer), metadata);

            metadata = new FrameworkPropertyMetadata(false);
            IsPauseActivatedProperty = DependencyProperty.Register("IsPauseActivated", typeof(bool), typeof(MediaPlayer), metadata);

            metadata = new FrameworkPropertyMetadata(false);
            IsStopActivatedProperty = DependencyProperty.Register("IsStopActivated", typeof(bool), typeof(MediaPlayer), metadata);

            metadata = new FrameworkPropertyMetadata(false);
            IsSeekingProperty = DependencyProperty.Register("IsSeeking", typeof(bool), typeof(MediaPlayer), metadata);

            metadata = new FrameworkPropertyMetadata(true);
            // CanSeek is registered read-only, so only code holding CanSeekPropertyKey can change
            // it; its default is true.
            CanSeekPropertyKey = DependencyProperty.RegisterReadOnly("CanSeek", typeof(bool), typeof(MediaPlayer), metadata);
            CanSeekProperty = CanSeekPropertyKey.DependencyProperty;

            metadata = new FrameworkPropertyMetadata(true);
            UseProjectFilesAsSourceProperty = DependencyProperty.Register("UseProjectFilesAsSource", typeof(bool), typeof(MediaPlayer), metadata);

            // The second argument is null, so there is no property-changed callback, only
            // coercion. WPF runs OnCoerceUseExternalCFcardAsSource when a value is set or
            // CoerceValue is called, not for the untouched default of false.
            metadata = new FrameworkPropertyMetadata(false, null, OnCoerceUseExternalCFcardAsSource);
            UseExternalCFcardAsSourceProperty = DependencyProperty.Register("UseExternalCFcardAsSource", typeof(bool), typeof(MediaPlayer), metadata);
        }

        /// <summary>
        /// The helper must be created before IsOpenAvailable is assigned, because that setter fires
        /// its notification through the helper.
        /// </summary>
        public MediaPlayer()
        {
            this.notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);

            IsOpenAvailable = true;
        }

        #endregion


        #region Properties

        /// <summary>
        /// A plain CLR property, not a dependency property. Change notification reaches listeners
        /// only through the helper, and the setter fires even when the value is unchanged.
        /// </summary>
        [DisplayName("Property_IsOpenAvailable")]
        public bool IsOpenAvailable
        {
            get
            {
                return isOpenAvailable;
            }
            set
            {
                this.isOpenAvailable = value;
                this.notifyPropertyChangedHelper.FirePropertyChanged("IsOpenAvailable");
            }
        }

        #endregion


        #region Dependency Properties

        #region Source

        [DisplayName("Property_Source")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MediaPlayerFileBrowseEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public virtual string Source
        {
            get
            {
                return (string)this.GetValue(SourceProperty);
            }
            set
            {
                this.SetValue(SourceProperty, value);
            }
        }

        /// <summary>
        /// Computed on each read and never stored. The setter writes back into Source, so there is
        /// only one stored value.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Uri UriSource
        {
            get
            {
                string validUrl = string.Empty;

                // If no target service or target info is available, the overload without a project
                // path is used.
                ITargetService targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (targetService != null && targetService.CurrentTargetInfo != null)
                {
                    // CurrentTargetInfo is null-checked here, as in
                    // OnCoerceUseExternalCFcardAsSource.
                    validUrl = UrlValidator.CheckAndCorrectMediaRuntimeUrl(Source, targetService.CurrentTargetInfo.ProjectPath, UseProjectFilesAsSource, UseExternalCFcardAsSource);
                }
                else
                {
                    validUrl = UrlValidator.CheckAndCorrectMediaRuntimeUrl(Source, UseProjectFilesAsSource, UseExternalCFcardAsSource);
                }

                // An empty or null result becomes a null Uri, because the Uri constructor throws
                // on an empty string.
                if (string.IsNullOrEmpty(validUrl))
                {
                    return null;
                }

                // The single-argument Uri constructor needs an absolute URI and throws
                // UriFormatException for a relative string.
                return new Uri(validUrl);
            }
            // A null Uri stores an empty string. Otherwise the Uri's OriginalString is stored
            // uncorrected, so reading UriSource back may give a different, corrected Uri.
            set
            {
                string source = string.Empty;
                if (value != null)
                {
                    source = value.OriginalString;
                }
                this.SetValue(SourceProperty, source);
            }
        }

        #endregion


        #region MediaState

        [Browsable(false)]
        public MediaState MediaState
        {
            get
            {
                return (MediaState)this.GetValue(MediaStateProperty);
            }
            set
            {
                this.SetValue(MediaStateProperty, value);
            }
        }

        #endregion


        #region Duration

        [Browsable(false)]
        public TimeSpan Duration
        {
            get
            {
                return (TimeSpan)this.GetValue(DurationProperty);
            }
            set
            {
                this.SetValue(DurationProperty, value);
            }
        }

        #endregion


        #region Position

        [Browsable(false)]
        public TimeSpan Position
        {
            get
            {
                return (TimeSpan)this.GetValue(PositionProperty);
            }
            set
            {
                this.SetValue(PositionProperty, value);
            }
        }

        #endregion


        #region IsOpenFileActivated

        [Browsable(false)]
        public bool IsOpenFileActivated
        {
            get
            {
                return (bool)this.GetValue(IsOpenFileActivatedProperty);
            }
            set
            {
                this.SetValue(IsOpenFileActivatedProperty, value);
            }
        }

        #endregion


        #region IsPlayActivated

        [Browsable(false)]
        public bool IsPlayActivated
        {
            get
            {
                return (bool)this.GetValue(IsPlayActivatedProperty);
            }
            set
            {
                this.SetValue(IsPlayActivatedProperty, value);
            }
        }

        #endregion


        #region IsPauseActivated

        [Browsable(false)]
        public bool IsPauseActivated
        {
            get
            {
                return (bool)this.GetValue(IsPauseActivatedProperty);
            }
            set
            {
                this.SetValue(IsPauseActivatedProperty, value);
            }
        }

        #endregion


        #region IsStopActivated

        [Browsable(false)]
        public bool IsStopActivated
        {
            get
            {
                return (bool)this.GetValue(IsStopActivatedProperty);
            }
            set
            {
                this.SetValue(IsStopActivatedProperty, value);
            }
        }

        #endregion


        #region IsSeeking

        [Browsable(false)]
        public bool IsSeeking
        {
            get
            {
                return (bool)this.GetValue(IsSeekingProperty);
            }
            set
            {
                this.SetValue(IsSeekingProperty, value);
            }
        }

        #endregion


        #region CanSeek

        [Browsable(false)]
        public bool CanSeek
        {
            get
            {
                return (bool)this.GetValue(CanSeekProperty);
            }

            // The private setter uses the key because SetValue with the public CanSeekProperty
            // identifier would throw for a read-only property.
            private set
            {
                this.SetValue(CanSeekPropertyKey, value);
            }
        }
        #endregion

        #region UseProjectFilesAsSource

        [DisplayName("Property_UseProjectFilesAsSource")]
        [Bindable(false)]
        public bool UseProjectFilesAsSource
        {
            get
            {
                return (bool)this.GetValue(UseProjectFilesAsSourceProperty);
            }
            set
            {
                this.SetValue(UseProjectFilesAsSourceProperty, value);
            }
        }
        #endregion

        #region UseExternalCFcardAsSource

        [DisplayName("Property_UseExternalCFcardAsSource")]
        [Bindable(false)]
        public bool UseExternalCFcardAsSource
        {
            get
            {
                return (bool)this.GetValue(UseExternalCFcardAsSourceProperty);
            }
            set
            {
                this.SetValue(UseExternalCFcardAsSourceProperty, value);
            }
        }
        #endregion

        #endregion


        #region Public methods

        public void OpenFile()
        { }

        public void Play()
        { }

        public void Pause()
        { }

        public void Stop()
        { }

        #endregion


        #region Static Methods

        /// <summary>
        /// Coercion callback for UseExternalCFcardAsSource. For example, if the terminal reports
        /// ExternalMemCardSupport of 1 and false is set, the effective value is true. If support is
        /// 0 or no terminal description is available, the set value is kept as given.
        /// </summary>
        public static object OnCoerceUseExternalCFcardAsSource(DependencyObject dependencyObject, object baseValue)
        {
            ITargetService targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
            if (targetService != null && targetService.CurrentTargetInfo != null && targetService.CurrentTargetInfo.TerminalDescription != null)
            {
                // CastTo<ITerminal> is called only after TerminalDescription has been null-checked
                // above.
                ITerminal terminal = targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
                if (terminal.ExternalMemCardSupport > 0)
                {
                    return true;
                }
            }

            return baseValue;
        }
        #endregion

        #region Private

        #region Fields

        private bool isOpenAvailable;

        #endregion

        #endregion


        #region INotifyPropertyChanged Members

        /// <summary>
        /// Because the interface is implemented explicitly, subscribers must cast to
        /// INotifyPropertyChanged. Handlers are stored in the helper, not in this class.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            [DebuggerStepThrough]
            add { this.notifyPropertyChangedHelper.PropertyChanged += value; }
            [DebuggerStepThrough]
            remove { this.notifyPropertyChangedHelper.PropertyChanged -= value; }
        }

        #endregion


        #region Events

        /// <summary>
        /// Handlers are kept in WPF's routed-event store through AddHandler and RemoveHandler, not
        /// in a delegate field, so they also receive MediaStateChanged events raised by
        /// descendants.
        /// </summary>
        [MappedCFEvent("MediaStateChanged")]
        public event EventHandler MediaStateChanged
        {
            add { this.AddHandler(MediaStateChangedEvent, value); }
            remove { this.RemoveHandler(MediaStateChangedEvent, value); }
        }

        #endregion


        void IHibernation.OnDeactivated()
        {
        }

        void IHibernation.OnActivated()
        {
        }

        void IDisposable.Dispose()
        {
        }

        #region Fields

        #region Dependency Properties

        /// <summary>
        /// Identifiers for the dependency properties; the static constructor assigns each one.
        /// </summary>
        public static readonly DependencyProperty SourceProperty;
        public static readonly DependencyProperty MediaStateProperty;
        public static readonly DependencyProperty DurationProperty;
        public static readonly DependencyProperty PositionProperty;
        public static readonly DependencyProperty IsOpenFileActivatedProperty;
        public static readonly DependencyProperty IsPlayActivatedProperty;
        public static readonly DependencyProperty IsPauseActivatedProperty;
        public static readonly DependencyProperty IsStopActivatedProperty;
        public static readonly DependencyProperty IsSeekingProperty;
        /// <summary>
        /// CanSeekProperty is derived from this key. Anyone holding the key can change CanSeek.
        /// </summary>
        public static readonly DependencyPropertyKey CanSeekPropertyKey;
        public static readonly DependencyProperty CanSeekProperty;
        public static readonly DependencyProperty UseProjectFilesAsSourceProperty;
        public static readonly DependencyProperty UseExternalCFcardAsSourceProperty;
        #endregion

        #region Routed Events

        /// <summary>
        /// Assigned in the static constructor with Bubble routing.
        /// </summary>
        public static readonly RoutedEvent MediaStateChangedEvent;

        #endregion


        /// <summary>
        /// One second, used only as Duration's default value.
        /// </summary>
        private static readonly TimeSpan MinUpdateInterval = new TimeSpan(0, 0, 1);

        /// <summary>
        /// Created once in the instance constructor. IsOpenAvailable and the INotifyPropertyChanged
        /// accessors rely on it being non-null.
        /// </summary>
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;
        #endregion
    }
}
