using System;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Screen;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converter for Screen v1.0.1 to ElementCanvas v1.1, Screen v1.0.2 to ElementCanvas v1.1, Screen v1.1.0 to ElementCanvas v1.1.
    /// </summary>
    [XmlConverterVersion("1.20.214")]
    public class XamlPeldevioElementCanvasConverter : XamlConverter
    {
        #region Private and Internal Members

        /// <summary>
        /// Namespace of the Peldevio Element Canvas.
        /// </summary>
        public const string PeldevioElementCanvasNamespace = "Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor";

        /// <summary>
        /// Assembly name of the Peldevio Element Canvas.
        /// </summary>
        public const string PeldevioElementCanvasAssembly = "ToolsIde";

        /// <summary>
        /// Type name of the Peldevio Element Canvas.
        /// </summary>
        public const string PeldevioElementCanvasTypeName = "PeldevioElementCanvas";

        #endregion

        #region Implementation of XamlConverter

        /// <inheritdoc/>
        protected override bool ConvertXaml(XDocument document)
        {
            // The Screen namespace, assembly and type from ToolConstants name the old element
            // type; each such element is retyped to ElementCanvas.
            bool isConvertSuccessful = ChangeElementCanvasType(ToolConstants.ScreenNamespace, ToolConstants.ScreenAssemblyName, ToolConstants.ScreenTypeName, typeof(ElementCanvas), document);
            return isConvertSuccessful;
        }
        #endregion

        #region Private and Internal Methods

        /// <summary>
        /// convert the oldEleCanvasType to ElementCanvas type.
        /// </summary>
        /// <param name="oldNamespaceName">The namespace name that needs to be updated.</param>
        /// <param name="oldAssemblyName">The assembly name that needs to be updated.</param>
        /// <param name="oldTypeName">The type name that needs to be updated.</param>
        /// <param name="newType">The ElementCanvas type.</param>
        /// <param name="document">The document.</param>
        /// <returns><c>true</c> if the element type was changed and the unused namespace declaration removed, <c>false</c> otherwise.</returns>
        public bool ChangeElementCanvasType(string oldNamespaceName, string oldAssemblyName, string oldTypeName, Type newType, XDocument document)
        {
            // The shared base routine does the retyping and also drops the namespace declaration
            // when nothing uses it any more, so a false result may mean either step did nothing.
            return ChangeElementTypeAndRemoveUnusedNamespaceDeclaration(oldNamespaceName, oldAssemblyName, oldTypeName, newType, document);
        }
        #endregion
    }
}
