using System;
using System.Collections.Generic;

namespace Core.Api.RuntimeControl
{
	/// <summary>
	/// A designer tool that names the tools the runtime needs for what it configures.
	/// </summary>
	public interface IRuntimeToolProvider
	{
		/// <summary>
		/// The types of the tools the runtime must start.
		/// </summary>
		IEnumerable<Type> RuntimeTools { get; }
	}
}
