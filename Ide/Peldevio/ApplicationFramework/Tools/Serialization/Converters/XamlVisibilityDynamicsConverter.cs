/*
 * Specializes the shared dynamics conversion for Visibility. The constructor supplies the property
 * name and the old and new converter names, which the base class uses to find and rewrite
 * bindings. The override then moves a converted binding from the element's own property to the
 * BlinkProperties.IsBlinking attached property.
 */
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Blink;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.0.426")]
    public class XamlVisibilityDynamicsConverter : XamlDynamicsConverterBase
    {
        public XamlVisibilityDynamicsConverter()
            : base()
        {
            this.m_PropertyName = "Visibility";
            this.m_OldConverterName = "BooleanToVisibilityConverter";
            this.m_NewConverterName = "VisibilityConverter";
        }


        protected override void ApplyDynamicsOnAttachedPropertyInsteadOfProperty(XDocument document, XamlDynamicsConverterBase.RelevantBindingData convertedElement)
        {
            // Built from the type name, giving "BlinkProperties.IsBlinking", so a rename of the
            // class carries over.
            var targetPropertyAttachedProperty = string.Concat(typeof(BlinkProperties).Name, ".", "IsBlinking");
            var parentAssemblyImportNamespace = CreateNamespace(document, typeof(BlinkProperties).Namespace, typeof(BlinkProperties).Assembly.GetName().Name, "parent");
            // Adding a string to an XNamespace forms a qualified XName, so renaming the attribute
            // moves the binding onto the attached property in the imported namespace.
            convertedElement.PropertyWithDynamics.Name = parentAssemblyImportNamespace + targetPropertyAttachedProperty;
        }
    }
}
