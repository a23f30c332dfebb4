/*
 * Implements the PDF viewer for simulation. The attributes register it with the platform factory
 * as the IPdfViewer implementation for simulation use. It shows a read-only, multiline text box
 * that fills the control and holds the localized no-simulation text. Every viewer operation either
 * does nothing or returns a fixed value.
 */
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Controls;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
  [PlatformFactorySimulationUsage]
  [PlatformFactory(typeof(PdfViewerSim), typeof(IPdfViewer))]
  public class PdfViewerSim : PdfViewerBase
  {        
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox textBox;

    public PdfViewerSim()
    {
      InitializeComponent();

      BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      
      textBox.Text = TextsCF.PdfNoSimulation;
    }

    protected override string FileName
    {
      get
      {
        return m_FileName;
      }
      // The assigned value is discarded and an empty file name is stored instead.
      set
      {
        m_FileName = "";
      }
    }

    protected override bool LoadPdfDocument(string filename, int pageNumber)
    {
      // Loading always reports failure, whatever the file and page.
      return false;
    }

    protected override void GotoPage(int pageIndex)
    {
    }

    protected override void FitToViewWidth()
    {
    }

    protected override void Zoom(double zoomFactor)
    {
    }

    protected override bool UpdateTableOfContents(System.Windows.Forms.TreeView tocTreeView)
    {
      // Reports success without adding anything to the tree.
      return true;
    }

    protected override int ActivePageIndex
    {
      // Together with NumberOfPages, this presents a single page at index 0.
      get { return 0; }
    }

    protected override int NumberOfPages
    {
      get { return 1; }
    }

    protected override void Dispose (bool disposing)
    {
      // The container is disposed only on an explicit Dispose, not during finalization, before
      // base cleanup runs.
      if (disposing == true)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose (disposing);
    }

    private void InitializeComponent()
    {
      textBox = new System.Windows.Forms.TextBox();
      SuspendLayout();
      // 
      // textBox
      // 
      textBox.BackColor = System.Drawing.SystemColors.Info;
      textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      textBox.Dock = System.Windows.Forms.DockStyle.Fill;
      textBox.Font = new System.Drawing.Font("", 10F, System.Drawing.FontStyle.Bold);
      textBox.Location = new System.Drawing.Point(0, 0);
      textBox.Multiline = true;
      textBox.Name = "";
      textBox.ReadOnly = true;
      textBox.Size = new System.Drawing.Size(458, 382);
      textBox.TabIndex = 0;
      // 
      // PdfViewerSim
      // 
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      Controls.Add(textBox);
      Name = "";
      Size = new System.Drawing.Size(458, 382);
      ResumeLayout(false);
    }
  }
}
