/*
 * Moves StringIntervalMapper, StringIntervalList and StringInterval elements in a XAML document
 * from the CommonCF Dynamics namespace to the namespace of the types now loaded, through the base
 * ChangeElementTypeAndRemoveUnusedNamespaceDeclaration.
 */
using System;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.3.223")]
    public class XamlStringIntervalMapperNamespaceConverter : XamlConverter
    {
        private const string CommonCFNamespace = "Peldevio.ApplicationFramework.Common.Dynamics";
        private const string CommonCFAssembly = "CommonCF";
        private const string StringIntervalMapperTypeName = "StringIntervalMapper";
        private const string StringIntervalListTypeName = "StringIntervalList";
        private const string StringIntervalTypeName = "StringInterval";

        protected override bool ConvertXaml(XDocument document)
        {
            // The mapper goes first and gates the rest: when it reports no change, list and
            // interval elements stay as they are and the result is false.
            if (ReplaceElementType(CommonCFNamespace, CommonCFAssembly, StringIntervalMapperTypeName, typeof(StringIntervalMapper), document))
            {
                // The results of these two calls are ignored, so the method's result reflects the
                // mapper step alone.
                ReplaceElementType(CommonCFNamespace, CommonCFAssembly, StringIntervalListTypeName, typeof(StringIntervalList), document);
                ReplaceElementType(CommonCFNamespace, CommonCFAssembly, StringIntervalTypeName, typeof(StringInterval), document);
                return true;
            }

            return false;
        }

        private bool ReplaceElementType(string oldObjectNamespace, string oldObjectAssembly, string typeName, Type newType, XDocument document)
        {
            return ChangeElementTypeAndRemoveUnusedNamespaceDeclaration(oldObjectNamespace, oldObjectAssembly, typeName, newType, document);
        }
    }
}
