/*
 * Keeps only the candidate operations that every filter accepts for the request context, checking
 * the method name first and then the URI parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel
{
	public class OperationFilter
	{
		private readonly IList<IFilter> filters = new List<IFilter>();

		public OperationFilter()
		{
			filters.Add(new MethodNameFilter());
			filters.Add(new UriParametersFilter());
		}

		public virtual IEnumerable<IOperation> ApplyFilter(IEnumerable<IOperation> operations, ICommunicationContext context)
		{
			// All stops at the first rejecting filter; ToList runs the checks immediately.
			return operations.Where(o => filters.All(f => f.IsMatch(o, context))).ToList();
		}
	}
}
