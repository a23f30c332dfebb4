/*
 * Holds the reports owned by a component, with lookup by report name and adding a report built
 * from a file name.
 */
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Reporting
{
	public class ReportOwnedList : OwnedList<IReport>
	{

		#region Construction
		public ReportOwnedList(IComponent owner)
			: base(owner, typeof(Report)) { }

		#endregion

		#region Methods
		public IReport FindByReportName(string reportName)
		{
			// Names compare ignoring case under the invariant culture; no match gives null, and
			// two matching names make SingleOrDefault throw.
			return this.SingleOrDefault(s => s.Name.Equals(reportName, System.StringComparison.InvariantCultureIgnoreCase));
		}
		internal void AddReport(string filename)
		{
			this.Add(new Report(filename));
		}

		#endregion
	}
}
