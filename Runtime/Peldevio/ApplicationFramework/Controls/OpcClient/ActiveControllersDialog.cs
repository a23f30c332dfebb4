/*
 * Shows a modal dialog that lists the project's controllers as a checked list and lets the user
 * switch each one active or inactive and edit its connection settings. The controller settings are
 * loaded from the startup folder through the OPC client service, and the dialog keeps them in
 * memory keyed by controller name. OK applies checkbox changes to the live controllers and to
 * those settings, and warns that a restart is needed if any non-runtime controller changed. Save
 * writes the settings back to disk. Edit opens an OPC, OPC UA or runtime driver settings editor,
 * depending on the selected controller's data source type.
 */
using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.TouchListBox;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using System.ComponentModel;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using System.IO;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;

namespace Peldevio.ApplicationFramework.Controls.OpcClient
{
	public class ActiveControllersDialog : DialogForm 
	{
		#region Fields

		IOpcClientServiceCF opcClientServiceCF;
		static readonly ILog Log = LogManager.GetLogger( typeof( ActiveControllersDialog ) );
		/// <summary>
		/// Full path of the selected controller's ".settings" file in the startup folder; empty
		/// when nothing is selected or the file does not exist.
		/// </summary>
		string selectedControllerSettingsFilePath;
		/// <summary>
		/// Settings keyed by controller name; OK compares checkbox states against these and updates
		/// their IsActive, and the settings forms replace the whole list.
		/// </summary>
		SortedList<string, ControllerRunTimeSetting> originalRunTimeSettings;
		/// <summary>
		/// The collection Save writes; it is the list loaded in FillControllerListBox.
		/// </summary>
		SortedList<string, ControllerRunTimeSetting> runTimeSettings;
		/// <summary>
		/// True while a runtime driver settings session is open; it blocks Edit until the service
		/// raises RunTimeDriverSettingsClosed.
		/// </summary>
		bool settingsChanged = false;
		private string activeControllerName;

		IContainer components;
		TouchListBoxHostCF listBoxControllers;
		Button btnSave;
		Button btnOk;
		Label lbHeader;
		Button btnEdit;
		Label lblInfo;

		#endregion // Fields

		#region Ctor

        public ActiveControllersDialog()
        {
            InitializeComponent();

            // FillControllerListBox must run before UpdateSelectedController, because HasSettings
            // reads originalRunTimeSettings.
            this.CenterOnScreen();
            FillControllerListBox();
            SetLabelTexts();
            SuscribeForEventhandling();
            UpdateSelectedController();

            if( IsKeyPanel )
                btnEdit.Visible = false;
        }

		#endregion // Ctor

		#region Properties

		protected override FontObject HeaderObject
		{
			get
			{
				return lbHeader;
			}
		}

		/// <summary>
		/// Resolved from the service container on first use and cached after that.
		/// </summary>
		IOpcClientServiceCF OpcClientServiceCF
		{
			get
			{
				if( opcClientServiceCF == null )
					opcClientServiceCF = ServiceContainerCF.GetService<IOpcClientServiceCF>();

				return opcClientServiceCF;
			}
		}

		string ActiveControllerName
		{ 
			get { return activeControllerName; }
			set { activeControllerName = value; } 
		}

		/// <summary>
		/// False only for an OpcClient controller whose Node is empty; every other type counts as
		/// having settings. ActiveControllerName must be a key of originalRunTimeSettings.
		/// </summary>
		bool HasSettings
		{
			get
			{
				if( ActiveControllerChannelType == DataSourceType.OpcClient && string.IsNullOrEmpty( originalRunTimeSettings[ActiveControllerName].Node ) )
					return false;

				return true;
			}
		}

		DataSourceType ActiveControllerChannelType
		{
			get
			{
				return originalRunTimeSettings[ActiveControllerName].DataSourceType;
			}
		}

		#endregion // Properties

		#region Methods

		void SuscribeForEventhandling()
		{
			btnOk.Click += btnOk_Click;
			btnSave.Click += btnSave_Click;
			btnEdit.Click += btnEdit_Click;
			listBoxControllers.SelectedValueChanged += listBoxControllers_SelectedValueChanged;
		}

		void SetLabelTexts()
		{
			var resources = new ComponentResourceManager( typeof( ActiveControllersDialog ) );
			// Each text is looked up in the English resources and then passed through the
			// translation lookup.
			btnSave.Text = MultiLanguageCFExtension.GetTranslation( resources.GetString( "btnSave.Text", MultiLanguageCFExtension.EnglishCulture ) );
			btnOk.Text = MultiLanguageCFExtension.GetTranslation( resources.GetString( "btnOk.Text", MultiLanguageCFExtension.EnglishCulture ) );
			lbHeader.Text = MultiLanguageCFExtension.GetTranslation( resources.GetString( "lbHeader.Text", MultiLanguageCFExtension.EnglishCulture ) );
			lblInfo.Text = MultiLanguageCFExtension.GetTranslation( resources.GetString( "lblInfo.Text", MultiLanguageCFExtension.EnglishCulture ) );
			btnEdit.Text = MultiLanguageCFExtension.GetTranslation( resources.GetString( "btnEdit.Text", MultiLanguageCFExtension.EnglishCulture ) );
		}

		void FillControllerListBox()
		{
			originalRunTimeSettings = OpcClientServiceCF.LoadControllerRunTimeSettings( PeldevioApplication.StartupPath );
			runTimeSettings = originalRunTimeSettings;
			var controllerList = new BindingList<ActiveControllerItemWrapper>();

			// Each wrapper copies the name and the IsActive flag, so ticking a box does not change
			// the settings until OK is pressed.
			foreach( var setting in originalRunTimeSettings )
				controllerList.Add( new ActiveControllerItemWrapper( setting.Key, setting.Value.IsActive ) );

			listBoxControllers.CheckCellDataMemberName = "IsActive";
			listBoxControllers.IsCheckedListBox = true;
			listBoxControllers.DataMemberName = "ControllerName";
			listBoxControllers.DataSource = controllerList;
		}

		void btnOk_Click( object sender, EventArgs e )
		{
			bool restartProjectMessageNeeded = false;
			var controllerList = listBoxControllers.DataSource as BindingList<ActiveControllerItemWrapper>;

			if( controllerList != null )
			{
				// Deactivations are applied in a first pass and activations in a second, and the
				// restart flag is carried through both passes.
				foreach( var controllerItem in controllerList )
				{
					if( !controllerItem.IsActive )
						restartProjectMessageNeeded = UpdateCheckboxList( controllerItem, restartProjectMessageNeeded );
				}

				foreach( var controllerItem in controllerList )
				{
					if( controllerItem.IsActive )
						restartProjectMessageNeeded = UpdateCheckboxList( controllerItem, restartProjectMessageNeeded );
				}
			}

			if( restartProjectMessageNeeded )
			{
				string message = MultiLanguageCFExtension.GetTranslation( TextsCF.ActiveControllersDialogRestartProjectMessage );
				string caption = MultiLanguageCFExtension.GetTranslation( TextsCF.ActiveControllersDialogRestartProjectCaption );
				MessageBox.Show( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		void btnSave_Click( object sender, EventArgs e )
		{
			OpcClientServiceCF.SaveControllerRunTimeSettings( runTimeSettings, PeldevioApplication.StartupPath );

			// Saving closes the dialog with Cancel, not OK, and applies no checkbox changes.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		void ShowOpcClientSettingsForm()
		{
			var form = new OpcClientSettingsForm( ActiveControllerName );
			MergeOpcClientSettingsFormResults( form );
		}

		void ShowOpcUaClientSettingsForm()
		{
			var form = new OpcUaClientSettingsForm( ActiveControllerName );
			MergeOpcClientSettingsFormResults( form );
		}

		void MergeOpcClientSettingsFormResults( OpcClientSettingsFormBase opcClientSettingsFormBase )
		{
			if( opcClientSettingsFormBase.ShowDialog() != DialogResult.OK )
				return;

			// The settings are reloaded from disk so that the form's edits are picked up. IsActive
			// is taken from the in-memory list and not from the file.
			var tmpRunTimeSettings = OpcClientServiceCF.LoadControllerRunTimeSettings( PeldevioApplication.StartupPath );
			foreach( var setting in tmpRunTimeSettings )
				 setting.Value.IsActive = originalRunTimeSettings[setting.Key].IsActive;

			originalRunTimeSettings = tmpRunTimeSettings;
		}

		void listBoxControllers_SelectedValueChanged( object sender, EventArgs e )
		{
			UpdateSelectedController();
		}

		void UpdateSelectedController()
		{
			// Cleared first so that a stale path never survives a change of selection. With no
			// selection the method returns before Edit is re-enabled or disabled.
			selectedControllerSettingsFilePath = string.Empty;
			if( listBoxControllers.SelectedItem == null )
				return;

			ActiveControllerItemWrapper selectedController = listBoxControllers.SelectedItem as ActiveControllerItemWrapper;
			if( selectedController != null )
			{
				ActiveControllerName = selectedController.ControllerName;

				// For example, "PLC1" becomes "PLC1.settings". It is kept only if that file exists
				// under the startup path.
				string pathToSettings = Path.ChangeExtension( selectedController.ControllerName, "settings" );
				if( pathToSettings != null )
				{
					string fileSettingsPath = Path.Combine( PeldevioApplication.StartupPath, pathToSettings );
					if( File.Exists( fileSettingsPath ) )
						selectedControllerSettingsFilePath = fileSettingsPath;
				}
			}

			btnEdit.Enabled = HasSettings;
			Invalidate();
		}

		void btnEdit_Click( object sender, EventArgs e )
		{
			// Ignored while a runtime driver session is still open.
			if( settingsChanged )
				return;

			if( ActiveControllerChannelType == DataSourceType.OpcClient )
				ShowOpcClientSettingsForm();
			else if( ActiveControllerChannelType == DataSourceType.OpcUaClient )
				ShowOpcUaClientSettingsForm();
			else
			{
				if( string.IsNullOrEmpty( selectedControllerSettingsFilePath ) )
					return;

				// The service receives ShowControllerSettingsDialog as a callback. A true result
				// means a session has started, so the buttons stay disabled until the closed event
				// re-enables them.
				settingsChanged = OpcClientServiceCF.ShowRunTimeDriverSettings( ActiveControllerName, Handle, ShowControllerSettingsDialog );
				if( settingsChanged )
				{
					OpcClientServiceCF.RunTimeDriverSettingsClosed += OnRunTimeDriverSettingsClosed;
					DisableActiveControllerChangedInformation();
				}
			}
		}

		bool ShowControllerSettingsDialog()
		{
			try
			{
				// The callback may run on another thread, so it re-enters itself on the UI thread
				// and returns that call's result.
				if( PeldevioApplication.InvokeRequired )
					return (bool)PeldevioApplication.InvokeSynchronized( (Func<bool>)ShowControllerSettingsDialog );

				var settingDialog = new ControllerSettingsDialog();
				settingDialog.CenterOnScreen();
				settingDialog.SettingsFilePath = selectedControllerSettingsFilePath;
				settingDialog.TopMost = TopMost;
				settingDialog.ShowDialog();
			}
			catch( Exception ex )
			{
				Log.Error( "Couldn't show controller setting dialoge.", ex );
				return false;
			}

			// True means the dialog was shown, whatever the user chose in it. False means showing
			// it threw an exception.
			return true;
		}

		void OnRunTimeDriverSettingsClosed( object sender, EventArgs e )
		{
			// Unsubscribed first so that one session's close is handled only once.
			OpcClientServiceCF.RunTimeDriverSettingsClosed -= OnRunTimeDriverSettingsClosed;

			settingsChanged = false;
			HandleRunTimeDriverSettingsChanges();
		}

		void HandleRunTimeDriverSettingsChanges()
		{
			// The closed event may arrive off the UI thread, so the button updates are posted to
			// the UI thread instead.
			if( PeldevioApplication.InvokeRequired )
			{
				PeldevioApplication.InvokeAsynchronous( HandleRunTimeDriverSettingsChanges );
				return;
			}

			btnOk.Enabled = true;
			btnSave.Enabled = true;
			btnEdit.Enabled = true;
		}

		void DisableActiveControllerChangedInformation()
		{
			if( PeldevioApplication.InvokeRequired )
			{
				PeldevioApplication.InvokeAsynchronous( DisableActiveControllerChangedInformation );
				return;
			}

			btnOk.Enabled = false;
			btnSave.Enabled = false;
			btnEdit.Enabled = false;
		}

		/// <summary>
		/// Returns the flag unchanged when the checkbox matches the stored IsActive. Otherwise it
		/// updates the matching live controller, if one exists, and the stored setting. For
		/// example, unticking an active OpcClient controller returns true, while changing a Runtime
		/// controller leaves the flag as it was.
		/// </summary>
		bool UpdateCheckboxList( ActiveControllerItemWrapper checkBoxControllerItem, bool restartProjectMessageNeeded )
		{
			ControllerRunTimeSetting setting;
			if( checkBoxControllerItem.IsActive == originalRunTimeSettings[checkBoxControllerItem.ControllerName].IsActive )
				return restartProjectMessageNeeded;

			setting = originalRunTimeSettings[checkBoxControllerItem.ControllerName];
			var controller = OpcClientServiceCF.Controllers.FirstOrDefault( c => c.Name.Equals( checkBoxControllerItem.ControllerName ) );
			if( controller != null )
				controller.IsActive = checkBoxControllerItem.IsActive;

			if( !restartProjectMessageNeeded )
			{
				if( setting.DataSourceType != DataSourceType.Runtime )
					restartProjectMessageNeeded = true;
			}
			setting.IsActive = checkBoxControllerItem.IsActive;
			return restartProjectMessageNeeded;
		}

		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit dispose.
			if( disposing && components != null )
				components.Dispose();

			base.Dispose( disposing );
		}

		#endregion // Methods

		#region Component Designer generated code

		/// <summary>
		/// Lays out a 380 by 272 dialog with the controller list at the top and Edit, OK and Save
		/// along the bottom at x 12, 168 and 271. The buttons and labels are added as drawing
		/// primitives, and only the list is a child control. Data binding happens later in
		/// FillControllerListBox.
		/// </summary>
		protected override void OnInitializeComponent()
		{
			components = new Container();
			StringIntervalMapperCF stringIntervalMapperCF1 = new StringIntervalMapperCF();
			SymbolIntervalMapper symbolIntervalMapper1 = new SymbolIntervalMapper();
			SymbolIntervalMapper symbolIntervalMapper2 = new SymbolIntervalMapper();
			SymbolIntervalMapper symbolIntervalMapper3 = new SymbolIntervalMapper();
			listBoxControllers = new TouchListBoxHostCF();
			btnSave = new Button();
			btnOk = new Button();
			lbHeader = new Label();
			btnEdit = new Button();
			lblInfo = new Label();
			( (ISupportInitialize)listBoxControllers ).BeginInit();
			( (ISupportInitialize)btnSave ).BeginInit();
			( (ISupportInitialize)btnOk ).BeginInit();
			( (ISupportInitialize)lbHeader ).BeginInit();
			( (ISupportInitialize)btnEdit ).BeginInit();
			( (ISupportInitialize)lblInfo ).BeginInit();
			SuspendLayout();
			// 
			// ActiveControllersDialog
			// 
			Background = new BrushCF( System.Drawing.Color.FromArgb( 0, 114, 188 ), System.Drawing.Color.FromArgb( 86, 188, 255 ), FillDirection.TopToBottom );
			BorderStyle = ScreenBorderStyle.Fixed;
			ClientSize = new System.Drawing.Size( 380, 272 );
			ControlBox = false;
			// 
			// listBoxControllers
			// 
			listBoxControllers.AlternateBackground = new BrushCF( System.Drawing.Color.FromArgb( 164, 161, 161 ), System.Drawing.Color.FromArgb( 107, 107, 107 ), FillDirection.Vertical );
			listBoxControllers.AlternateForeground = System.Drawing.Color.FromArgb( 232, 232, 232 );
			listBoxControllers.Background = new BrushCF( System.Drawing.Color.White, System.Drawing.Color.FromArgb( 236, 236, 236 ), FillDirection.Vertical );
			listBoxControllers.BorderColor = System.Drawing.Color.White;
			listBoxControllers.BorderThickness = 1;
			listBoxControllers.FontName = "Tahoma";
			listBoxControllers.FontSize = 18;
			listBoxControllers.Foreground = System.Drawing.Color.Black;
			stringIntervalMapperCF1.DefaultValue = null;
			listBoxControllers.IntervalMapper = stringIntervalMapperCF1;
			listBoxControllers.IsSeparatorVisible = true;
			listBoxControllers.ItemHeight = 30;
			listBoxControllers.Location = new System.Drawing.Point( 12, 50 );
			listBoxControllers.Name = "listBoxControllers";
			listBoxControllers.ScrollBarWidth = 20;
			listBoxControllers.SelectedBackground = new BrushCF( System.Drawing.Color.FromArgb( 15, 136, 255 ), System.Drawing.Color.Empty, FillDirection.None );
			listBoxControllers.SelectedForeground = System.Drawing.Color.White;
			listBoxControllers.SeparatorColor = System.Drawing.Color.White;
			listBoxControllers.Size = new System.Drawing.Size( 356, 166 );
			listBoxControllers.TabIndex = int.MaxValue;
			listBoxControllers.TouchScrollSensitivity = 8;
			Controls.Add( listBoxControllers );
			// 
			// btnSave
			// 
			btnSave.Background = new BrushCF( System.Drawing.Color.FromArgb( 127, 127, 127 ), System.Drawing.Color.FromArgb( 0, 0, 0 ), FillDirection.Vertical );
			btnSave.BorderBrush = new BrushCF( System.Drawing.Color.FromArgb( 0, 0, 0 ), System.Drawing.Color.Empty, FillDirection.None );
			btnSave.BorderThickness = new ThicknessCF( 1, 1, 1, 1 );
			btnSave.FontSizePixels = 12;
			btnSave.Foreground = System.Drawing.Color.FromArgb( 255, 255, 255 );
			btnSave.Height = 40;
			btnSave.IndicatorMargin = null;
			btnSave.Left = 271;
			btnSave.Name = "btnSave";
			btnSave.ScreenOwnerName = "ActiveControllersDialog";
			btnSave.SymbolIntervalMapper = symbolIntervalMapper1;
			btnSave.TextHeight = 14;
			btnSave.TextValue = 0;
			btnSave.TextWidth = 91;
			btnSave.Top = 223;
			btnSave.Value = 0;
			btnSave.Width = 97;
			// 
			// btnOk
			// 
			btnOk.Background = new BrushCF( System.Drawing.Color.FromArgb( 127, 127, 127 ), System.Drawing.Color.FromArgb( 0, 0, 0 ), FillDirection.Vertical );
			btnOk.BorderBrush = new BrushCF( System.Drawing.Color.FromArgb( 0, 0, 0 ), System.Drawing.Color.Empty, FillDirection.None );
			btnOk.BorderThickness = new ThicknessCF( 1, 1, 1, 1 );
			btnOk.FontSizePixels = 12;
			btnOk.Foreground = System.Drawing.Color.FromArgb( 255, 255, 255 );
			btnOk.Height = 40;
			btnOk.IndicatorMargin = null;
			btnOk.Left = 168;
			btnOk.Name = "btnOk";
			btnOk.ScreenOwnerName = "ActiveControllersDialog";
			btnOk.SymbolIntervalMapper = symbolIntervalMapper2;
			btnOk.TextHeight = 14;
			btnOk.TextValue = 0;
			btnOk.TextWidth = 91;
			btnOk.Top = 223;
			btnOk.Value = 0;
			btnOk.Width = 97;
			// 
			// lbHeader
			// 
			lbHeader.FontSizePixels = 22;
			lbHeader.Foreground = System.Drawing.Color.FromArgb( 255, 255, 255 );
			lbHeader.Height = 21;
			lbHeader.Left = 5;
			lbHeader.Name = "lbHeader";
			lbHeader.ScreenOwnerName = "ActiveControllersDialog";
			lbHeader.Top = 2;
			lbHeader.Width = 129;
			// 
			// btnEdit
			// 
			btnEdit.Background = new BrushCF( System.Drawing.Color.FromArgb( 127, 127, 127 ), System.Drawing.Color.FromArgb( 0, 0, 0 ), FillDirection.Vertical );
			btnEdit.BorderBrush = new BrushCF( System.Drawing.Color.FromArgb( 0, 0, 0 ), System.Drawing.Color.Empty, FillDirection.None );
			btnEdit.BorderThickness = new ThicknessCF( 1, 1, 1, 1 );
			btnEdit.FontSizePixels = 12;
			btnEdit.Foreground = System.Drawing.Color.FromArgb( 255, 255, 255 );
			btnEdit.Height = 40;
			btnEdit.IndicatorMargin = null;
			btnEdit.Left = 12;
			btnEdit.Name = "btnEdit";
			btnEdit.ScreenOwnerName = "ActiveControllersDialog";
			btnEdit.SymbolIntervalMapper = symbolIntervalMapper3;
			btnEdit.TextHeight = 14;
			btnEdit.TextValue = 0;
			btnEdit.TextWidth = 92;
			btnEdit.Top = 223;
			btnEdit.Value = 0;
			btnEdit.Width = 98;
			// 
			// lblInfo
			// 
			lblInfo.FontSizePixels = 12;
			lblInfo.Foreground = System.Drawing.Color.FromArgb( 255, 255, 255 );
			lblInfo.Height = 21;
			lblInfo.Left = 7;
			lblInfo.Name = "lblInfo";
			lblInfo.ScreenOwnerName = "ActiveControllersDialog";
			lblInfo.Top = 29;
			lblInfo.Width = 97;
			// 
			// ActiveControllersDialog
			// 
			DrawingPrimitives.Add( btnSave );
			DrawingPrimitives.Add( btnOk );
			DrawingPrimitives.Add( lbHeader );
			DrawingPrimitives.Add( btnEdit );
			DrawingPrimitives.Add( lblInfo );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			InstanceName = null;
			Location = new System.Drawing.Point( 0, 0 );
			ModalScreen = true;
			Name = "ActiveControllersDialog";
			PopupScreen = true;
			ScreenID = null;
			ScreenTitle = "";
			StyleName = "Default";
			WindowState = FormWindowState.Normal;
			( (ISupportInitialize)listBoxControllers ).EndInit();
			( (ISupportInitialize)btnSave ).EndInit();
			( (ISupportInitialize)btnOk ).EndInit();
			( (ISupportInitialize)lbHeader ).EndInit();
			( (ISupportInitialize)btnEdit ).EndInit();
			( (ISupportInitialize)lblInfo ).EndInit();
			ResumeLayout( false );
		}

		#endregion // Component Designer generated code
	}
}
