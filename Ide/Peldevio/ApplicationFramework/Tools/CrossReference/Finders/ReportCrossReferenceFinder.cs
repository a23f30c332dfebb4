/*
 * Builds the cross-reference name of a report action by appending its ReportTemplateFileBaseName
 * parameter value to the base action name, or falls back to the unknown-action text.
 */
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class ReportCrossReferenceFinder : ActionCrossReferenceFinder<Reporting.Reports>
    {
        public ReportCrossReferenceFinder() : base(CrossReferenceTypes.Report.ToString()) { }

        protected override string GetFullName(IActionMethodInfo actionMethodInfo)
        {
            string fullName = base.GetFullName(actionMethodInfo);

            // SingleOrDefault throws if two parameters share this name; the match is ordinal and
            // case-sensitive.
            var reportTemplateFileBaseName = actionMethodInfo.ActionParameterInfo.SingleOrDefault(e => e.ParameterName.Equals("ReportTemplateFileBaseName"));

            // Nothing separates the two parts, so base name "Print" with value "Invoice" gives
            // "PrintInvoice".
            if(reportTemplateFileBaseName != null)
                fullName = string.Format("{0}{1}", fullName, reportTemplateFileBaseName.Value);
            else
                fullName = TextsIde.UnknownActionName;

            return fullName;
        }
    }
}
