/*
 * Supplies the tool types that runtime control needs, choosing one set by the current target's
 * platform. The base class gets the target service from the service container through a lazy
 * wrapper. Its RuntimeTools getter reads the current terminal description on every access and
 * passes it to either the PC hook or the CE hook. The generic subclass fills each hook with a
 * single type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Utilities;

using Core.Utilities.Assertion;

namespace Storage.RuntimeControl
{
	/// <summary>
	/// Both hooks ignore the terminal description and yield exactly one type argument each, so the
	/// tool list is fixed by the type arguments.
	/// </summary>
	public abstract class RuntimeToolBase<TRuntimeCF, TRuntimePC> : RuntimeToolBase where TRuntimeCF : Core.Api.Tools.ITool where TRuntimePC : Core.Api.Tools.ITool
	{
		protected override IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminalDescription)
		{
			yield return typeof(TRuntimeCF);
		}

		protected override IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminalDescription)
		{
			yield return typeof(TRuntimePC);
		}
	}


	public abstract class RuntimeToolBase : IRuntimeToolProvider
	{
		#region ivars

		private readonly ILazy<ITargetService> targetService;

		#endregion

		#region override

		/// <summary>
		/// Gets the single-levelled runtime control tools.
		/// </summary>
		protected abstract IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminalDescription);

		/// <summary>
		/// Gets the single-levelled runtime control tools.
		/// </summary>
		protected abstract IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminalDescription);

		#endregion

		protected RuntimeToolBase() :
			this(ServiceContainerCF.GetServiceLazy<ITargetService>())
		{
		}

		private RuntimeToolBase(ILazy<ITargetService> targetService)
		{
			// Only the lazy wrapper is checked for null here, not the service it later yields.
			Assert.IsNotNull(targetService, "targetService");
			this.targetService = targetService;
		}

		#region RuntimeTools

		/// <summary>
		/// Gets a list of tools the application should load, that are necessary to provide runtime control support.
		/// </summary>
		protected IEnumerable<Type> RuntimeTools
		{
			get
			{
				// Only TargetPlatform.PC selects the PC tools, and every other platform falls
				// through to the CE branch.
				if (this.targetService.Value.CurrentTargetInfo.TerminalDescription.Platform == Core.Api.Platform.TargetPlatform.PC)
				{
					return this.GetPCRuntimeTools(this.targetService.Value.CurrentTargetInfo.TerminalDescription);
				}
				else
				{
					return this.GetCERuntimeTools(this.targetService.Value.CurrentTargetInfo.TerminalDescription);
				}
			}
		}

		/// <summary>
		/// This explicit implementation forwards to the protected property, so code outside
		/// subclasses reaches the tool list only through the interface.
		/// </summary>
		IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
		{
			get
			{
				return this.RuntimeTools;
			}
		}

		#endregion
	}
}
