using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.RuntimeControl
{
	/// <summary>
	/// Helper base class for template method based runtime configuration declaration.
	/// 
	/// Runtime has an identical set of components list for both CF/PC. 
	/// </summary>
	/// <typeparam name="TRuntime"></typeparam>
	public abstract class RuntimeToolBase<TRuntime> : RuntimeToolBase<TRuntime, TRuntime>
		where TRuntime : ITool
	{
		/// <summary>
		/// The runtime tool type, for CF and PC alike (what providers that add tools yield first).
		/// </summary>
		protected Type Type => typeof(TRuntime);
	}

	/// <summary>
	/// Helper base class for template method based runtime configuration declaration.
	/// 
	/// TRuntimeCF and TRuntimePC have identical code for the same runtime implementation, only varying versions for the CF and PC configuration.
	/// </summary>
	/// <typeparam name="TRuntimeCF"></typeparam>
	/// <typeparam name="TRuntimePC"></typeparam>
	public abstract class RuntimeToolBase<TRuntimeCF, TRuntimePC> : RuntimeToolBase
		where TRuntimeCF : ITool
		where TRuntimePC : ITool
	{
		/// <summary>
		/// Override to provide a customized list of tools for CE case.
		/// </summary>
		/// <returns>List of tools to initialize</returns>
		protected override IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminalDescription)
		{
			// Always exactly one tool type for non-PC targets; override to return more.
			yield return typeof(TRuntimeCF);
		}

		/// <summary>
		/// Override to provide a customized list of tools for PC case.
		/// </summary>
		/// <returns>List of tools to init</returns>
		protected override IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminalDescription)
		{
			// With the single-argument base class, TRuntimeCF and TRuntimePC are the same type, so
			// both platforms get the same tool.
			yield return typeof(TRuntimePC);
		}
	}

	/// <summary>
	/// RuntimeTool implementation.
	/// </summary>
	public abstract class RuntimeToolBase : IRuntimeToolProvider
	{
		private readonly ILazy<ITargetService> _targetService;

		/// <summary>
		/// Override to provide a customized list of tools for customization.
		/// </summary>
		/// <returns>List of tools to init</returns>
		protected abstract IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminalDescription);

		/// <summary>
		/// Override to provide a customized list of tools for PC version.
		/// </summary>
		/// <returns>List of tools to init</returns>
		protected abstract IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminalDescription);

		/// <summary>
		/// The target service is resolved lazily, so a provider can be constructed before
		/// ITargetService is registered; it only has to exist when RuntimeTools is read.
		/// </summary>
		protected RuntimeToolBase() :
			this(ServiceContainerCF.GetServiceLazy<ITargetService>())
		{

		}

		private RuntimeToolBase(ILazy<ITargetService> targetService)
		{
			Assert.IsNotNull(targetService, "RuntimeToolBase() - constructor requires not-null target service");
			// Null is rejected here, while the service behind the lazy wrapper is only required
			// when RuntimeTools is first read.
			_targetService = targetService;
		}

		/// <summary>
		/// Returns list of runtime tools depending on the project's target configuration.
		/// </summary>
		protected IEnumerable<Type> RuntimeTools => _targetService.Value.CurrentTargetInfo.TerminalDescription.Platform == Core.Api.Platform.TargetPlatform.Pc ? GetPCRuntimeTools(_targetService.Value.CurrentTargetInfo.TerminalDescription) : GetCERuntimeTools(_targetService.Value.CurrentTargetInfo.TerminalDescription);

		/// <summary>
		/// Recomputed on every read, so a change of the current target between reads selects a
		/// different tool list.
		/// </summary>
		IEnumerable<Type> IRuntimeToolProvider.RuntimeTools => RuntimeTools;
	}
}
