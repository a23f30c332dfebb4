/*
 * Registers the communication tool's services with the IDE. One ControllerManagerOpcDa instance is
 * created during service registration, stored, and later initialised when the tool's Init runs; a
 * driver-update service and a feature-access entry are registered alongside it. ControllerProtocol
 * and OPCServer are plain data holders for protocol and OPC server descriptions that callers fill
 * through their interfaces.
 */
using System;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.UpdateManager;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
	[PeldevioTool]
	[DependentUpon(typeof(Tools.UpdateManager.UpdateManager))]
	public class ControllerManagerTool : ToolBaseIde
	{
		private IControllerManagerService m_controllerManagerService;

		public ControllerManagerTool() => Name = "COMMUNICATION";

		/// <summary>
		/// Relies on RegisterServices having run first, because m_controllerManagerService is only
		/// assigned there and would otherwise be null here.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			m_controllerManagerService.Init();
		}

		protected override void RegisterServices()
		{
			base.RegisterServices();
			// One instance backs all three controller manager interfaces, so callers of any share
			// the same state.
			var service = new ControllerManagerOpcDa();
			RegisterService<IControllerManagerServiceCF>(service);
			RegisterService<IControllerManagerService>(service);
			RegisterService<IControllerManagerServiceOpcDa>(service);
			// Constructing UpdateDriverService already runs a driver update, so that update
			// happens during service registration.
			RegisterService<IUpdateDriverService>(new UpdateDriverService());
			m_controllerManagerService = service;
		}

		protected override void RegisterFeatureAccess()
		{
			base.RegisterFeatureAccess();
			RegisterFeatureAccess(new EnableNotQualityAssuredGen2DriversFeature());
		}
	}

	public class ControllerProtocol : IControllerProtocol
	{
		public ControllerProtocol()
		{
			Name = "COMMUNICATION";
			ProgId = string.Empty;
			ProtocolName = "COMMUNICATION";
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one leaves ProgId null, and every other
		/// property keeps its default.
		/// </summary>
		public ControllerProtocol( string name, string protocolName, string brandName)
		{
			Name = name;
			ProtocolName = protocolName;
			BrandName = brandName;
		}

		public string Name { get; set; }
		public string BrandName { get; set; }
		public ValueType Clsid { get; set; }
		public string DriverName { get; set; }
		public string FileName { get; set; }
		public string ProgId { get; set; }
		public string ProtocolName { get; set; }
		public string Version { get; set; }
		public string AppFlags { get; set; }
		public string PlatformFlags { get; set; }
		public string ComFlags { get; set; }
		public string DriverInitializationString { get; set; }
		public Interfaces.Constants.DriverFormat DriverFormat { get; set; }
		public bool IsQualityAssured { get; set; }
		public string Corresponding2xProgId { get; set; }
	}

	public class OPCServer : IOPCServer
	{
		public OPCServer()
		{
		}

		public OPCServer(string name, string url)
		{
			Name = name;
			Url = url;
		}

		/// <summary>
		/// Returns null for an instance built with the parameterless constructor, since Name is
		/// never set there.
		/// </summary>
		public override string ToString() => Name;

		protected virtual string Name { get; set; }
		protected string Url { get; set; }

		/// <summary>
		/// The interface members read and write through the protected properties, so a subclass
		/// that overrides Name changes what interface callers see.
		/// </summary>
		string IOPCServer.Name
		{
			get => Name;
			set => Name = value;
		}

		string IOPCServer.Url
		{
			get => Url;
			set => Url = value;
		}
	}
}
