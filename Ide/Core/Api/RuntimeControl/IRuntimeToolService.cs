using System;
using System.Collections.Generic;

namespace Core.Api.RuntimeControl
{
	/// <summary>
	/// Collects the runtime tools of every registered provider.
	/// </summary>
	public interface IRuntimeToolService
	{
		void RegisterRuntimeToolProvider(IRuntimeToolProvider provider);

		/// <summary>
		/// The tools the runtime of the current project needs.
		/// </summary>
		IEnumerable<Type> GetToolsRequiredInRuntime();
	}
}
