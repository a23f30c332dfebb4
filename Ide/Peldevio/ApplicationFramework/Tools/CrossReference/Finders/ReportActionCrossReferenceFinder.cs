/*
 * Specializes the action finder for reports, with T set to Reports and the category set to Report,
 * and extends each recorded source name with the action's ReportName parameter.
 */
using System;
using System.Linq;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Tools.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// Represents the finder that finds references to reports via actions.
    /// </summary>
    public class ReportActionCrossReferenceFinder : ActionCrossReferenceFinder<Reports>
    {
        public ReportActionCrossReferenceFinder() : base(nameof(CrossReferenceTypes.Report))
        {
        }

        protected override string GetFullName(IActionMethodInfo actionMethodInfo)
        {
            var fullName = base.GetFullName(actionMethodInfo);

            // With a ReportName parameter, the name becomes the base name, a dot and the value, so
            // "Screen1.Button1" and "Daily" give "Screen1.Button1.Daily"; without one, the
            // TextsIde unknown action text replaces the whole name.
            var reportNameParameter = actionMethodInfo.ActionParameterInfo.SingleOrDefault(a => a.ParameterName.Equals("ReportName"));

            if (reportNameParameter != null)
            {
                fullName = string.Format("{0}.{1}", fullName, reportNameParameter.Value);
            }
            else
            {
                fullName = TextsIde.UnknownActionName;
            }

            return fullName;
        }
    }
}
