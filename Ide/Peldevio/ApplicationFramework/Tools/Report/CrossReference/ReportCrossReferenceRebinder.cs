using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action;

namespace Peldevio.ApplicationFramework.Tools.Report.CrossReference
{
    /// <summary>
    /// Handles action items when a report is renamed, and updates the report name in report
    /// actions.
    /// </summary>
    public class ReportCrossReferenceRebinder : ICrossReferenceRebinder
    {
        #region Private class members
        private readonly ActionRenamer actionRenamer;
        #endregion

        #region Public constructor
        public ReportCrossReferenceRebinder()
        {
            this.actionRenamer = new ActionRenamer();
        }
        #endregion

        #region ICrossReferenceRebinder Members

        /// <summary>
        /// Only action references in the Report category are handled here.
        /// </summary>
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            return crossReferenceItem is IActionCrossReferenceItem &&
                   categoryName == CrossReferenceTypes.Report.ToString();
        }

        /// <summary>
        /// Rewrites the ReportName parameter of report actions equal to the old report name with the
        /// new one in the target. The result reports whether anything changed.
        /// </summary>
        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            return actionRenamer.UpdateReportNameInReportActions(target, oldName, newName);
        }

        #endregion
    }
}
