/*
 * Configures a Modbus data source holding four unsigned 16-bit items at addresses 5:40000 to
 * 5:40003. Construction creates the items and opens initialization on the container and each item.
 * It then adds the items and sets the driver, server and target strings, closes initialization on
 * the items and then the container, connects bindings, and finally runs the language step. The
 * container is marked inactive.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Generated;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Storage;
using log4net;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Generated
{
	/// <summary>
	/// This class is auto generated, modifying this code will not have any effect.
	/// </summary>
	public class Modbus_RTU : Peldevio.ApplicationFramework.Tools.OpcClient.DataSourceContainer
	{
		/// <summary>
		/// Field names do not follow the addresses: DataItem4 maps 5:40000, DataItem1 maps 5:40001,
		/// DataItem5 maps 5:40002 and DataItem6 maps 5:40003.
		/// </summary>
		DataItem DataItem4;
		DataItem DataItem5;
		DataItem DataItem6;
		DataItem DataItem1;

		#region designer

		public Modbus_RTU()
		{
			InitializeComponent();
			ApplyLanguageInternal();
		}

		/// <summary>
		/// Properties are set only between BeginInit and EndInit, so each ISupportInitialize object
		/// receives its configuration as one batch. The container is opened first and closed last,
		/// bracketing its items.
		/// </summary>
		private void InitializeComponent()
		{
			InitializeObjectCreations();
			InitializeBeginInits();
			InitializeObjects();
			InitializeEndInits();
			ConnectDataBindings();
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConnectDataBindings()
		{
			base.ConnectDataBindings();
		}

		private void InitializeObjectCreations()
		{
			// Arguments are the item name, the address text, the unsigned 16-bit type, then 1,
			// 0.0, 1.0, 0 and false, identical for all four items; the 5: prefix is part of the
			// address string.
			this.DataItem4 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem4", "5:40000", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
			this.DataItem5 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem5", "5:40002", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
			this.DataItem6 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem6", "5:40003", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
			this.DataItem1 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem1", "5:40001", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
		}

		private void InitializeBeginInits()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem1)).BeginInit();
		}

		/// <summary>
		/// Items leave initialization before the container, so the container's EndInit sees every
		/// item already closed.
		/// </summary>
		private void InitializeEndInits()
		{
			((System.ComponentModel.ISupportInitialize)(this.DataItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		private void InitializeObjects()
		{
			// Items enter DataItems in this order, which differs from address order, while the
			// container is still between BeginInit and EndInit.
			this.DataItems.Add(this.DataItem4);
			this.DataItems.Add(this.DataItem5);
			this.DataItems.Add(this.DataItem6);
			this.DataItems.Add(this.DataItem1);
			// Driver, server name and target information are plain strings; Node and Url are left
			// empty.
			this.Driver = "Modicon_Modbus_RTU_ASCII_Pre2.Modicon_Modbus_RTU_ASCII_Pre2.1";
			// IsActive is set to false here, whereas Modbus_TCP never assigns it.
			this.IsActive = false;
			this.Node = "";
			this.Servername = "Weldera.InprocessPeldevio.1";
			this.TargetInfoString = "iXDeveloper;WinCe6;Weldera;Exter iX;X2 base 10;en;";
			this.Url = "";
		}
		#endregion

		#region Applylanguage
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		private void ApplyLanguageInternal()
		{
			var resourceManager = new Peldevio.ApplicationFramework.Tools.MultiLanguage.MultiLanguageResourceManager(typeof(Modbus_RTU));
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void ApplyLanguage()
		{
			// Language resources are applied locally first, then by DataSourceContainer.
			ApplyLanguageInternal();
			base.ApplyLanguage();
		}
		#endregion
	}
}
