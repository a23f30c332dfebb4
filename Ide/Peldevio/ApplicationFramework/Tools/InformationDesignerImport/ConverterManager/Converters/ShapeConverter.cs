namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using Core.Api.Service;
    using Core.Api.Utilities;

    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Class ShapeConverter.
    /// Implements the <see cref="Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.GraphicsControlConverter" />
    /// </summary>
    /// <seealso cref="Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.GraphicsControlConverter" />
    public class ShapeConverter : GraphicsControlConverter
    {
        /// <summary>
        /// The information designer import service
        /// </summary>
        private readonly ILazy<IInformationDesignerImportService> informationDesignerImportService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeConverter" /> class.
        /// </summary>
        public ShapeConverter()
            : this(ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeConverter" /> class.
        /// </summary>
        /// <param name="informationDesignerImportService">The information designer import service.</param>
        public ShapeConverter(ILazy<IInformationDesignerImportService> informationDesignerImportService)
        {
            this.informationDesignerImportService = informationDesignerImportService;
        }

        /// <summary>
        /// Additional properties which are not part of the property mapping,
        /// or can not be readed from the IPropertyMapper have to set in this method.
        /// </summary>
        /// <param name="control">The control.</param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            // Stroke is set before the base call, which continues with the remaining properties
            // such as fill.
            this.SetStrokeAppearance();
            base.SetAdditionalProperties(control);
        }

        /// <summary>
        /// Sets the filling color.
        /// </summary>
        protected override void SetFillColor()
        {
            // A click-through shape keeps its stroke but loses its fill brush, so the area inside
            // it draws nothing.
            var clickThrough = this.GetValueAsBool("ClickThrough");

            if (!clickThrough)
            {
                base.SetFillColor();
            }
            else
            {
                var appearanceAdapter = ConversionHelper.GetAppearanceAdapter(this.ConvertedControl);

                var defaultFillInfo = appearanceAdapter.DefaultFillInfo;

                // With no default fill info there is nothing to clear, and the control stays as
                // created.
                if (defaultFillInfo == null)
                {
                    return;
                }

                // The fill info is changed and then assigned back, so the adapter gets the
                // modified value through its setter.
                defaultFillInfo.Brush = null;

                appearanceAdapter.DefaultFillInfo = defaultFillInfo;
            }
        }

        /// <summary>
        /// Gets the string stroke color constant.
        /// </summary>
        /// <value>The string stroke color constant.</value>
        protected virtual string StrokeColorConstant => "LineColor";

        /// <summary>
        /// The stroke colour key of the ADP shapes, beside their StrokeWidth and StrokeType.
        /// </summary>
        protected const string StrokeColor = "StrokeColor";

        /// <summary>
        /// Sets the appearance of the stroke.
        /// </summary>
        protected virtual void SetStrokeAppearance()
        {
            // The monochrome flag of the source panel is passed on when reading the stroke colour
            // value.
            var monochrome = this.informationDesignerImportService.Value.SourcePanelIsMonochrome;
            var brushIndex = this.GetValue("DefaultStyle", false);

            // The colour property name comes from the overridable StrokeColorConstant, so derived
            // converters can read a different colour tag.
            ConversionHelper.SetStrokeAppearance(this.ConvertedControl, this.GetValueAsInt(this.StrokeColorConstant, monochrome), brushIndex);
        }

        /// <summary>
        /// Gets a dependency property used to set background color of an element
        /// </summary>
        public override DependencyProperty BackgroundColorDependencyProperty => Shape.FillProperty;

        /// <summary>
        /// Gets a dependency property used to set foreground color of an element
        /// </summary>
        public override DependencyProperty ForegroundColorDependencyProperty => Shape.StrokeProperty;
    }
}
