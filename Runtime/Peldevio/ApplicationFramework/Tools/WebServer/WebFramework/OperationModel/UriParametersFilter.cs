using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel
{
	/// <summary>
	/// Filter that tests if all requirements of the operation are satisfied based on the uri parameters
	/// </summary>
	public class UriParametersFilter : IFilter
	{
		public bool IsMatch(IOperation operation, ICommunicationContext context)
		{
			PipelineData pipelineData = context.PipelineData;
			if (pipelineData.UriTemplateParameters == null || pipelineData.UriTemplateParameters.Count == 0)
			{
				return true;
			}

			NameValueCollection nameValueCollection = new NameValueCollection(pipelineData.UriTemplateParameters);


			//Here we check that every Uriparameter is applicable with at lease one input member - extra Uri parameters are not accepted
			if (operation.Inputs.SelectMany(m => nameValueCollection.AllKeys, (m, key) => new { Member = m, Key = key })
				.Where(d => TrySetIfMatching(d.Member, d.Key, nameValueCollection))
				.Select(d => d.Key)
				.Count() == pipelineData.UriTemplateParameters.Count)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tries to see if a key can be applied to the input member, locally might mutate the parameters with
		/// the parameters that are successfully used.
		/// </summary>
		private bool TrySetIfMatching(IInputMember member, string key, NameValueCollection uriParameters)
		{
			if (member.TrySetFromString(key, uriParameters.Get(key)))
			{
				uriParameters.Remove(key);
				return true;
			}
			return false;
		}
	}
}
