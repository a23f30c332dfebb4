using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Controls.Symbol;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// Represents a control that takes a bitmapsource object 
    /// and scales it to enable reliable display in this control.
    /// </summary>
    [CloneXaml]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("PreviewMouseUp", "MouseUp")]
    [MappedCFEvent("PreviewMouseDown", "MouseDown")]
    [MappedCFType(typeof(SymbolViewboxCF))]
    [MappedCFProperty("Visibility", "Visible")]
    [ScriptAdapter(typeof(RenderableAdapter))]
    [FillProperty("Fill")]
    [StrokeProperty("Stroke")]
    public class SymbolViewbox : Viewbox, IRenderable, ISymbolViewboxSignature, ISupportsTransparency
    {
        #region dependency properties

        /// <summary>
        /// Identifies the <see cref="Fill"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FillProperty;

        /// <summary>
        /// Identifies the <see cref="Stroke"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty;

        /// <summary>
        /// Identifies the <see cref="StrokeThickness"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty;

        /// <summary>
        /// Identifies the <see cref="SymbolColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SymbolColorProperty;

        /// <summary>
        /// Identifies the <see cref="Foreground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty;

        #endregion

        private RenderableControlHelper renderableControlHelper;
        private bool requiresTransparency;
        private bool forceTransparency;

        #region initialization

        /// <summary>
        /// Initializes static members of the <see cref="SymbolViewbox"/> class.
        /// </summary>
        static SymbolViewbox()
        {
            Brush blackBrush = Brushes.Black;

            // SymbolColor and Fill mirror each other. Setting one copies the same brush instance
            // into the other. That write does not change the value, so no further callback fires
            // and the pair does not loop.
            FrameworkPropertyMetadata propertyMetadata =
               new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender, OnSymbolColorChanged);

            SymbolColorProperty =
               DependencyProperty.Register(
               "SymbolColor",
               typeof(Brush),
               typeof(SymbolViewbox),
               propertyMetadata);

            propertyMetadata =
               new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender, OnFillChanged);

            // Fill shares the identity of Shape.FillProperty, so setters and bindings written for
            // Shape.Fill also apply here.
            FillProperty =
               Shape.FillProperty.AddOwner(typeof(SymbolViewbox), propertyMetadata);

            propertyMetadata =
               new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender);

            // Stroke has no change callback. It is stored only for whatever reads it.
            StrokeProperty =
               Shape.StrokeProperty.AddOwner(typeof(SymbolViewbox), propertyMetadata);

            // The default must be the double 1.0. An int literal would fail registration, because
            // the default value type must match the property type.
            propertyMetadata = new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender);

            StrokeThicknessProperty =
              Shape.StrokeThicknessProperty.AddOwner(typeof(SymbolViewbox), propertyMetadata);

            propertyMetadata = new FrameworkPropertyMetadata(blackBrush, FrameworkPropertyMetadataOptions.AffectsRender);

            // Viewbox is not a Control, so Foreground is added here with a black default.
            ForegroundProperty = Control.ForegroundProperty.AddOwner(typeof(SymbolViewbox), propertyMetadata);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolViewbox"/> class.
        /// </summary>
        public SymbolViewbox()
        {
            // Plain fields, not dependency properties, so they cannot be bound or styled and raise
            // no change notification.
            this.RequiresTransparency = true;
            this.ForceTransparency = false;
        }
        #endregion

        #region ISymbol

        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        /// <value>The fill.</value>
        [IsBindable(BindableTargets.All)]
        public Brush Fill
        {
            get
            {
                return (Brush)GetValue(FillProperty);
            }

            set
            {
                SetValue(FillProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Outline border color.
        /// </summary>
        /// <value>The Outline border color.</value>
        [IsBindable(BindableTargets.All)]
        public Brush Stroke
        {
            get
            {
                return (Brush)GetValue(StrokeProperty);
            }

            set
            {
                SetValue(StrokeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Outline border width.
        /// </summary>
        /// <value>The Outline border width.</value>
        [IsBindable(BindableTargets.All)]
        public double StrokeThickness
        {
            get
            {
                return (double)GetValue(StrokeThicknessProperty);
            }

            set
            {
                SetValue(StrokeThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the symbol.
        /// </summary>
        /// <value>The color of the symbol.</value>
        [Browsable(false)]
        [IsBindable(BindableTargets.All)]
        public Brush SymbolColor
        {
            get
            {
                return (Brush)GetValue(SymbolColorProperty);
            }

            set
            {
                SetValue(SymbolColorProperty, value);
            }
        }

        #endregion ISymbol

        #region ILocalizable

        /// <summary>
        /// Gets or sets the foreground.
        /// </summary>
        /// <value>The foreground.</value>
        public Brush Foreground
        {
            get
            {
                return (Brush)GetValue(ForegroundProperty);
            }

            set
            {
                SetValue(ForegroundProperty, value);
            }
        }

        #endregion ILocalizable

        private static void OnSymbolColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            SymbolViewbox control = dependencyObject as SymbolViewbox;
            if (control != null)
            {
                // Copying SymbolColor into Fill raises OnFillChanged. That copies the same brush
                // back, which changes nothing and stops there.
                control.Fill = control.SymbolColor;
            }
        }

        private static void OnFillChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            SymbolViewbox control = dependencyObject as SymbolViewbox;
            if (control != null)
            {
                control.SymbolColor = control.Fill;
            }
        }

        /// <summary>
        /// Renders this control to a <see cref="System.Windows.Media.Imaging.BitmapSource"/>.
        /// </summary>
        /// <returns>
        /// The rendered <see cref="System.Windows.Media.Imaging.BitmapSource"/>.
        /// </returns>
        protected virtual BitmapSource Render()
        {
            // Delegates to the helper, which is created on first render.
            return this.RenderableControlHelper.Render(this);
        }

        /// <summary>
        /// Gets the renderableControlHelper.
        /// </summary>
        /// <value>The WPF bitmap helper.</value>
        private RenderableControlHelper RenderableControlHelper
        {
            get
            {
                if (this.renderableControlHelper == null)
                {
                    this.renderableControlHelper = new RenderableControlHelper();
                }

                return this.renderableControlHelper;
            }
        }

        #region IRenderable

        /// <summary>
        /// Renders this instance.
        /// </summary>
        /// <returns>The rendered image</returns>
        BitmapSource IRenderable.Render()
        {
            // Forwards to the virtual Render so that derived classes can override what IRenderable
            // produces.
            return Render();
        }

        #endregion

        #region TransparentCommand support

        /// <summary>
        /// Gets or sets a value indicating whether [requires transparency].
        /// </summary>
        /// <value>
        /// <c>true</c> if [requires transparency]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool RequiresTransparency
        {
            get
            {
                return requiresTransparency;
            }

            set
            {
                requiresTransparency = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether [force transparency].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [force transparency]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(true)]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ForceTransparency")]
        public bool ForceTransparency
        {
            get
            {
                return forceTransparency;
            }

            set
            {
                forceTransparency = value;
            }
        }
    }
}
