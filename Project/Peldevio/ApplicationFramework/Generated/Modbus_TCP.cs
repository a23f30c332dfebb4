/*
 * Configures a Modbus data source holding four unsigned 16-bit items at addresses 40000 to 40003,
 * written without any prefix. The constructor follows the same sequence as Modbus_RTU: create
 * items, begin initialization on the container and items, add items and set connection strings. It
 * then ends initialization on the items and then the container, connects bindings, and applies
 * language. IsActive is never assigned, so the container keeps whatever default
 * DataSourceContainer gives it.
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
	public class Modbus_TCP : Peldevio.ApplicationFramework.Tools.OpcClient.DataSourceContainer
	{
		/// <summary>
		/// Field names and addresses differ in order: DataItem2 maps 40000, DataItem3 maps 40001,
		/// DataItem1 maps 40002 and DataItem4 maps 40003.
		/// </summary>
		DataItem DataItem2;
		DataItem DataItem3;
		DataItem DataItem1;
		DataItem DataItem4;

		#region designer

		public Modbus_TCP()
		{
			InitializeComponent();
			ApplyLanguageInternal();
		}

		/// <summary>
		/// Creation happens before BeginInit, and all property and collection setup happens between
		/// BeginInit and EndInit; bindings are connected only after every object has left
		/// initialization.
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
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override void ConnectDataBindings()
		{
			base.ConnectDataBindings();
		}

		private void InitializeObjectCreations()
		{
			// Apart from name and address, every item takes the same arguments: the unsigned
			// 16-bit type, then 1, 0.0, 1.0, 0 and false.
			this.DataItem2 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem2", "40000", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
			this.DataItem3 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem3", "40001", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
			this.DataItem1 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem1", "40002", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
			this.DataItem4 = new Peldevio.ApplicationFramework.Tools.OpcClient.DataItem("DataItem4", "40003", Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BE_T_UNSIGNEDINT16, 1, 0.0D, 1.0D, 0, false);
		}

		private void InitializeBeginInits()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem4)).BeginInit();
		}

		/// <summary>
		/// EndInit on the items comes before EndInit on the container, so the container is the last
		/// object to leave initialization.
		/// </summary>
		private void InitializeEndInits()
		{
			((System.ComponentModel.ISupportInitialize)(this.DataItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		private void InitializeObjects()
		{
			// Items are added while the container is still in its BeginInit state, in this order
			// rather than address order.
			this.DataItems.Add(this.DataItem2);
			this.DataItems.Add(this.DataItem3);
			this.DataItems.Add(this.DataItem1);
			this.DataItems.Add(this.DataItem4);
			// Node and Url stay empty; the driver, server and target strings are the same text as
			// in Modbus_RTU.
			this.Driver = "Modicon_Modbus_RTU_ASCII_Pre2.Modicon_Modbus_RTU_ASCII_Pre2.1";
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
			var resourceManager = new Peldevio.ApplicationFramework.Tools.MultiLanguage.MultiLanguageResourceManager(typeof(Modbus_TCP));
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void ApplyLanguage()
		{
			// Same order as the constructor: local language step first, then the base class.
			ApplyLanguageInternal();
			base.ApplyLanguage();
		}
		#endregion
	}
}
