namespace Core.Component.Engine.Design
{
    using System.ComponentModel.Design;

    /// <summary>
    /// Creates designer hosts outside a designer document.
    /// </summary>
    public static class DesignerHostFactory
    {
        /// <summary>
        /// Creates a XAML designer host around the given root designer.
        /// </summary>
        public static IDesignerHost CreateXamlDesignerHost(IRootDesigner rootDesigner)
        {
            return new XamlDesignerHost(rootDesigner);
        }
    }
}
