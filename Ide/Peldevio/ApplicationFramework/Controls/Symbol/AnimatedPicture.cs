/*
 * Plays a multi-frame picture by swapping the inherited Source on a background-priority
 * DispatcherTimer. Three inputs drive the timer through AnimationSwitch: the IsAnimationEnabled
 * property, visibility changes and hibernation activation. All three are ignored in design mode.
 * On each tick, OnDraw loads the frames on first use, shows the current frame and sets the timer
 * interval to that frame's delay before advancing. An empty frame list marks a picture that cannot
 * animate and stops the timer, and Refresh clears the list so the next tick loads it again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Windows.Threading;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Core.Controls.Api.Platform;
using Core.Controls.Api.Lifecycle;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Attributes;
using Picture = Peldevio.ApplicationFramework.Controls.Symbol.Picture;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    [ControlMetadata(typeof(AnimatedPicture), DisplayName = "AnimatedGIFObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\uf454",
        DefaultHeight = 100, DefaultWidth = 100, IsKeyPanelType = true, Priority = 22)]
    [HelpID("objects.html#animated-gif-object")]
    [MappedCFType(typeof(AnimatedPictureCF))]
    [DefaultProperty("IsAnimationEnabled")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DataSourceSelectorSecurityViewModel, ControlsIde", SortOrder = 2)]
    [SymbolPickerState(IsSupportingBrowseFile = true)]
    public class AnimatedPicture : Picture, IAnimatedSymbol, IHibernation
    {
        /// <summary>
        /// Defaults to true; every change is passed on to AnimationSwitch by
        /// OnIsAnimationEnabledPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsAnimationEnabledProperty;
        #region Variables

        private AnimatedGifHelper animatedGifHelper;
        /// <summary>
        /// Each tick runs OnDraw; the interval starts at half a second and is then replaced by each
        /// shown frame's delay.
        /// </summary>
        private readonly DispatcherTimer animationTimer;
        /// <summary>
        /// Null means not loaded yet, an empty list means the symbol cannot be animated, and any
        /// other list holds the frames in display order.
        /// </summary>
        private IList<FrameInfo> animationFrames;
        /// <summary>
        /// Index of the next frame to show; it can run one past the last frame, and OnDraw wraps it
        /// back to zero before using it.
        /// </summary>
        private int frameIndex;

        #endregion

        #region Constructors

        static AnimatedPicture()
        {
            var metadata = new FrameworkPropertyMetadata(true, OnIsAnimationEnabledPropertyChanged);
            IsAnimationEnabledProperty = DependencyProperty.Register("IsAnimationEnabled", typeof(bool), typeof(AnimatedPicture), metadata);
        }

        public AnimatedPicture()
        {
            // Background priority keeps frame ticks behind input, layout and rendering work on the
            // UI dispatcher.
            this.animationTimer = new DispatcherTimer(DispatcherPriority.Background);
            this.animationTimer.Tick += this.OnDraw;

            this.IsVisibleChanged += this.OnIsVisibleChanged;
            // The first tick comes after half a second; later ticks use the delay of the frame
            // shown last.
            this.animationTimer.Interval = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Properties

        [Browsable(true)]
        [DefaultValue(true)]
        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_IsAnimationEnabled")]
        [IsBindable(BindableTargets.Value)]
        [PeldevioPropertyEditor( "Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]

        public bool IsAnimationEnabled
        {
            get { return (bool) this.GetValue(IsAnimationEnabledProperty); }
            set { this.SetValue(IsAnimationEnabledProperty, value); }
        }
        [IsBindable(BindableTargets.Value)]
        [PeldevioPropertyEditor( "Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.AnimatedPictureEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public override string SymbolName
        {
            get
            {
                return base.SymbolName;
            }

            set
            {
                base.SymbolName = value;
            }
        }
        #endregion

        /// <summary>
        /// Starting does not check IsAnimationEnabled or visibility, because OnDraw stops the timer
        /// on its first tick if either is false.
        /// </summary>
        private void AnimationSwitch(bool isEnabled)
        {
            // In the designer the timer is never started or stopped, so the picture keeps its
            // static source.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if (isEnabled)
            {
                this.animationTimer.Start();
            }
            else
            {
                this.animationTimer.Stop();
                // Stopping also rewinds to the first frame, so the stopped picture and any later
                // start show frame zero.
                this.ResetTimer();        
            }
        }

        /// <summary>
        /// frameIndex is left as it is here; if the reloaded list is shorter, OnDraw wraps the
        /// index to zero.
        /// </summary>
        protected override void Refresh()
        {
            base.Refresh();

            // remove loaded animation after refreshing image sourc
            this.animationFrames = null;
        }

        private void ResetTimer()
        {
            // Nothing to do at index zero, which also covers a picture that has never drawn a
            // frame.
            if (this.frameIndex == 0)
            {
                return; 
            }

            this.frameIndex = 0;

            // After Refresh the frames are null, so only the index is rewound and the source is
            // left to the base refresh.
            if (this.animationFrames == null)
            {
                return;
            }

            var frame = this.animationFrames[this.frameIndex];
            this.Source = frame.Image;
        }

        /// <summary>
        /// Example with three frames: indices 0, 1 and 2 are shown in turn and the index then
        /// becomes 3. On the next tick 3 &gt; 2 sends it back to 0, so the loop repeats.
        /// </summary>
        private void OnDraw(object sender, EventArgs e)
        {
            // Visibility and activation can start the timer while animation is disabled; this
            // check stops it again on the first tick.
            if (!this.IsAnimationEnabled || !this.IsVisible)
            {
                this.animationTimer.Stop();
                return;
            }

            // No animation frames loaded.
            if (this.animationFrames == null)
            {
                // Frames are loaded only on a tick, so a picture that never animates never reads
                // its symbol stream for frames.
                this.LoadAndComposeBitmapFrames();
            }

            // Animation not supported.
            if (this.animationFrames.Count == 0)
            {
                this.animationTimer.Stop();
                return;
            }

            // Reset frame index if end is reached.
            if (this.frameIndex > this.animationFrames.Count - 1)
            {
                // This also covers a reloaded frame list that is shorter than the previous one.
                this.frameIndex = 0;
            }

            var frame = this.animationFrames[this.frameIndex];

            this.Source = frame.Image;

            // The delay of the frame just shown sets the wait until the next frame; the interval
            // is written only when it differs.
            if (this.animationTimer.Interval != frame.Delay)
            {
                this.animationTimer.Interval = frame.Delay;
            }

            this.frameIndex++;
        }

        private void LoadAndComposeBitmapFrames()
        {
            var symbolStream = SymbolService.GetSymbolStream(this.SymbolName);

            // An unsupported stream gets an empty, non-null list, so OnDraw stops the timer
            // instead of trying to load again on every tick.
            if (!AnimatedGifHelper.IsSupported(symbolStream))
            {
                this.animationFrames = new List<FrameInfo>();
                return;
            }

            this.animationFrames = this.GifHelper.GetComposedBitmapFrames(symbolStream, this.SymbolName);
        }

        /// <summary>
        /// Created on first use and reused for every later load.
        /// </summary>
        private AnimatedGifHelper GifHelper
        {
            get
            {
                if (this.animatedGifHelper == null)
                {
                    this.animatedGifHelper = new AnimatedGifHelper();
                }

                return this.animatedGifHelper;
            }
        }

        #region DependencyProperty change events

        private static void OnIsAnimationEnabledPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var picture = (AnimatedPicture)obj;

            picture.AnimationSwitch((bool)args.NewValue);
        }

        #endregion

        #region IAnimatedSymbol implementation

        bool IAnimatedSymbol.IsAnimated
        {
            get
            {
                return true;
            }
        }
        
        #endregion

        /// <summary>
        /// Animates only while shown, as activation and deactivation do.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible starts the timer; becoming hidden stops it and rewinds to the first
            // frame.
            this.AnimationSwitch((bool)e.NewValue);
        }

        #region IHibernation implementation

        /// <summary>
        /// Stops the timer and rewinds to the first frame.
        /// </summary>
        public void OnDeactivated()
        {
            this.AnimationSwitch(false);
        }

        /// <summary>
        /// Restarts the timer; OnDraw stops it again on the first tick if animation is disabled or
        /// the picture is hidden.
        /// </summary>
        public void OnActivated()
        {
            this.AnimationSwitch(true);
        }

        #endregion
    }
}
