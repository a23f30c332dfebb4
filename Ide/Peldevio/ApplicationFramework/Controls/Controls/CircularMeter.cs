/*
 * Defines a square, dial-shaped meter control that extends Meter and exposes start and end angles
 * through IArc. The static constructor registers the dependency properties: the angles, three
 * colored value regions with their bounds, scale text rotation, direction, and needle animation
 * flags. It also hooks Width and Height so that a change to either is copied to the other. Region
 * bounds are coerced against the meter's Minimum and Maximum and against their paired bound, but
 * only once the control is initialized. NeedleSize measures the indicator's children with the
 * needle's rotation briefly set to zero, and IndicatorLength and IndicatorWidth read their values
 * from it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities.Features;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Shapes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    // Designer metadata for the control: a help anchor, a default 150 by 150 size, the mapped CF
    // type with two property renames (Visibility to Visible, IsEnabled to Enabled), and four
    // ribbon context view models. The view models are named by assembly-qualified strings, so the
    // compiler does not check those names; a typo only shows up at run time.
    [Core.Controls.Api.Attributes.HelpIDAttribute("objects.html#circular-meter-object")]
    [Core.Controls.Api.ControlMetadataAttribute(typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), DefaultWidth=150, DefaultHeight=150, DisplayName="CircularMeterObject", GroupName="ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter="\uF4C8", Priority=32, IsKeyPanelType=true)]
    [Core.Controls.Api.Mappings.MappedCFTypeAttribute(typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeterCF))]
    [Core.Controls.Api.Mappings.MappedCFPropertyAttribute("Visibility", "Visible")]
    [Core.Controls.Api.Mappings.MappedCFPropertyAttribute("IsEnabled", "Enabled")]
    [Peldevio.ApplicationFramework.Attributes.RibbonDefaultContextAttribute("General")]
    [Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AngularViewModel, ControlsIde", SortOrder=1)]
    [Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.RegionViewModel, ControlsIde", SortOrder=2)]
    [Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.ValueScaleViewModel, ControlsIde", SortOrder=3)]
    [Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Meter.CircularMeterAnimationViewModel, ControlsIde", SortOrder=6)]
    public class CircularMeter : Peldevio.ApplicationFramework.Controls.Controls.Meter, Peldevio.ApplicationFramework.Interfaces.IArc
    {
        ///<summary>
        /// The DependencyProperty for the StartAngle property.
        /// Flags:              None
        /// Default Value:      0
        ///</summary>
        public static readonly System.Windows.DependencyProperty StartAngleProperty;

        ///<summary>
        /// The DependencyProperty for the EndAngle property.
        /// Flags:              None
        /// Default Value:      0
        ///</summary>
        public static readonly System.Windows.DependencyProperty EndAngleProperty;

        ///<summary>
        /// The DependencyProperty for the MeterAppearance property.
        /// Flags:              None
        /// Default Value:      MeterAppearanceStyleOptions.Style0
        ///</summary>
        public static readonly System.Windows.DependencyProperty MeterAppearanceProperty;

        ///<summary>
        /// The DependencyProperty for the LowRegionColor property.
        /// Flags:              None
        /// Default Value:      Brushes.Green
        ///</summary>
        public static readonly System.Windows.DependencyProperty LowRegionColorProperty;

        ///<summary>
        /// The DependencyProperty for the LowRegionMinimum property.
        /// Flags:              None
        /// Default Value:      0
        ///</summary>
        public static readonly System.Windows.DependencyProperty LowRegionMinimumProperty;

        ///<summary>
        /// The DependencyProperty for the LowRegionMaximum property.
        /// Flags:              None
        /// Default Value:      37
        ///</summary>
        public static readonly System.Windows.DependencyProperty LowRegionMaximumProperty;

        ///<summary>
        /// The DependencyProperty for the MediumRegionColor property.
        /// Flags:              None
        /// Default Value:      Brushes.Yellow
        ///</summary>
        public static readonly System.Windows.DependencyProperty MediumRegionColorProperty;

        ///<summary>
        /// The DependencyProperty for the MediumRegionMaximum property.
        /// Flags:              None
        /// Default Value:      0
        ///</summary>
        public static readonly System.Windows.DependencyProperty MediumRegionMaximumProperty;

        ///<summary>
        /// The DependencyProperty for the MediumRegionMinimum property.
        /// Flags:              None
        /// Default Value:      0
        ///</summary>
        public static readonly System.Windows.DependencyProperty MediumRegionMinimumProperty;

        ///<summary>
        /// The DependencyProperty for the HighRegionColor property.
        /// Flags:              None
        /// Default Value:      Brushes.Red
        ///</summary>
        public static readonly System.Windows.DependencyProperty HighRegionColorProperty;

        ///<summary>
        /// The DependencyProperty for the HighRegionMinimum property.
        /// Flags:              None
        /// Default Value:      38
        ///</summary>
        public static readonly System.Windows.DependencyProperty HighRegionMinimumProperty;

        ///<summary>
        /// The DependencyProperty for the HighRegionMaximum property.
        /// Flags:              None
        /// Default Value:      0
        ///</summary>
        public static readonly System.Windows.DependencyProperty HighRegionMaximumProperty;

        ///<summary>
        /// The DependencyProperty for the ScaleTextRotation property.
        /// Flags:              None
        /// Default Value:      TickRotation.RotatedLeft
        ///</summary>
        public static readonly System.Windows.DependencyProperty ScaleTextRotationProperty;

        ///<summary>
        /// The DependencyProperty for the Clockwise property.
        /// Flags:              None
        /// Default Value:      true
        ///</summary>
        public static readonly System.Windows.DependencyProperty ClockwiseProperty;

        ///<summary>
        /// The DependencyProperty for the NeedleAnimation property.
        /// Flags:              None
        /// Default Value:      false
        ///</summary>
        public static readonly System.Windows.DependencyProperty NeedleAnimationProperty;

        ///<summary>
        /// The DependencyProperty for the ShortestPathAnimation property.
        /// Flags:              None
        /// Default Value:      false
        ///</summary>
        public static readonly System.Windows.DependencyProperty ShortestPathAnimationProperty;

        ///<summary>
        /// The DependencyProperty for the NeedleOscillations property.
        /// Flags:              None
        /// Default Value:      false
        ///</summary>
        public static readonly System.Windows.DependencyProperty NeedleOscillationsProperty;

        ///<summary>
        /// The DependencyProperty for the NeedleAppearance property.
        /// Flags:              None
        /// Default Value:      String.Empty
        ///</summary>
        public static readonly System.Windows.DependencyProperty NeedleAppearanceProperty;

        /// <summary>
        /// Initializes static members of the <see cref="CircularMeter"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.UsageReview", "CA2210:AssembliesShouldHaveValidStrongNames", Justification="<Ausstehend>")]
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification="<Ausstehend>")]
        static CircularMeter()
        {
            // Makes WPF look up this control's theme style under its own type instead of
            // inheriting the Meter style key.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter)));
            // The control stays square because each size change is mirrored to the other
            // dimension. For example, setting Width to 200 makes OnWidthChanged set Height to 200.
            // OnHeightChanged then sets Width to 200, which is unchanged, so WPF raises no further
            // callback and the chain stops.
            FrameworkElement.HeightProperty.OverrideMetadata(typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnHeightChanged)));
            FrameworkElement.WidthProperty.OverrideMetadata(typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnWidthChanged)));

            // Joins the existing Arc StartAngle property instead of registering a new one, so the
            // value shares Arc's property identity. The default value is read from Arc's own
            // default metadata rather than written here.
            StartAngleProperty = Arc.StartAngleProperty.AddOwner(typeof(Meter), new FrameworkPropertyMetadata(Arc.StartAngleProperty.DefaultMetadata.DefaultValue));
            
            // Same sharing as StartAngle, with Arc's EndAngle default value carried over.
            EndAngleProperty = Arc.EndAngleProperty.AddOwner(typeof(Meter), new FrameworkPropertyMetadata(Arc.EndAngleProperty.DefaultMetadata.DefaultValue));
            
            // The appearance style starts at Style0. No change callback is attached, so whatever
            // reacts to a new value must do so through the template or bindings.
            MeterAppearanceProperty = DependencyProperty.Register("MeterAppearance", typeof(MeterAppearanceStyleOptions), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(MeterAppearanceStyleOptions.Style0, FrameworkPropertyMetadataOptions.None));
            
            // The region brushes default to green, yellow and red for low, medium and high.
            LowRegionColorProperty = DependencyProperty.Register("LowRegionColor", typeof(Brush), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(Brushes.Green, FrameworkPropertyMetadataOptions.None));
            
            // Each numeric region bound gets a coerce callback, which runs whenever this property
            // is set. At that moment it reads the paired bound's current value and clamps against
            // it. The low region defaults to 0 through 37.
            LowRegionMinimumProperty = DependencyProperty.Register("LowRegionMinimum", typeof(double), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback(CoerceLowRegionMinimum)));
            
            // The low region's upper bound defaults to 37. Its coercion keeps it no higher than
            // Maximum and no lower than LowRegionMinimum.
            LowRegionMaximumProperty = DependencyProperty.Register("LowRegionMaximum", typeof(double), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(37.0, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback(CoerceLowRegionMaximum)));
            
            MediumRegionColorProperty = DependencyProperty.Register("MediumRegionColor", typeof(Brush), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(Brushes.Yellow, FrameworkPropertyMetadataOptions.None));
            
            // The medium bounds both default to 0, so the medium region starts with zero width
            // until values are assigned.
            MediumRegionMaximumProperty = DependencyProperty.Register("MediumRegionMaximum", typeof(double), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback(CoerceMediumRegionMaximum)));
            
            MediumRegionMinimumProperty = DependencyProperty.Register("MediumRegionMinimum", typeof(double), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback(CoerceMediumRegionMinimum)));
            
            HighRegionColorProperty = DependencyProperty.Register("HighRegionColor", typeof(Brush), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(Brushes.Red, FrameworkPropertyMetadataOptions.None));
            
            // The high region's lower bound defaults to 38, one above the low region's default
            // upper bound. Its paired upper bound defaults to 0.
            HighRegionMinimumProperty = DependencyProperty.Register("HighRegionMinimum", typeof(double), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(38.0, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback(CoerceHighRegionMinimum)));
            
            HighRegionMaximumProperty = DependencyProperty.Register("HighRegionMaximum", typeof(double), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback(CoerceHighRegionMaximum)));
            
            ScaleTextRotationProperty = DependencyProperty.Register("ScaleTextRotation", typeof(TickRotation), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(TickRotation.RotatedLeft, FrameworkPropertyMetadataOptions.None));
            
            ClockwiseProperty = DependencyProperty.Register("Clockwise", typeof(bool), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));
            
            // The needle animation flags and NeedleAppearance are registered with plain metadata,
            // with no options, callbacks or coercion.
            NeedleAnimationProperty = DependencyProperty.Register("NeedleAnimation", typeof(bool), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(false));

            ShortestPathAnimationProperty = DependencyProperty.Register("ShortestPathAnimation", typeof(bool), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(false));

            NeedleOscillationsProperty = DependencyProperty.Register("NeedleOscillations", typeof(bool), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(false));

            // NeedleAppearance defaults to an empty string rather than null.
            NeedleAppearanceProperty = DependencyProperty.Register("NeedleAppearance", typeof(string), typeof(Peldevio.ApplicationFramework.Controls.Controls.CircularMeter), new FrameworkPropertyMetadata(String.Empty));
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CircularMeter"/> class.
        /// </summary>
        public CircularMeter()
        {
            this.SetDefaultStyle();
        }
        
        /// <summary>
        /// Gets or sets the start angle.
        /// </summary>
        [IsBindable(BindableTargets.External)]
        [DisplayName("Property_StartAngle")]
        public double StartAngle
        {
            get
            {
                // Reads through the property shared with Arc. A value written here, through the
                // IArc interface, or directly by dependency property identifier ends up in the
                // same store.
                return (double)this.GetValue(StartAngleProperty);
            }
            set
            {
                this.SetValue(StartAngleProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the end angle.
        /// </summary>
        [IsBindable(BindableTargets.External)]
        [DisplayName("Property_EndAngle")]
        public double EndAngle
        {
            get
            {
                return (double)this.GetValue(EndAngleProperty);
            }
            set
            {
                this.SetValue(EndAngleProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the appearance of the Meter.
        /// </summary>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_MeterAppearance")]
        public MeterAppearanceStyleOptions MeterAppearance
        {
            get
            {
                return (MeterAppearanceStyleOptions)this.GetValue(MeterAppearanceProperty);
            }
            set
            {
                this.SetValue(MeterAppearanceProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the color of frist region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_LowRegionColor")]
        [IsBindable(BindableTargets.External)]
        public Brush LowRegionColor
        {
            get
            {
                return (Brush)this.GetValue(LowRegionColorProperty);
            }
            set
            {
                this.SetValue(LowRegionColorProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the lower border of first region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_LowRegionMinimum")]
        [IsBindable(BindableTargets.External)]
        public double LowRegionMinimum
        {
            get
            {
                // The value returned here is already coerced: if it was set after initialization,
                // it lies between Minimum and LowRegionMaximum, subject to the ordering rules in
                // CoerceRegionMinimum.
                return (double)this.GetValue(LowRegionMinimumProperty);
            }
            set
            {
                this.SetValue(LowRegionMinimumProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the upper border of first region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_LowRegionMaximum")]
        [IsBindable(BindableTargets.External)]
        public double LowRegionMaximum
        {
            get
            {
                // The value returned here is already coerced against Maximum and LowRegionMinimum
                // if it was set after initialization.
                return (double)this.GetValue(LowRegionMaximumProperty);
            }
            set
            {
                this.SetValue(LowRegionMaximumProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the color of second region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_MediumRegionColor")]
        [IsBindable(BindableTargets.External)]
        public Brush MediumRegionColor
        {
            get
            {
                return (Brush)this.GetValue(MediumRegionColorProperty);
            }
            set
            {
                this.SetValue(MediumRegionColorProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the upper border of second region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_MediumRegionMaximum")]
        [IsBindable(BindableTargets.External)]
        public double MediumRegionMaximum
        {
            get
            {
                // The medium bounds pair with each other: MediumRegionMaximum is clamped against
                // MediumRegionMinimum, and the other way round.
                return (double)this.GetValue(MediumRegionMaximumProperty);
            }
            set
            {
                this.SetValue(MediumRegionMaximumProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the lower border of second region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_MediumRegionMinimum")]
        [IsBindable(BindableTargets.External)]
        public double MediumRegionMinimum
        {
            get
            {
                return (double)this.GetValue(MediumRegionMinimumProperty);
            }
            set
            {
                this.SetValue(MediumRegionMinimumProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the color of third region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_HighRegionColor")]
        [IsBindable(BindableTargets.External)]
        public Brush HighRegionColor
        {
            get
            {
                return (Brush)this.GetValue(HighRegionColorProperty);
            }
            set
            {
                this.SetValue(HighRegionColorProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the lower border of third region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_HighRegionMinimum")]
        [IsBindable(BindableTargets.External)]
        public double HighRegionMinimum
        {
            get
            {
                // The high bounds pair with each other in the same way as the low and medium
                // bounds.
                return (double)this.GetValue(HighRegionMinimumProperty);
            }
            set
            {
                this.SetValue(HighRegionMinimumProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the upper border of third region.
        /// </summary>
        [Category("PropertyCategory_Region")]
        [DisplayName("Property_HighRegionMaximum")]
        [IsBindable(BindableTargets.External)]
        public double HighRegionMaximum
        {
            get
            {
                return (double)this.GetValue(HighRegionMaximumProperty);
            }
            set
            {
                this.SetValue(HighRegionMaximumProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets text rotation in meter scale.
        /// </summary>
        [DisplayName("Property_ScaleTextRotation")]
        public TickRotation ScaleTextRotation
        {
            get
            {
                return (TickRotation)this.GetValue(ScaleTextRotationProperty);
            }
            set
            {
                this.SetValue(ScaleTextRotationProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets a direction.
        /// </summary>
        [Category("PropertyCategory_Appearance")]
        [IsBindable(BindableTargets.External)]
        [DisplayName("Property_Clockwise")]
        public bool Clockwise
        {
            get
            {
                // Clockwise defaults to true. This class has no code that reads it, so it only
                // takes effect where the template or other code consumes it.
                return (bool)this.GetValue(ClockwiseProperty);
            }
            set
            {
                this.SetValue(ClockwiseProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets animation of the needle.
        /// </summary>
        [IsBindable(BindableTargets.Internal)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_NeedleAnimation")]
        public bool NeedleAnimation
        {
            get
            {
                // Marked as internally bindable and hidden from editor browsing. Like the other
                // needle flags, this class only stores it.
                return (bool)this.GetValue(NeedleAnimationProperty);
            }
            set
            {
                this.SetValue(NeedleAnimationProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets oscillation of the needle.
        /// </summary>
        [IsBindable(BindableTargets.Internal)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_NeedleOscillations")]
        public bool NeedleOscillations
        {
            get
            {
                return (bool)this.GetValue(NeedleOscillationsProperty);
            }
            set
            {
                this.SetValue(NeedleOscillationsProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets path animation of the needle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ShortestPathAnimation")]
        public bool ShortestPathAnimation
        {
            get
            {
                // Has no IsBindable attribute, unlike the other needle flags; it is a plain stored
                // flag.
                return (bool)this.GetValue(ShortestPathAnimationProperty);
            }
            set
            {
                this.SetValue(ShortestPathAnimationProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the needle appearance.
        /// </summary>
        [IsBindable(BindableTargets.Internal)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.NeedleAppearanceEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [BrowsableOnFeature(typeof(AnimatedNeedleFeature), true, false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_NeedleAppearance")]
        public string NeedleAppearance
        {
            get
            {
                // Shown in the property grid only when the animated-needle feature allows it, per
                // BrowsableOnFeature, and edited through the named external editor type.
                return (string)this.GetValue(NeedleAppearanceProperty);
            }
            set
            {
                this.SetValue(NeedleAppearanceProperty, value);
            }
        }

        // Measures the indicator's children in this control's coordinate space while the needle is
        // unrotated. It returns the size of the union of their bounds, or a zero size if measuring
        // is not possible.
        private Size NeedleSize
        {
            get
            {
                // This zero size is what the getter returns when there is no panel to measure.
                Size size = new Size(0, 0);
                RotateTransform rotateTransform = null;
                double renderTransformAngle = 0;
                try
                {   
                    // Only a Panel is measured. Any other content, or no indicator at all, gives a
                    // zero size.
                    Panel panel = this.InnerIndicator as Panel;
                    if (panel == null)
                    {
                        return size;
                    }
                    
                    // If the panel's render transform yields a RotateTransform, its angle is saved
                    // and set to zero before measuring. Without this, the bounds would be those of
                    // the rotated needle: a 10 by 80 needle turned 90 degrees would measure about
                    // 80 by 10, swapping length and width.
                    rotateTransform = ElementHelper.FindTransform<RotateTransform>(panel.RenderTransform);
                    if (rotateTransform != null)
                    {
                        renderTransformAngle = rotateTransform.Angle;
                        rotateTransform.Angle = 0;
                    }
                    
                    // Rect.Empty marks that nothing has been measured yet. The first child's
                    // bounds replace it, and later ones are unioned in. If the panel has no
                    // children, the result is Rect.Empty's size, which is Size.Empty with
                    // negative-infinity dimensions, not zero.
                    Rect rect = Rect.Empty;
                    // The loop variable's type casts every child to FrameworkElement. A child of
                    // another type throws here, and the catch block below turns that into a zero
                    // size.
                    foreach (FrameworkElement child in panel.Children)
                    {
                        // Maps the child's local render rectangle up to this control and takes the
                        // axis-aligned box around it. TransformToAncestor throws if the child is
                        // not a visual descendant of this control, for example before the template
                        // is applied; that case also ends in the catch block.
                        Rect bounds = child.TransformToAncestor(this).TransformBounds(new Rect(child.RenderSize));

                        if (rect == Rect.Empty)
                        {
                            rect = bounds;
                        }
                        else
                        {
                            rect.Union(bounds);
                        }
                    }

                    // Puts the saved rotation back so the needle appears at its indicated angle
                    // again after measuring.
                    if (rotateTransform != null)
                    {
                        rotateTransform.Angle = renderTransformAngle;
                    }

                    // For example, children spanning 12 by 60 and 8 by 70 device-independent
                    // pixels, anchored at the same top-left corner, give a 12 by 70 size.
                    return rect.Size;
                }
                catch (Exception)
                {
                    // Restores the rotation on failure too. Otherwise an exception partway through
                    // would leave the needle drawn at angle zero.
                    if (rotateTransform != null)
                    {
                        rotateTransform.Angle = renderTransformAngle;
                    }

                    // Any failure while measuring, such as a bad child type or a child not in the
                    // visual tree, reports a zero size instead of throwing to the caller.
                    return new Size(0, 0);
                }
            }
            // Setting this property has no effect; the value is computed each time it is read.
            set 
            { 
                // do nothing
            }
        }

        /// <summary>
        /// Gets the indicator length, including the constant and the current indication.
        /// </summary>
        [Browsable(false)]
        public double IndicatorLength
        {
            // The needle's length is the height of its unrotated bounds. A needle measured at 12
            // by 70 reports 70 here. Each read measures again, temporarily rotating and restoring
            // the needle.
            get { return this.NeedleSize.Height; }
            // Assignments are ignored, so setting this from a binding or serializer changes
            // nothing.
            set
            {
                // we don't have to do anything because this property is readonly
            }
        }
        
        /// <summary>
        /// Gets the indicator width, the thickness of the ellipse.
        /// </summary>
        [Browsable(false)]
        public double IndicatorWidth
        {
            // The width of the same unrotated bounds, for example 12 for a needle measured at 12
            // by 70. Like IndicatorLength, it measures again on each read.
            get { return this.NeedleSize.Width; }
            set
            {
                // we don't have to do anything because this property is readonly
            }
        }
        
        // Unwraps the indicator: if m_Indicator is a ContentControl, its Content is returned when
        // that is a FrameworkElement. In every other case, including m_Indicator being null, the
        // result is null.
        private FrameworkElement InnerIndicator
        {
            get
            {
                ContentControl contentControl = this.m_Indicator as ContentControl;
                if (contentControl == null)
                {
                    return null;
                }

                return contentControl.Content as FrameworkElement;
            }
        }
        
        private static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A direct cast is safe here because the override in the static constructor registers
            // this callback only for CircularMeter.
            CircularMeter meter = (CircularMeter) d;
            // Copies Width to Height. This write re-enters OnHeightChanged, which stops once the
            // two values match.
            meter.Height = meter.Width;
        }

        private static void OnHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CircularMeter meter = (CircularMeter)d;
            // The mirror of OnWidthChanged: Height is copied to Width.
            meter.Width = meter.Height;
        }

        private static object CoerceLowRegionMaximum(DependencyObject d, object baseValue)
        {
            CircularMeter meter = (CircularMeter)d;
            // Clamps the low region's upper bound against the meter's Maximum and the current
            // LowRegionMinimum.
            return meter.CoerceRegionMaximum((double)baseValue, meter.LowRegionMinimum);
        }

        private static object CoerceLowRegionMinimum(DependencyObject d, object baseValue)
        {
            CircularMeter meter = (CircularMeter)d;
            // Clamps the low region's lower bound against the meter's Minimum and the current
            // LowRegionMaximum.
            return meter.CoerceRegionMinimum((double)baseValue, meter.LowRegionMaximum);
        }

        private static object CoerceMediumRegionMinimum(DependencyObject d, object baseValue)
        {
            CircularMeter meter = (CircularMeter)d;
            // The medium region's lower bound is checked against the meter's Minimum and
            // MediumRegionMaximum.
            return meter.CoerceRegionMinimum((double)baseValue, meter.MediumRegionMaximum);
        }

        private static object CoerceMediumRegionMaximum(DependencyObject d, object baseValue)
        {
            CircularMeter meter = (CircularMeter)d;
            // The medium region's upper bound is checked against the meter's Maximum and
            // MediumRegionMinimum.
            return meter.CoerceRegionMaximum((double)baseValue, meter.MediumRegionMinimum);
        }

        private static object CoerceHighRegionMaximum(DependencyObject d, object baseValue)
        {
            CircularMeter meter = (CircularMeter)d;
            // The high region's upper bound is checked against the meter's Maximum and
            // HighRegionMinimum.
            return meter.CoerceRegionMaximum((double)baseValue, meter.HighRegionMinimum);
        }

        private static object CoerceHighRegionMinimum(DependencyObject d, object baseValue)
        {
            CircularMeter meter = (CircularMeter)d;
            // The high region's lower bound is checked against the meter's Minimum and
            // HighRegionMaximum.
            return meter.CoerceRegionMinimum((double)baseValue, meter.HighRegionMaximum);
        }

        // Keeps a region's lower bound at or above the meter's Minimum and at or below
        // borderValue, the region's own upper bound. The Minimum check runs first and returns
        // immediately. So with Minimum 0 and borderValue -10, a value of -20 becomes 0, which is
        // above the border.
        private double CoerceRegionMinimum(double baseValue, double borderValue)
        {
            // Before initialization completes, while properties may still be arriving in any
            // order, values pass through unchanged. Clamping at that point would compare against
            // Minimum, Maximum or a partner bound that may not be set yet.
            if (!this.IsInitialized)
            {
                return baseValue;
            }

            if (baseValue < this.Minimum)
            {
                return this.Minimum;
            }
            
            // With Minimum 0 and a region upper bound of 37: setting 50 gives 37, setting -5 gives
            // 0, and setting 10 stays 10.
            if (baseValue > borderValue)
            {
                return borderValue;
            }

            return baseValue;
        }
        
        // Keeps a region's upper bound at or below the meter's Maximum and at or above
        // borderValue, the region's own lower bound. The Maximum check runs first, so a border
        // above Maximum does not raise the result past Maximum.
        private double CoerceRegionMaximum(double baseValue, double borderValue)
        {
            // Before initialization, values pass through unchanged, for the same reason as in
            // CoerceRegionMinimum.
            if (!this.IsInitialized)
            {
                return baseValue;
            }

            if (baseValue > this.Maximum)
            {
                return this.Maximum;
            }

            // With Maximum 100 and a region lower bound of 0: setting 120 gives 100, setting -3
            // gives 0, and setting 37 stays 37.
            if (baseValue < borderValue)
            {
                return borderValue;
            }

            return baseValue;
        }

        #region Explicit interface implementations
        // Forwards the interface angles to the public properties, so code working through IArc
        // reads and writes the same dependency property values as direct callers.
        double IArc.StartAngle
        {
            get => StartAngle;
            set => StartAngle = value;
        }
        double IArc.EndAngle
        {
            get => EndAngle;
            set => EndAngle = value;
        }
        #endregion
    }
}
