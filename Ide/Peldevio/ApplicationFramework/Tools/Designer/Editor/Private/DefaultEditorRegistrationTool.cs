/*
 * When the tool initialises, registers a script editor holder factory as a default editor for root
 * designers, and grants access to the script editor holder feature. The editor provider and type
 * list service are held as lazy handles and read through Value only inside Init and the factory.
 * Whether a particular designer host gets the editor is decided each time the factory runs, not at
 * registration.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Script.Editor;
using Peldevio.ApplicationFramework.Tools.Script.Editor.Features;

using Core.Api.DI;


namespace Peldevio.ApplicationFramework.Tools.Designer.Editor.Private
{
    [PeldevioTool]
    public class DefaultEditorRegistrationTool : ToolBaseIde
    {
        private readonly ILazy<IEditorProvider> editorProvider;
        private readonly ILazy<ITypeListService> typeListService;

        public DefaultEditorRegistrationTool()
            : this(GetServiceLazy<IEditorProvider>(), GetServiceLazy<ITypeListService>())
        {
        }

        private DefaultEditorRegistrationTool(ILazy<IEditorProvider> editorProvider, ILazy<ITypeListService> typeListService)
        {
            this.editorProvider = editorProvider;
            this.typeListService = typeListService;
        }

        protected override void Init()
        {
            base.Init();

            RegisterDefaultEditors();
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new ScriptEditorHolderFeature(true));
        }

        /// <summary>
        /// Decision rules: a component type with no designer info gets no editor. Without the
        /// general script feature, it qualifies only if the screen-only feature is activated and
        /// the component is a Screen. Otherwise the designer metadata's Scriptable flag decides.
        /// </summary>
        private bool ShouldRegisterScriptEditor(IComponent component)
        {
            var designerInfo = typeListService.Value.GetDesignerInfo(component.GetType());
            if (designerInfo == null)
            {
                return false;
            }

            if (!ServiceContainerCF.GetService<IFeatureSecurityService>().IsActivated<ScriptEditorHolderFeature>())
            {
                // The type comparison is exact, so a subclass of Screen does not qualify here.
                return ServiceContainerCF.GetService<IFeatureSecurityService>().IsActivated<ScreenScriptEditorHolderFeature>() &&
                    component.GetType() == typeof(Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen);
            }

            return designerInfo.Metadata.Scriptable;
        }

        private void RegisterDefaultEditors()
        {
            // The factory yields null instead of an editor when the host's RootComponent does not
            // qualify; the check runs on every invocation.
            Func<IDesignerHost, IDesignerEditor> materialEditor = host => ShouldRegisterScriptEditor(host.RootComponent) ? new ScriptEditorHolder(host) : null;
            // Keyed on IRootDesigner, so EditorProvider appends this factory for every queried
            // type assignable to IRootDesigner, in EditorType Panel0 with sort hint 0.
            editorProvider.Value.RegisterEditor<IRootDesigner>(new PositioningInfo(EditorType.Panel0, 0), materialEditor);
        }
    }
}
