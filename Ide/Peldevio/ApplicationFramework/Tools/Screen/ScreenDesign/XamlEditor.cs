/*
 * A WinForms control that hosts an XML syntax editor for the XAML of the screen being designed.
 * Activate loads the designer view's XAML into the editor and subscribes to the host's save event
 * and the editor's modification event. Deactivate unsubscribes, writes the text back to the view
 * and clears the editor. While the control is active, a designer save copies the text to the view,
 * and an edit marks the root component changed and queues a refresh of the Save command. Activate
 * and Deactivate must alternate, because each Activate adds one more subscription.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
	public class XamlEditor : global::System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The sort position of the XAML editor among the screen designer's editor tabs.
		/// </summary>
		internal const int EditorPosition = 1;

		private readonly global::Core.Component.Api.Design.IPeldevioDesignerHost designerHost;
		private readonly global::System.ComponentModel.Design.IComponentChangeService componentChangeService;
		private readonly global::Peldevio.ApplicationFramework.Interfaces.ICommandManagerService commandManagerService;
		/// <summary>
		/// True only between the end of Activate and the start of Deactivate; both event handlers
		/// do nothing while it is false.
		/// </summary>
		private bool isEditorActive;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private global::System.ComponentModel.IContainer components = null;
		private global::QWhale.Editor.TextSource.TextSource textSource1;
		private global::QWhale.Syntax.XmlParser xmlParser1;
		private global::QWhale.Editor.SyntaxEdit syntaxEdit1;

		public XamlEditor( global::Core.Component.Api.Design.IPeldevioDesignerHost designerHost )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.designerHost = designerHost;
			this.commandManagerService = global::Core.Api.Service.ServiceContainerCF.GetServiceSafe<global::Peldevio.ApplicationFramework.Interfaces.ICommandManagerService>();
			// Both services are treated as possibly null, because of GetServiceSafe and the as
			// cast, and each use guards with a null check.
			this.componentChangeService = ( (global::System.IServiceProvider) this.designerHost).GetService( typeof( global::System.ComponentModel.Design.IComponentChangeService ) ) as global::System.ComponentModel.Design.IComponentChangeService;
		}

        private global::Peldevio.ApplicationFramework.Interfaces.IScreenDesignerView ScreenDesignerView
        {
            // Looked up from the designer host on each access rather than cached.
            get { return designerHost.GetService<global::Peldevio.ApplicationFramework.Interfaces.IScreenDesignerView>(); }
        }

		internal void Activate()
		{
			this.isEditorActive = false;
			// Loads the XAML and clears Modified before subscribing, so the loaded text is not
			// reported as an edit.
			this.syntaxEdit1.Source.Text = this.ScreenDesignerView.Xaml;
			this.syntaxEdit1.Modified = false;

			designerHost.SavingDesigner += this.OnSavingDesigner;
			syntaxEdit1.ModifiedChanged += new global::System.EventHandler( this.OnModifiedChanged );

			this.isEditorActive = true;
		}

		internal void Deactivate()
		{
			this.isEditorActive = false;
			designerHost.SavingDesigner -= this.OnSavingDesigner;
			syntaxEdit1.ModifiedChanged -= new global::System.EventHandler( this.OnModifiedChanged );
			// The text is copied back to the view before the editor is cleared; reversing these
			// steps would lose the edits.
			this.ScreenDesignerView.Xaml = this.syntaxEdit1.Source.Text;
			syntaxEdit1.Source.Clear();
		}

		private void OnSavingDesigner(
			object sender,
			global::System.EventArgs e )
		{
			// Keeps the view's XAML in step with the editor when the designer saves, and clears
			// Modified so that the next edit is reported again.
			if( this.isEditorActive )
			{
				this.ScreenDesignerView.Xaml = this.syntaxEdit1.Source.Text;
				this.syntaxEdit1.Modified = false;
			}
		}

		private void OnModifiedChanged(
			object sender,
			global::System.EventArgs e )
		{
			if( this.isEditorActive )
			{
				// Acts only when Modified is true, so resetting it to false in OnSavingDesigner
				// does not mark the component changed.
				if( this.syntaxEdit1.Modified )
				{
					// Reports the root component as changed with no member or values, so the
					// designer treats the document as changed. It then queues a refresh so the
					// Save command's state updates.
					this.componentChangeService?.OnComponentChanged( ( (global::System.ComponentModel.Design.IDesignerHost) designerHost ).RootComponent, null, null, null );
					this.commandManagerService?.QueueRefresh( new global::System.Collections.Generic.List<global::System.Windows.Input.ICommand>
					{
                       global::Peldevio.ApplicationFramework.Common.Commands.ApplicationCommands.Save
                   } );
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Removes the same subscriptions as Deactivate in case the control is disposed
				// while active; removing a handler that is not attached has no effect. The text is
				// not copied back here.
				designerHost.SavingDesigner -= this.OnSavingDesigner;
				this.syntaxEdit1.ModifiedChanged -= new global::System.EventHandler( this.OnModifiedChanged );
				if( components != null ) components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			components = new global::System.ComponentModel.Container();

		    global::System.ComponentModel.ComponentResourceManager resourceManager = new global::System.ComponentModel.ComponentResourceManager( typeof( global::Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.XamlEditor ) );
			this.textSource1 = new global::QWhale.Editor.TextSource.TextSource( components );
			this.xmlParser1 = new global::QWhale.Syntax.XmlParser();
			this.syntaxEdit1 = new global::QWhale.Editor.SyntaxEdit( components );
			this.SuspendLayout();
			// 
			// textSource1
			// 
			this.textSource1.Lexer = this.xmlParser1;
			// 
			// xmlParser1
			// 
			xmlParser1.DefaultState = 0;
			xmlParser1.Options = global::QWhale.Syntax.SyntaxOptions.CaseSensitive;
			xmlParser1.XmlScheme = resourceManager.GetString("xmlParser1.XmlScheme");
			// 
			// syntaxEdit1
			// 
			syntaxEdit1.BackColor = global::System.Drawing.SystemColors.Window;
			syntaxEdit1.Cursor = global::System.Windows.Forms.Cursors.IBeam;
			syntaxEdit1.Dock = global::System.Windows.Forms.DockStyle.Fill;
			syntaxEdit1.Font = new global::System.Drawing.Font( global::System.Drawing.FontFamily.GenericMonospace, 10F );
			this.syntaxEdit1.Gutter.Options = global::QWhale.Editor.GutterOptions.None;
			this.syntaxEdit1.Gutter.Visible = false;
			syntaxEdit1.Lexer = this.xmlParser1;
			syntaxEdit1.Location = new global::System.Drawing.Point(0, 0);
			syntaxEdit1.Name = "syntaxEdit1";
			syntaxEdit1.Size = new global::System.Drawing.Size(865, 600);
			syntaxEdit1.Source = this.textSource1;
			syntaxEdit1.TabIndex = 0;
			// 
			// XamlEditor
			//              
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.syntaxEdit1 );
			this.Name = "XamlEditor";
			this.Size = new global::System.Drawing.Size(865, 600);
			this.ResumeLayout( false );
		}
	}
}
