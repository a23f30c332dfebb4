namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Reuses the decorator it is handed instead of building its own, so it shares its caller's
    /// logger and handlers.
    /// </summary>
    public class NonRootConverter : ConverterBase
    {
        public NonRootConverter()
        {
        }

        /// <summary>
        /// A converter working on its parent's element: it reads the parent's node.
        /// </summary>
        public NonRootConverter(ConverterBase parentConverter)
        {
            ParentConverter = parentConverter;
            XmlNode = parentConverter.XmlNode;
        }

        protected override ConverterManagerDecorator ConstructManagerDecorator(
            ConverterManagerDecorator decorator)
        {
            return decorator;
        }
    }
}
