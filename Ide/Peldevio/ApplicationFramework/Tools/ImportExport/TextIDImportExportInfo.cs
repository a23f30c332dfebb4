/*
 * Holds the exported Text for a designer property. SetTextIDText asks the multi-language service
 * for the property's resource item and stores either a TextID markup-extension reference or the
 * supplied plain text.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public abstract class TextIDImportExportInfo
    {
        private readonly IMultiLanguageServiceCF multiLanguageService;
        private string text;

        /// <summary>
        /// Resolves the multi-language service from the service container, whereas the other
        /// constructor takes it directly.
        /// </summary>
        public TextIDImportExportInfo()
            : this(Core.Api.Service.ServiceContainerCF.GetService<IMultiLanguageServiceCF>())
        {
        }

        public TextIDImportExportInfo(IMultiLanguageServiceCF multiLanguageService)
        {
            this.multiLanguageService = multiLanguageService;
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        protected void SetTextIDText(string designerName, string objectName, string propertyName, string nonTextIDText)
        {
            var resourceItem = this.multiLanguageService.FindResourceItem(designerName, objectName, propertyName);
            if (resourceItem is ITextIDDesignerResourceItem)
            {
                // For TextID 42, Text becomes the markup extension's type name followed by "(42)".
                string templateType = typeof(TextIDMarkupExtension).Name;
                string templateFormatString = templateType + "({0})";
                this.Text = string.Format(templateFormatString, ((ITextIDDesignerResourceItem)resourceItem).TextID);
            }
            else
            {
                this.Text = nonTextIDText;
            }
        }
    }
}
