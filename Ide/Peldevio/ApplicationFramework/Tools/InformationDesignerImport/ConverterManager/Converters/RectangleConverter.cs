namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Windows;

    using Peldevio.ApplicationFramework.Controls.Controls;

    /// <summary>
    /// Converts the GrRectangle control to a CFC RectangleControl.
    /// </summary>
    [ElementConverter("GrRectangle")]
    public class RectangleConverter : ShapeAreaConverter
    {
        /// <summary>
        /// Creates the control to convert to.
        /// </summary>
        /// <returns>
        /// Returns a new control of the desired type. 
        /// </returns>
        protected override UIElement CreateControl()
        {
            // Fill and stroke start as null so only what the source element configures appears;
            // the fill and stroke steps set them later.
            return new Rectangle { Fill = null, Stroke = null };
        }

        /// <summary>
        /// Additional properties which are not part of the property mapping,
        /// or can not be readed from the <see cref="IPropertyMapper"/> have to set in this method.
        /// </summary>
        /// <param name="control">
        /// The CFC control to set the properties at.
        /// </param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            // The gradient tag is assigned before the base call so the shared fill code reads the
            // start colour from the rectangle's own property name.
            m_BackgroundStartGradientColorTag = "BackgroundStartGradientColor";

            SetBevelStyle();

            // Click-through handling runs before the base call, so the fill step already sees the
            // click-through state.
            SetClickThroughProperties(control);

            base.SetAdditionalProperties(control);
        }
    }
}
