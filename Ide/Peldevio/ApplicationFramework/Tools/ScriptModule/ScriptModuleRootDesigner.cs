/*
 * Root designer that names ScriptModuleDesignerView as its view type, yet answers view requests
 * with the host's script editor instead.
 */
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel.Design;
namespace Peldevio.ApplicationFramework.Tools.ScriptModule
{
    public class ScriptModuleRootDesigner : DesignerBase
    {
        public ScriptModuleRootDesigner()
            : base(typeof(ScriptModuleDesignerView))
        {
        }

        /// <summary>
        /// The technology argument is ignored; null is returned when the host has no script editor
        /// service.
        /// </summary>
        protected override object GetView(ViewTechnology technology)
        {
            IScriptEditorService scriptEditorService = DesignerHost.GetService(typeof(IScriptEditorService)) as IScriptEditorService;
            if (scriptEditorService != null)
            {
                return scriptEditorService.ScriptEditor;
            }

            return null;
        }
    }
}
