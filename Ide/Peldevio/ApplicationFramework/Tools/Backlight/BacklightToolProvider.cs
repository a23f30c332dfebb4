/*
 * Supplies the runtime tool types for the backlight tool: the base class's Type for CE terminals,
 * and for PC terminals that type followed by the object notification tool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;

namespace Peldevio.ApplicationFramework.Tools.Backlight
{
	/// <summary>
	/// BacklightToolProviderクラス
	/// </summary>
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class BacklightToolProvider : RuntimeToolBase<BacklightTool>
	{
		protected override IEnumerable<Type> GetCERuntimeTools(Core.Api.ProjectTarget.ITerminalDescription terminalDescription)
		{
			yield return Type;
		}

		protected override IEnumerable<Type> GetPCRuntimeTools(Core.Api.ProjectTarget.ITerminalDescription terminalDescription)
		{
			// The terminal description is not consulted, so every PC terminal gets both types, in
			// this order.
			yield return Type;
			yield return typeof(ObjectNotificationTool);
		}
	}
}
