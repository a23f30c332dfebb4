/*
 * Exports a runtime tool provider that yields the binding tool type for both CE and PC terminals,
 * whatever the terminal description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.Bindings
{
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class BindingToolProvider : RuntimeToolBase
	{
		protected override IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminalDescription)
		{
			// As an iterator, this yields the single BindingTool type lazily, each time the
			// sequence is enumerated.
			yield return typeof(BindingTool);
		}

		protected override IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminalDescription)
		{
			yield return typeof(BindingTool);
		}
	}
}
