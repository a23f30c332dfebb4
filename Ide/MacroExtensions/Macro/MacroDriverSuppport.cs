/*
 * Reports whether any controller known to the OPC client service uses one specific driver. The
 * public constructor gets the service lazily from the service container, so the service is
 * resolved only at the first Exists call.
 */
using System.Linq;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using MacroExtensions.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace MacroExtensions.Macro
{
	/// <summary>
	/// Macro Driver Enable
	/// </summary>
	public class MacroDriverSuppport : IMacroDriverSuppport
	{
		private const string ExistsDriverName = "Macro_Driver_Pre2.Macro_Driver_Pre2.1";
		private readonly ILazy<IOpcClientServiceIde> opcClientServiceIde;

        /// <summary>
        /// Initializes a new instance of the <see cref="MacroDriverSuppport"/> class.
        /// </summary>
        public MacroDriverSuppport()
			: this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>())
		{
		}

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		private MacroDriverSuppport(ILazy<IOpcClientServiceIde> opcClientServiceIde)
		{
			// Fails at construction rather than at the first Exists call when no lazy service
			// wrapper is supplied.
			Assert.IsNotNull(opcClientServiceIde, "opcClientServiceIde");
			this.opcClientServiceIde = opcClientServiceIde;
		}
		#endregion

		#region IMacroDriverSuppport Members

		bool IMacroDriverSuppport.Exists()
        {
			// Exact, case-sensitive match on each controller's Driver; an empty controller list
			// gives false.
			return this.opcClientServiceIde.Value.Controllers.Any(source=>source.Driver== ExistsDriverName);
		}

		#endregion
	}
}
