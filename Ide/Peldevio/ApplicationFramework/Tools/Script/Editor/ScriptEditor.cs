/*
 * Hosts a QWhale syntax editor beside an event tree view and keeps the editor's text in step with
 * an IScriptOwner in both directions. Owner changes arrive through OnScriptTextChanged and go into
 * the ScriptText setter. Edits made in the editor go back to the owner through
 * OnSyntaxEditTextChanged and UpdateScriptOwnerText. Activate loads the owner's text and calls
 * UpdateEditor, which rebuilds the tree and asks the parser service to refresh the lazily created
 * parser that also serves as the text source's lexer. The protectable item service decides whether
 * the editor is read-only, and Dispose detaches the parser and every event subscription made in
 * the constructor.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.Help;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Help;
using Peldevio.ApplicationFramework.Tools.Script.Editor.Parsing;
using QWhale.Editor;
using QWhale.Editor.TextSource;
using QWhale.Syntax;
using Core.Api.Service;
using Core.Api.Utilities;

#pragma warning disable 600

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
	/// <summary>
	/// コードエディタユーザコントロール
	/// </summary>
    public class ScriptEditor : UserControl, IScriptEditor, IDesignerViewUI, IAlternativeHelpProvider
	{
        private static readonly ILog Log = LogManager.GetLogger(typeof(ScriptEditor));

        /// <summary>
        /// Resolves the three services lazily from the service container and passes them to the
        /// main constructor, so none of them is created until its Value is first read.
        /// </summary>
        public ScriptEditor(IScriptOwner scriptOwner) : this(scriptOwner,
            ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>(),
            ServiceContainerCF.GetServiceLazy<IScriptEditorParserService>(),
            ServiceContainerCF.GetServiceLazy<ISystemGenerationService>())
        {
        }

        /// <summary>
        /// Order matters: the editor controls must exist before InitializeTextSource wires them,
        /// and the two event subscriptions come last, once every field they rely on has been
        /// assigned.
        /// </summary>
        public ScriptEditor(
            IScriptOwner scriptOwner, 
            ILazy<IProtectableItemServiceIde> protectableItemService,
            ILazy<IScriptEditorParserService> scriptEditorParserService,
            ILazy<ISystemGenerationService> systemGenerationService)
		{
            Assert.IsNotNull(protectableItemService, ToolsResourceStringLoader.GetInstance().GetString("EXCEPTION_STRING_PELDEVIO_EXCEPTION_06"));
			
			InitializeComponent();

			this.protectableItemService = protectableItemService;
            this.scriptOwner = scriptOwner;

            this.scriptEditorParserService = scriptEditorParserService;

            Assert.IsNotNull(systemGenerationService, ToolsResourceStringLoader.GetInstance().GetString("EXCEPTION_STRING_PELDEVIO_EXCEPTION_06"));
            this.systemGenerationService = systemGenerationService;

            Assert.IsNotNull(scriptEditorParserService, ToolsResourceStringLoader.GetInstance().GetString("EXCEPTION_STRING_PELDEVIO_EXCEPTION_06"));

            // Reading ScriptDataParser here creates the parser and installs it as the lexer, so
            // parsing is set up before any text arrives.
            this.InitializeTextSource();

			// The owner is dereferenced here, so a null scriptOwner fails in the constructor
			// rather than later.
			ScriptOwner.ScriptTextChanged += this.OnScriptTextChanged;

            this.scriptEditorParserService.Value.ResolvedPackagesChanged += this.OnResolvedPackagesChanged;
        }

        /// <summary>
        /// Creates the parser on first read; after DisposeParser sets the field to null, the next
        /// read builds a fresh one.
        /// </summary>
        private PeldevioScriptingCsParser ScriptDataParser
        {
            get
            {
                if (this.scriptDataParser == null)
                {
                    this.scriptDataParser = CreateParser();
                }

                return this.scriptDataParser;
            }
        }

		#region Public properties

        /// <summary>
        /// HelpLauncherクラスの取得
        /// </summary>
        public ScriptEditorHelpLauncher HelpLauncher
        {
            // The help launcher is created on first use only.
            get
            {
                if (this.helpLauncher == null)
                {
                    this.helpLauncher = new ScriptEditorHelpLauncher();
                }
                return this.helpLauncher;
            }
        }
		
        /// <summary>
        /// 現在のカーソル位置
        /// </summary>
        internal int CurrentLine
        {
            // Returns the caret row in the text source's own coordinates, which is the same
            // coordinate that Show fills with line - 1.
            get 
            { 
                return this.syntaxEdit.Source.Position.Y; 
            }
        }

		#endregion Public properties

		#region Interface implementations
		
		protected virtual string ScriptText
		{
			get 
            {
                return this.textSource.Text; 
            }
			set
			{
                // A read-only editor ignores incoming text while its item is still protected, so a
                // protected item keeps whatever text was loaded before the editor was made read-only.
                IDesignerProjectItem protectedItem = this.ScriptOwner as IDesignerProjectItem;
                if (this.syntaxEdit.Readonly &&
                    (protectedItem == null || !this.protectableItemService.Value.IsEnabled(protectedItem.ContainedObject as IProtectableItem)))
                {
                    return;
                }

				// Assigning identical text is skipped, so reloading unchanged text keeps the undo
				// and redo history intact.
				if (this.textSource.Text == value)
				{
					return;
				}

				// New text from outside replaces the history: redo is cleared first and undo is
				// cleared after the assignment, so the user cannot undo back past the loaded text.
				this.textSource.ClearRedo();

				this.textSource.Text = value;
				this.textSource.ClearUndo();
			}
		}
        
        protected IScriptOwner ScriptOwner
        {
			get 
            { 
                return this.scriptOwner; 
            }
		}

        protected virtual System.Windows.Forms.Control Control
		{
			get 
            { 
                return this; 
            }
		}

		#endregion Interface implementations

		#region Public methods

        /// <summary>
        /// テキスト挿入処理
        /// </summary>
        /// <param name="line">指定行</param>
        /// <param name="text">挿入するテキスト</param>
        public void InsertText(int line, string text)
        {
            // The caret is saved and restored so that inserting at column 0 of the given row
            // leaves the user's position where it was. Unlike Show, line is used without
            // subtracting one.
            Point ptPos = this.syntaxEdit.Source.Position;
            this.syntaxEdit.Source.StorePosition(new Point(0, line));
            this.syntaxEdit.Source.Insert(text);
            this.syntaxEdit.Source.StorePosition(ptPos);
        }

        /// <summary>
        /// テキスト検索処理
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <param name="caseSensitive">大文字小文字を区別する</param>
        /// <param name="searchUp">上方向に検索する</param>
        public bool FindText(string text, bool caseSensitive, bool searchUp)
        {
            // The flags are combined independently. For example, caseSensitive true with searchUp
            // false yields CaseSensitive only, and both false searches forward ignoring case.
            SearchOptions opts = SearchOptions.None;

            if (caseSensitive)
            {
                opts |= SearchOptions.CaseSensitive;
            }
            if (searchUp)
            {
                opts |= SearchOptions.BackwardSearch;
            }

            return this.syntaxEdit.Find(text, opts);
        }
        
		#endregion Public methods

		#region Protected methods
		
        /// <summary>
        /// Rebuilds the tree, which also sets the read-only state, before refreshing the parser
        /// through the service.
        /// </summary>
        protected virtual void UpdateEditor()
		{
            this.UpdateScreenTreeview();
            this.scriptEditorParserService.Value.RefreshScriptParser(ScriptOwner, this.ScriptDataParser);
		}

        protected virtual void Show(int line)
		{
            // Callers pass a 1-based line: Show(5) selects row 4 starting at column 0 and scrolls
            // that row into view.
            Point startingPosition = new Point(0, line - 1);
            this.syntaxEdit.Selection.SetSelection(SelectionType.Stream, startingPosition, new Point((int)System.Windows.Input.Key.Right, line - 1));
            this.syntaxEdit.MakeVisible(startingPosition, true);
		}

		protected virtual void MoveFileEnd()
		{
			this.syntaxEdit.MoveFileEnd();
		}

		protected virtual void Undo()
		{
			this.textSource.Undo();
		}

		protected virtual void Redo()
		{
			this.textSource.Redo();
		}

		protected virtual void Activate()
		{
			// The text is assigned before UpdateEditor runs, so the setter's read-only check sees
			// the Readonly state left by the previous UpdateEditor call.
			this.ScriptText = this.ScriptOwner.ScriptText;
            // The tree view gets a back-reference only while this editor is active; Deactivate
            // clears it again.
            this.treeView.ScriptEditor = this;
			this.UpdateEditor();
		}

		protected virtual void Deactivate()
		{
            this.treeView.ScriptEditor = null;
            // Undo and redo history is dropped on deactivation, so it never spans two activations.
            this.textSource.ClearUndo();
            this.textSource.ClearRedo();
		}

		protected virtual void Close()
		{
		}

		protected override void Dispose( bool disposing )
		{
			// Repeated Dispose calls do nothing after the first disposing call.
			if (this.disposed)
			{
				return;
			}

			if (disposing)
			{
                // The lexer is read from the text source before DisposeParser clears the parser
                // field, so it can still be detached below.
                IParser parser = null;
                if (this.textSource.Lexer is IParser)
                {
                    parser = (IParser)this.textSource.Lexer;
                }

                this.DisposeParser();

                // The parser's Strings is cleared only when it points at this text source's Lines,
                // so the lines are not left shared with the disposed parser.
                if (parser != null && parser.Strings == this.textSource.Lines)
                {
                    parser.Strings = null;
                }

                this.textSource.Lexer = null;               

                IDisposable disposable = this.syntaxEdit.CodeCompletionHint as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

                disposable = this.syntaxEdit.CodeCompletionBox as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                }

				// Unsubscribing stops the owner and the parser service from calling into this
				// control after it is disposed.
				this.ScriptOwner.ScriptTextChanged -= this.OnScriptTextChanged;
                this.scriptEditorParserService.Value.ResolvedPackagesChanged -= this.OnResolvedPackagesChanged;
				this.disposed = true;
			}

			base.Dispose(disposing);
		}
        
        protected virtual void LaunchHelp()
		{
			this.HelpLauncher.LaunchScriptHelp();
		}

		#endregion Protected methods

        #region Interface Explicit implementations

        /// <summary>
        /// The explicit interface members forward to the protected virtual ones, so subclasses
        /// change behaviour by overriding those rather than these.
        /// </summary>
        string IScriptEditor.ScriptText
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get { return ScriptText; }
            [global::System.Diagnostics.DebuggerStepThrough]
            set { ScriptText = value; }
        }

        IScriptOwner IScriptEditor.ScriptOwner
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get { return ScriptOwner; }
        }

        System.Windows.Forms.Control IScriptEditor.Control
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get { return Control; }
        }

        [global::System.Diagnostics.DebuggerStepThrough]
        void IScriptEditor.UpdateEditor()
        {
            UpdateEditor();
        }

        [global::System.Diagnostics.DebuggerStepThrough]
        void IScriptEditor.MoveFileEnd()
        {
            MoveFileEnd();
        }

        [global::System.Diagnostics.DebuggerStepThrough]
        void IScriptEditor.Show(int line)
        {
            Show(line);
        }

        [global::System.Diagnostics.DebuggerStepThrough]
        void IScriptEditor.Undo()
        {
            Undo();
        }

        [global::System.Diagnostics.DebuggerStepThrough]
        void IScriptEditor.Redo()
        {
            Redo();
        }

        #endregion

        #region Explicit interface implementations
        /// <summary>
        /// This editor accepts a new designer, offers no settings and has no designer bitmap; the
        /// bitmap setter ignores its value.
        /// </summary>
        bool IDesignerViewUI.InitNewDesigner()
        {
            return true;
        }

        bool IDesignerViewUI.SupportsSettings
        {
            get
            {
                return false;
            }
        }

        bool IDesignerViewUI.ShowSettings()
        {
            return false;
        }

        System.Windows.Media.Imaging.BitmapSource IDesignerViewUI.DesignerBitmap
        {
            get
            {
                return null;
            }
            
            set
            {
            }
        }

        void IDesignerViewUI.Activate()
        {
            Activate();
        }

        void IDesignerViewUI.Deactivate()
        {
            Deactivate();
        }

        void IDesignerViewUI.Close()
        {
            Close();
        }

        void IAlternativeHelpProvider.LaunchHelp()
        {
            LaunchHelp();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Places the tree view in the left panel and the editor in the right panel, hides the
        /// gutter, and turns off QWhale's default menu so that the custom context menu with its
        /// click handlers is used. The text source is owned by components and is disposed with it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptEditor));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.treeView = new EventTreeView();
            this.syntaxEdit = new PeldevioSyntaxEdit(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFind = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGotoLine = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.textSource = new QWhale.Editor.TextSource.TextSource(this.components);
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "SplitContainer");
            this.splitContainer.Name = "SplitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.treeView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.syntaxEdit);
            // 
            // treeView
            // 
            resources.ApplyResources(this.treeView, "Gutter");
            this.treeView.HideSelection = false;
            this.treeView.Name = "Gutter";
            this.treeView.Sorted = true;
            // 
            // syntaxEdit
            // 
            this.syntaxEdit.BackColor = System.Drawing.SystemColors.Window;
            this.syntaxEdit.ContextMenuStrip = this.contextMenuStrip1;
            this.syntaxEdit.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.syntaxEdit, "syntaxEdit");
            this.syntaxEdit.Gutter.Options = ((QWhale.Editor.GutterOptions)(((QWhale.Editor.GutterOptions.EnableBookmarkKeys | QWhale.Editor.GutterOptions.EnableBookmarks) 
            | QWhale.Editor.GutterOptions.DisplayLineNumbers)));
            this.syntaxEdit.Gutter.Visible = false;
            this.syntaxEdit.Name = "syntaxEdit";
            this.syntaxEdit.Outlining.AllowOutlining = true;
            this.syntaxEdit.Selection.InActiveBackColor = System.Drawing.SystemColors.Highlight;
            this.syntaxEdit.Selection.InActiveForeColor = System.Drawing.SystemColors.HighlightText;
            this.syntaxEdit.Source = this.textSource;
            this.syntaxEdit.UseDefaultMenu = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuUndo,
            this.menuRedo,
            this.toolStripSeparator1,
            this.menuCut,
            this.menuCopy,
            this.menuPaste,
            this.menuDelete,
            this.toolStripSeparator2,
            this.menuSelectAll,
            this.toolStripSeparator3,
            this.menuFind,
            this.menuReplace,
            this.menuGotoLine,
            this.menuPrint,
            this.toolStripSeparator4,
            this.menuOptions});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // menuUndo
            // 
            this.menuUndo.Name = "menuUndo";
            resources.ApplyResources(this.menuUndo, "menuUndo");
            this.menuUndo.Click += new System.EventHandler(this.OnUndoCommandClicked);
            // 
            // menuRedo
            // 
            this.menuRedo.Name = "menuRedo";
            resources.ApplyResources(this.menuRedo, "menuRedo");
            this.menuRedo.Click += new System.EventHandler(this.OnRedoCommandClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuCut
            // 
            this.menuCut.Name = "menuCut";
            resources.ApplyResources(this.menuCut, "menuCut");
            this.menuCut.Click += new System.EventHandler(this.OnCutCommandClicked);
            // 
            // menuCopy
            // 
            this.menuCopy.Name = "menuCopy";
            resources.ApplyResources(this.menuCopy, "menuCopy");
            this.menuCopy.Click += new System.EventHandler(this.OnCopyCommandClicked);
            // 
            // menuPaste
            // 
            this.menuPaste.Name = "menuPaste";
            resources.ApplyResources(this.menuPaste, "menuPaste");
            this.menuPaste.Click += new System.EventHandler(this.OnPasteCommandClicked);
            // 
            // menuDelete
            // 
            this.menuDelete.Name = "menuDelete";
            resources.ApplyResources(this.menuDelete, "menuDelete");
            this.menuDelete.Click += new System.EventHandler(this.OnDeleteCommandClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuSelectAll
            // 
            this.menuSelectAll.Name = "menuSelectAll";
            resources.ApplyResources(this.menuSelectAll, "menuSelectAll");
            this.menuSelectAll.Click += new System.EventHandler(this.OnSelectAllCommandClicked);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // menuFind
            // 
            this.menuFind.Name = "menuFind";
            resources.ApplyResources(this.menuFind, "menuFind");
            this.menuFind.Click += new System.EventHandler(this.OnFindCommandClicked);
            // 
            // menuReplace
            // 
            this.menuReplace.Name = "menuReplace";
            resources.ApplyResources(this.menuReplace, "menuReplace");
            this.menuReplace.Click += new System.EventHandler(this.OnReplaceCommandClicked);
            // 
            // menuGotoLine
            // 
            this.menuGotoLine.Name = "menuGotoLine";
            resources.ApplyResources(this.menuGotoLine, "menuGotoLine");
            this.menuGotoLine.Click += new System.EventHandler(this.OnGotoLineCommandClicked);
            // 
            // menuPrint
            // 
            this.menuPrint.Name = "menuPrint";
            resources.ApplyResources(this.menuPrint, "menuPrint");
            this.menuPrint.Click += new System.EventHandler(this.OnPrintCommandClicked);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // menuOptions
            // 
            this.menuOptions.Name = "menuOptions";
            resources.ApplyResources(this.menuOptions, "menuOptions");
            this.menuOptions.Click += new System.EventHandler(this.OnOptionsCommandClicked);
            // 
            // ScriptEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "ScriptEditor";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only top-level nodes are checked, and they are recorded by Name, so expansion inside
        /// nested nodes is not kept.
        /// </summary>
        private System.Collections.Generic.List<string> GetExpandedNodes()
        {
            List<string> expandedNodes = new List<string>();
            if (this.treeView.Nodes != null)
            {
                foreach (System.Windows.Forms.TreeNode treeNode in this.treeView.Nodes)
                {
                    if (treeNode.IsExpanded)
                    {
                        expandedNodes.Add(treeNode.Name);
                    }
                }
            }
            return expandedNodes;
        }

        /// <summary>
        /// Search is limited to top-level nodes, and a node is expanded only when exactly one node
        /// has that name. Missing or duplicated names are skipped.
        /// </summary>
        private void ExpandNodes(List<string> nodesToExpand)
        {
            foreach (var node in nodesToExpand)
            {
                TreeNode[] nodes = this.treeView.Nodes.Find(node, false);
                if (nodes.Length == 1)
                {
                    nodes[0].Expand();
                }
            }
        }

        /// <summary>
        /// Expanded state is captured before the tree is cleared and restored after it is refilled,
        /// so a rebuild does not collapse the nodes the user had open.
        /// </summary>
        private void UpdateScreenTreeview()
        {
            List<string> expandedNodes = this.GetExpandedNodes();

            // Turn off any updates
            this.treeView.SuspendLayout();
            this.treeView.BeginUpdate();

            // Clear the treeview
            this.treeView.Clear();

            // Get the item
            IDesignerProjectItem item = this.ScriptOwner as IDesignerProjectItem;
            if (item != null)
            {
                // Add the screen
                IScreenRootDesigner screenRootDesigner = item.DesignerHost.RootDesigner as IScreenRootDesigner;
                // A screen designer contributes its window and its elements. Any other item
                // contributes the components of its contained object's container, when that object
                // is a Component.
                if (screenRootDesigner != null)
                {
                    this.treeView.Add(screenRootDesigner.ScreenWindow);
                    this.treeView.Add(screenRootDesigner.Elements);
                }
                else
                {
                    // Add the components of the contained object's container, if available
                    System.ComponentModel.Component dataset = item.ContainedObject as System.ComponentModel.Component;
                    if (dataset != null)
                    {
                        this.treeView.Add(dataset.Container.Components);
                    }
                }

                // Turn on/off the editor depending on whether the project item is protected or not.
                bool projectItemEnabled = this.protectableItemService.Value.IsEnabled(item.ContainedObject as IProtectableItem);
                // This is the only place that sets Readonly, which the ScriptText setter then
                // checks. When the owner is not a designer project item, the tree stays empty and
                // the read-only state is unchanged.
                this.syntaxEdit.Readonly = !projectItemEnabled;
                this.treeView.Enabled = projectItemEnabled;
            }

            this.ExpandNodes(expandedNodes);

            // Turn on the updates
            this.treeView.EndUpdate();
            this.treeView.ResumeLayout();
        }

        private void UpdateScriptOwnerText()
        {
            if (ScriptOwner == null)
            {
                return;
            }

            // The owner is written only when its text differs. Together with the comparison in
            // OnScriptTextChanged, this keeps the two directions of sync from rewriting identical
            // text, should setting the owner's text raise ScriptTextChanged.
            if (String.Compare(ScriptOwner.ScriptText, ScriptText) != 0)
            {
                ScriptOwner.ScriptText = ScriptText;
            }
        }
        
        private void OnSyntaxEditTextChanged(object sender, EventArgs e)
        {
            this.UpdateScriptOwnerText();
        }

        private void OnSyntaxEditKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+S does not trigger a save.
            if (e.KeyCode == Keys.S &&
                e.Modifiers == Keys.Control)
            {
                CommandFacade.Instance.SaveProject();
            }
        }

        private void OnOptionSelected()
        {
            this.syntaxEdit.DisplayEditorSettingsDialog();
        }

        private void ShowPrintDialog()
        {
            this.syntaxEdit.Printing.ExecutePrintDialog();
        }

        private void ShowSearchDialog()
        {
            this.syntaxEdit.DisplaySearchDialog();
        }

        private void ShowReplaceDialog()
        {
            this.syntaxEdit.DisplayReplaceDialog();
        }

        private void ShowGotoLineDialog()
        {
            this.syntaxEdit.DisplayGotoLineDialog();
        }

        private void OnOptionsCommandClicked(object sender, EventArgs e)
        {
            this.OnOptionSelected();
        }

        private void OnPrintCommandClicked(object sender, EventArgs e)
        {
            this.ShowPrintDialog();
        }

        private void OnGotoLineCommandClicked(object sender, EventArgs e)
        {
            this.ShowGotoLineDialog();
        }

        private void OnReplaceCommandClicked(object sender, EventArgs e)
        {
            this.ShowReplaceDialog();
        }

        private void OnFindCommandClicked(object sender, EventArgs e)
        {
            this.ShowSearchDialog();
        }

        private void OnSelectAllCommandClicked(object sender, EventArgs e)
        {
            this.syntaxEdit.Selection.SelectAll();
        }

        private void OnDeleteCommandClicked(object sender, EventArgs e)
        {
            this.syntaxEdit.Selection.DeleteRight();
        }

        private void OnPasteCommandClicked(object sender, EventArgs e)
        {
            // Each clipboard and history action is guarded by its matching Can check, so a click
            // does nothing when the action is unavailable.
            if (this.syntaxEdit.Selection.CanPaste())
            {
                this.syntaxEdit.Selection.Paste();
            }
        }

        private void OnCopyCommandClicked(object sender, EventArgs e)
        {
            if (this.syntaxEdit.Selection.CanCopy())
            {
                this.syntaxEdit.Selection.Copy();
            }
        }

        private void OnCutCommandClicked(object sender, EventArgs e)
        {
            if (this.syntaxEdit.Selection.CanCut())
            {
                this.syntaxEdit.Selection.Cut();
            }
        }

        private void OnRedoCommandClicked(object sender, EventArgs e)
        {
            if (this.textSource.CanRedo())
            {
                this.textSource.Redo();
            }
        }

        private void OnUndoCommandClicked(object sender, EventArgs e)
        {
            if (this.textSource.CanUndo())
            {
                this.textSource.Undo();
            }
        }

        /// <summary>
        /// The field is set to null even when it was already null, so ScriptDataParser will rebuild
        /// a parser on its next read.
        /// </summary>
        private void DisposeParser()
        {
            if (this.scriptDataParser != null)
            {
                this.scriptDataParser.Dispose();
            }

            this.scriptDataParser = null;
        }

        private void InitializeTextSource()
        {
            this.syntaxEdit.TextChanged += this.OnSyntaxEditTextChanged;
            // Reading the property creates the parser here, and the same instance is later handed
            // to RefreshScriptParser.
            this.textSource.Lexer = this.ScriptDataParser;
            this.syntaxEdit.KeyDown += this.OnSyntaxEditKeyDown;
            this.contextMenuStrip1.Opening += this.OnContextMenuOpening;
        }

        private PeldevioScriptingCsParser CreateParser()
        {
            // The parser starts in state 0 with outlining and code completion enabled, which the
            // outlining setting in InitializeComponent makes use of.
            var newParser = new PeldevioScriptingCsParser
            {
                DefaultState = 0
            };

            newParser.Options = SyntaxOptions.Outline | SyntaxOptions.CodeCompletion;
            return newParser;
        }

        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Menu states are recomputed each time the menu opens. Delete is enabled whenever
            // there is any text, whatever the selection, and Select All, Find, Replace, Go To
            // Line, Print and Options are never disabled here.
            this.menuUndo.Enabled = textSource.CanUndo();

            this.menuCopy.Enabled = syntaxEdit.Selection.CanCopy();

            this.menuCut.Enabled = syntaxEdit.Selection.CanCut();

            this.menuDelete.Enabled = textSource.Text != string.Empty;

            this.menuPaste.Enabled = syntaxEdit.Selection.CanPaste();

            this.menuRedo.Enabled = textSource.CanRedo();
        }

        private void OnScriptTextChanged(object sender, EventArgs e)
        {
            // The owner's text is read on the calling thread and captured, so the UI thread
            // assigns exactly the value that was compared.
            string ownerScriptText = this.ScriptOwner.ScriptText;
            if (ownerScriptText != this.ScriptText)
            {
                System.Action updateText = () =>
                {
                    // UpdateEditor runs first so the read-only state is recomputed before the
                    // setter checks it.
                    this.UpdateEditor();
                    this.ScriptText = ownerScriptText;
                };

                // When called off the UI thread, the update is marshalled with a blocking Invoke,
                // and the handler returns only after the UI thread has applied it.
                if (this.InvokeRequired)
                {
                    this.Invoke(updateText);
                    return;
                }

                updateText();
            }
        }

        /// <summary>
        /// Only the parser is refreshed; the tree view is left as it is.
        /// </summary>
        private void OnResolvedPackagesChanged(object sender, EventArgs e)
        {
            this.scriptEditorParserService.Value.RefreshScriptParser(this.ScriptOwner, this.ScriptDataParser);
        }
        #endregion Private methods

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer;
        private EventTreeView treeView;
        private PeldevioSyntaxEdit syntaxEdit;
        private QWhale.Editor.TextSource.TextSource textSource;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuUndo;
        private ToolStripMenuItem menuRedo;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuCut;
        private ToolStripMenuItem menuCopy;
        private ToolStripMenuItem menuPaste;
        private ToolStripMenuItem menuDelete;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem menuSelectAll;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem menuFind;
        private ToolStripMenuItem menuReplace;
        private ToolStripMenuItem menuGotoLine;
        private ToolStripMenuItem menuPrint;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem menuOptions;

        #region Private fields

        private readonly ILazy<IProtectableItemServiceIde> protectableItemService;
        private readonly ILazy<IScriptEditorParserService> scriptEditorParserService;

        private readonly ILazy<ISystemGenerationService> systemGenerationService;
        /// <summary>
        /// The parser is created lazily and doubles as the text source's lexer. DisposeParser
        /// disposes it and sets the field to null.
        /// </summary>
        private PeldevioScriptingCsParser scriptDataParser;

        private ScriptEditorHelpLauncher helpLauncher;
        /// <summary>
        /// Set only by a disposing call to Dispose and used to make later calls return early.
        /// </summary>
        private bool disposed;

        private readonly IScriptOwner scriptOwner;
        #endregion Private fields
    }
}
