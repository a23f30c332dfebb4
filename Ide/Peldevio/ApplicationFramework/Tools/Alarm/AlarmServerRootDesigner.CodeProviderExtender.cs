/*
 * Lets the designer's extender mechanism take alarm objects, and adds an import of the alarm
 * controls namespace to the compile unit when code is generated for one.
 */
using System;
using System.ComponentModel;
using Core.Component.Api.CodeGeneration;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	internal sealed class CodeProviderExtender : IExtenderProvider, ICodeGeneration
	{
		bool IExtenderProvider.CanExtend(object extendee)
		{
			if (extendee is IAlarmBase)
			{
				return true;
			}
			return false;
		}

		void ICodeGeneration.AddCode(ICompileUnitGenerator compilerUnitGenerator, IServiceProvider provider)
		{
			// A null generator, or a code object that is not an alarm, adds nothing.
			if (compilerUnitGenerator != null && compilerUnitGenerator.CodeObject is IAlarmBase)
			{
				compilerUnitGenerator.AddImports("Peldevio.ApplicationFramework.Controls.Alarm");
			}
		}
	}
}
