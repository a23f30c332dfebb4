/*
 * Provides a drop-down property-grid editor for choosing an OPC server by ProgId. The editor
 * creates the browser control, seeds its Server with the current value, subscribes to the
 * control's selection-done event so that finishing a choice closes the drop-down, and returns the
 * control's Server once the drop-down returns. When the control loads, it fills its tree with a
 * local-host entry and one entry per server reported by ServerManager. It then selects the entry
 * whose ProgId matches the current value.
 */
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using OPCDriverManager;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
  public class OPCClientServerBrowserControl : DropDownBrowserControl
  {
    public OPCClientServerBrowserControl()
    {
      InitializeComponent();
      this.m_Server = string.Empty;
      this.Description = Resources.Texts.TextsIde.SelectAOPCServerOfYourChoice;
    }

    public OPCClientServerBrowserControl(ITypeDescriptorContext context)
      : this()
    {
      m_Context = context;
    }

    public string Server
    {
      get { return m_Server; }
      set { m_Server = value; }
    }

    public override string Value
    {
      get { return this.Server; }
      set { this.Server = value; }
    }
    string m_Server;
    #region method
    private void OPCClientServerBrowserControl_Load(object sender, EventArgs e)
    {
      this.UpdateDataItems();
      // The match is case-insensitive against node Name, which holds the ProgId.
      if (this.Server != string.Empty)
      {
        SelectNode(this.Server);
      }
      // Nothing matched, so the first node is selected. Selecting it fires AfterSelect, which
      // would overwrite Server with that node's empty Name, so the configured value is saved and
      // restored.
      if (m_TreeView.SelectedNode == null)
      {
        string configuredServer = this.Server;
        // Index 0 always exists, because UpdateDataItems adds the local-host node first.
        m_TreeView.SelectedNode = m_TreeView.Nodes[0];
        this.Server = configuredServer;
      }
    }
    /// <summary>
    /// Rebuilds the tree from scratch. Server nodes are added at the top level as siblings of the
    /// local-host node, not as its children. Each server node shows the server's Name and stores
    /// its ProgId in node Name.
    /// </summary>
    public void UpdateDataItems()
    {
      int n;
      ServerInfo[] info;
      m_TreeView.BeginUpdate();
      m_TreeView.Nodes.Clear();
      TreeNode parent;
      parent = m_TreeView.Nodes.Add(Resources.Strings.StringsFileIde.LocalHost);
      parent.ImageKey = Resources.Strings.StringsFileIde.LocalIcon;
      parent.SelectedImageKey = parent.ImageKey;
      ServerManager manager;
      manager = new ServerManager();
      info = manager.GetServers();
      for (n = 0; n < info.Length; n++)
      {
        ServerInfo sinfo;
        TreeNode node;
        sinfo = info[n];
        node = m_TreeView.Nodes.Add(sinfo.Name);
        node.Name = sinfo.ProgId;
        node.ImageKey = Resources.BitmapsResources.OPCClientServerIcon;
        node.SelectedImageKey = node.ImageKey;
      }
      m_TreeView.EndUpdate();
    }

    /// <summary>
    /// Searches only top-level nodes and selects the first match. Returns false when none matches.
    /// </summary>
    private bool SelectNode(string progId)
    {
      foreach (TreeNode node in m_TreeView.Nodes)
      {
        if (string.Compare(node.Name, progId, true) == 0)
        {
          SetSelectedNode(node);
          return true;
        }
      }
      return false;
    }

    private void SetSelectedNode(TreeNode node)
    {
      m_TreeView.BeginUpdate();
      node.EnsureVisible();
      m_TreeView.SelectedNode = node;
      m_TreeView.EndUpdate();
    }
    #endregion

    #region event handler
    private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // Server takes node Name rather than its text. For the local-host node, Name is empty, so
      // choosing it clears Server.
      if (!string.IsNullOrEmpty(e.Node.Text))
      {
        Server = e.Node.Name;
      }
      else
      {
        Server = string.Empty;
      }
    }
    /// <summary>
    /// Enter and double-click both signal that the choice is finished.
    /// </summary>
    private void m_TreeView_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        FireSelectionDone();
      }
    }
    private void m_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      FireSelectionDone();
    }
    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // m_TreeView
      // 
      this.m_TreeView.LineColor = Color.Black;
      // 
      // OPCClientServerBrowserControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Name = "OPCClientServerBrowserControl";
      this.m_TreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.m_TreeView_NodeMouseDoubleClick);
      this.m_TreeView.AfterSelect += new TreeViewEventHandler(this.m_TreeView_AfterSelect);
      this.m_TreeView.KeyDown += new KeyEventHandler(this.m_TreeView_KeyDown);
      this.ResumeLayout(false);
      this.Load += new EventHandler(this.OPCClientServerBrowserControl_Load);

    }
    #endregion
    /// <summary>
    /// Disposes the components container only when disposing is true and the container exists.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    private System.ComponentModel.ITypeDescriptorContext m_Context;
    private System.ComponentModel.IContainer components = null;
  }

  public class OPCClientServerBrowserEditor : UITypeEditor
  {
    IWindowsFormsEditorService m_EditorService = null;

    /// <summary>
    /// Without a context, this falls back to the base edit style instead of a drop-down.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if (context != null)
      {
        return UITypeEditorEditStyle.DropDown;
      }
      return base.GetEditStyle(context);
    }

    /// <summary>
    /// DropDownControl blocks until the drop-down is closed. The control's Server is returned
    /// however the drop-down closed. The value must be a string or null for the cast.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      if (context != null && provider != null)
      {
        this.m_EditorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        if (m_EditorService != null)
        {
          OPCClientServerBrowserControl control = new OPCClientServerBrowserControl(context);
          ISelection selection = control;
          control.Server = (string)value;
          if (selection != null)
            selection.SelectionDone += new EventHandler(selection_SelectionDone);
          m_EditorService.DropDownControl(control);
          return control.Server;
        }
      }
      return base.EditValue(context, provider, value);
    }

    /// <summary>
    /// Uses the editor service stored by the most recent EditValue call.
    /// </summary>
    void selection_SelectionDone(object sender, EventArgs e)
    {
      m_EditorService.CloseDropDown();
    }

    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }
  }
}
