using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Element converter for the "SetupMultiLanguage" element type.
    /// </summary>
    [ElementConverterAttribute(XmlElementType.SetupMultiLanguage)]
    public class SetupMultiLanguageConverter : ConverterBase
    {
        #region constants

        /// <summary>
        /// The tag value is raised by one so the source's language numbering lines up with the
        /// designer's.
        /// </summary>
        private const string ExpressionName = "Current_Language";
        private const string ExpressionText = "Increase tag value by one for backward compatibility.";
        private const string ExpressionValue = "value+1";

        #endregion

        #region public function

        /// <summary>
        /// Executes the convert procedure.
        /// </summary>
        protected override void DoConvert()
        {
            base.DoConvert();

            // Setup multi language service.
            this.AddNewDesigner(typeof(MultiLanguageServer), false, false);

            // Change the current language expression.
            var multiLanguageService = Core.Api.Service.ServiceContainerCF.GetService<IMultiLanguageServiceIde>();

            this.ChangeCurrentLanguageExpression(multiLanguageService);

            // The current language tag is set after the expression is in place.
            multiLanguageService.CurrentLanguageTag = this.GetDataConnectionString(XmlPropertyNames.SetupMultiLanguageCurrentLanguageTag);
        }
        #endregion

        /// <summary>
        /// Adds the current language expression and sets it as the current language expression name.
        /// </summary>
        /// <param name="multiLanguageService">Multi language service object.</param>
        private void ChangeCurrentLanguageExpression(IMultiLanguageServiceIde multiLanguageService)
        {
            IExpressionManager expressionManager = this.AddExpressionDesigner();

            // Adds an expression named "Current_Language" that evaluates "value+1".
            IExpression expression = this.CreateExpression(ExpressionName, ExpressionText, ExpressionValue);
            expressionManager.Expressions.Add(expression);

            IExpressionName currentLanguageExpressionName = multiLanguageService.MultiLanguageServer.CurrentLanguageExpressionName;

            // The name is changed on the object and then assigned back, so the setter of the
            // server property runs.
            currentLanguageExpressionName.ExpressionName = ExpressionName;

            //Modified to current tag name - for backwards compatibility
            multiLanguageService.MultiLanguageServer.CurrentLanguageExpressionName = currentLanguageExpressionName;
        }
    }
}
