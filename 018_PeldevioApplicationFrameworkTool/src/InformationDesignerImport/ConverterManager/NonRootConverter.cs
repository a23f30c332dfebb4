namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Reuses the decorator it is handed instead of building its own, so it shares its caller's
    /// logger and handlers.
    /// </summary>
    public class NonRootConverter : ConverterBase
    {
        protected override ConverterManagerDecorator ConstructManagerDecorator(
            ConverterManagerDecorator decorator)
        {
            return decorator;
        }
    }
}
