/*
 * Holds the report queries owned by a component; AddReportQuery builds a query with the given name
 * and database alias and appends it, leaving name uniqueness to the caller.
 */
using Peldevio.ApplicationFramework.Common.Collections;
using System.ComponentModel;


namespace Peldevio.ApplicationFramework.Tools.Reporting
{
	public class ReportQueryOwnedList : OwnedList<ReportQuery>
	{

		#region Construction
		public ReportQueryOwnedList(IComponent owner)
			: base(owner, typeof(ReportQuery)) { }



		#endregion

		#region Methods
		public void AddReportQuery(string newQueryName, string databaseAliasName)
		{
			var reportQuery = new ReportQuery();
			reportQuery.Name = newQueryName;
			reportQuery.QueryDatabase = databaseAliasName;
			this.Add(reportQuery);
		}

		#endregion
	}
}
