#region Using directives

using System;
using System.Collections.Generic;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Utilities.Assertion;

#endregion Using directives


namespace Peldevio.ApplicationFramework.RuntimeControl
{
	/// <summary>
	/// This is the base class for any runtime tool provider with a WPF runtime tool class.
	/// </summary>
	/// <typeparam name="TRuntime">The runtime tool implementation for CE and PC.</typeparam>
	public abstract class RuntimeToolBase<TRuntime>
		: RuntimeToolBase<TRuntime, TRuntime>
		where TRuntime : ITool
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RuntimeToolBase{TRuntime}"/> class.
		/// </summary>
		protected RuntimeToolBase()
		{
		}
	}

	/// <summary>
	/// Uses one runtime tool type for non-PC targets (TRuntimeCF) and another for PC targets
	/// (TRuntimePC).
	/// </summary>
	public abstract class RuntimeToolBase<TRuntimeCF, TRuntimePC>
		: RuntimeToolBase
		where TRuntimeCF : ITool
		where TRuntimePC : ITool
	{
		#region Methods

		/// <summary>
		/// Override this method if you want to change the runtime tool CF. By default, the CF runtime tool is loaded.
		/// </summary>
		/// <param name="terminalDescription">The terminal description.</param>
		/// <returns></returns>
		protected override IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminalDescription)
		{
			// The iterator is deferred, so nothing runs until the result is enumerated.
			yield return typeof(TRuntimeCF);
		}

		/// <summary>
		/// Override this method if you want to change the runtime tool PC. By default, the PC runtime tool is loaded.
		/// </summary>
		/// <param name="terminalDescription">The terminal description.</param>
		/// <returns></returns>
		protected override IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminalDescription)
		{
			yield return typeof(TRuntimePC);
		}

		#endregion Methods
	}

	/// <summary>
	/// This is the base class for any runtime tool provider.
	/// </summary>
	public abstract class RuntimeToolBase
		: IRuntimeToolProvider
	{
		#region Fields

		/// <summary>
		/// Resolved lazily, so the target service is looked up only when RuntimeTools is first
		/// read, not when the provider is constructed.
		/// </summary>
		private readonly ILazy<ITargetService> targetServiceLazy;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RuntimeToolBase"/> class.
		/// </summary>
		protected RuntimeToolBase()
		: this(ServiceContainerCF.GetServiceLazy<ITargetService>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RuntimeToolBase"/> class.
		/// </summary>
		/// <param name="targetServiceLazy">The target service lazy.</param>
		private RuntimeToolBase(ILazy<ITargetService> targetServiceLazy)
		{
			// The lazy wrapper must not be null. Its Value is not checked here.
			Assert.IsNotNull(targetServiceLazy, nameof(targetServiceLazy));

			this.targetServiceLazy = targetServiceLazy;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Implement this method to provide the runtime tools CF.
		/// </summary>
		/// <param name="terminalDescription">The terminal description.</param>
		/// <returns></returns>
		protected abstract IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminalDescription);

		/// <summary>
		/// Implement this method to provide the runtime tools PC.
		/// </summary>
		/// <param name="terminalDescription">The terminal description.</param>
		/// <returns></returns>
		protected abstract IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminalDescription);

		#endregion Methods

		#region Properties

		/// <summary>
		/// Allows to retrieve all the runtime tools depending on the platform.
		/// </summary>
		protected IEnumerable<Type> RuntimeTools
		{
			get
			{
				// The current target is read on every access, so the result follows the target
				// chosen at that moment. Every platform other than PC falls through to the CE
				// tools.
				if (targetServiceLazy.Value.CurrentTargetInfo.TerminalDescription.Platform == TargetPlatform.PC)
				{
					// The same terminal description that was tested is the one passed on. It is
					// read again from the service rather than cached.
					return GetPCRuntimeTools(targetServiceLazy.Value.CurrentTargetInfo.TerminalDescription);
				}

				return GetCERuntimeTools(targetServiceLazy.Value.CurrentTargetInfo.TerminalDescription);
			}
		}

		#endregion Properties

		/// <summary>
		/// Allows to retrieve all the runtime tools depending on the platform. Same as <see cref="RuntimeTools"/> property, exposed through <see cref="IRuntimeToolProvider"/>.
		/// </summary>
		IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
		{
			// The explicit interface implementation routes to the protected property, so callers
			// outside the class hierarchy reach the tools only through IRuntimeToolProvider.
			get
			{
				return RuntimeTools;
			}
		}
	}
}
