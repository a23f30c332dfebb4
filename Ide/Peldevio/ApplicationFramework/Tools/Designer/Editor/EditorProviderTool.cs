/*
 * Creates one EditorProvider and publishes it under both its public and internal editor-provider
 * service interfaces.
 */
using Core.Api.Service;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.Designer.Editor.Private;
using Core.Api.DI;



namespace Peldevio.ApplicationFramework.Tools.Designer.Editor
{
    [PeldevioTool]
    class EditorProviderTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // A single instance backs both registrations, so editors added through either
            // interface come back through the other, because they share one dictionary.
            var editorProvider = new EditorProvider();
            RegisterService<IEditorProvider>(editorProvider);
            RegisterService<IEditorProviderInternal>(editorProvider);
        }
    }
}
