/*
 * Shows the script editor whenever this designer view's visibility changes, by looking up the
 * script editor service on the designer host and calling ShowEditor, then passes the change on to
 * the base class.
 */
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.ScriptModule
{
    public class ScriptModuleDesignerView : CaptionDesignerViewBase
    {
        private System.ComponentModel.IContainer components;

        public ScriptModuleDesignerView()
        {
            InitializeComponent();
        }

        protected override void InitializeView()
        {            
            base.InitializeView();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Runs on every visibility change, hiding as well as showing; if there is no designer,
            // host or service, the editor is skipped but the base handler still runs.
            if (DesignerBase != null)
            {
                if (DesignerHost != null)
                {
                    IScriptEditorService scriptEditorService = DesignerHost.GetService(typeof(IScriptEditorService)) as IScriptEditorService;
                    if (scriptEditorService != null)
                    {
                        scriptEditorService.ShowEditor();
                    }
                }
            }

            base.OnVisibleChanged(e);
        }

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

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
