using System.Collections.Generic;


namespace Peldevio.ApplicationFramework.Common.ComPorts
{
	#region using

	using Peldevio.ApplicationFramework.Interfaces;

	#endregion

	/// <summary>
	/// PortModes and Configurable are fixed at construction. Only Disabled can change afterwards,
	/// through IComPortSettings.
	/// </summary>
	public class ComPortSettings : IComPortSettings
	{
		#region fields

		/// <summary>
		/// The readonly modifier stops the field from being reassigned, but the list itself stays
		/// shared with the caller and mutable.
		/// </summary>
		private readonly IList<IComPortMode> portModes;

		private readonly bool configurable;

		private bool disabled;

		#endregion

		#region ctor

		/// <summary>
		/// initializes a new instance of the ComPortSettings type
		/// </summary>
		/// <param name="portModes">List of available port modes of the port</param>
		/// <param name="configurable">true if the port is configurable, false if not</param>
		public ComPortSettings(IList<IComPortMode> portModes, bool configurable)
			: this(portModes, configurable, false)
		{ }

		/// <summary>
		/// initializes a new instance of the ComPortSettings type
		/// </summary>
		/// <param name="portModes">List of available port modes of the port</param>
		/// <param name="configurable">true if the port is configurable, false if not</param>
		/// <param name="disabled">true if this ComPortSettings should be disabled, false if not</param>
		public ComPortSettings(IList<IComPortMode> portModes, bool configurable, bool disabled)
		{
			this.portModes = portModes;
			this.configurable = configurable;
			// Assigned through the virtual property, so an override in a subclass runs during
			// construction, before the subclass constructor body.
			this.Disabled = disabled;
		}

		#endregion

		#region properties

		/// <summary>
		/// These members are virtual so that subclasses can change what the interface members
		/// report without reimplementing IComPortSettings.
		/// </summary>
		protected virtual IList<IComPortMode> PortModes
		{
			get
			{
				return this.portModes;
			}
		}

		protected virtual bool Configurable
		{
			get
			{
				return this.configurable;
			}
		}

		protected virtual bool Disabled
		{
			get
			{
				return this.disabled;
			}
			set
			{
				this.disabled = value;
			}
		}

		#endregion

		#region explicit interface

		bool IComPortSettings.Configurable
		{
			get
			{
				return this.Configurable;
			}
		}

		IList<IComPortMode> IComPortSettings.PortModes
		{
			get
			{
				return this.PortModes;
			}
		}

		bool IComPortSettings.Disabled
		{
			get
			{
				return this.Disabled;
			}
			set
			{
				this.Disabled = value;
			}
		}
		#endregion
	}
}
