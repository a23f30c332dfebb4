using System;
using System.ComponentModel.Design;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Features;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// One-time registration of editors for <see cref="T:Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenRootDesigner"/> objects.
    ///  </summary>
    [PeldevioTool]
    public class ScreenDesignerEditorRegistrationTool : ToolBaseIde
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenDesignerEditorRegistrationTool"/> class.
        /// </summary>
        public ScreenDesignerEditorRegistrationTool()
            : this(
                GetServiceLazy<IEditorProvider>(),
                GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Registers the feature access.
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            // Calls the base registration first so this tool only adds the XAML editor holder
            // feature on top of whatever access the base class already registers.
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new XamlEditorHolderFeature(false));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenDesignerEditorRegistrationTool"/> class.
        /// </summary>
        /// <param name="editorProvider">The editor provider.</param>
        /// <param name="featureSecurityServiceLazy">The feature security service lazy.</param>
        private ScreenDesignerEditorRegistrationTool(
            ILazy<IEditorProvider> editorProvider,
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceLazy)
        {
            _editorProvider = editorProvider;
            _featureSecurityServiceLazy = featureSecurityServiceLazy;
        }

        #endregion Constructors

        #region Tool Members

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Init()
        {
            // The base initialization runs before the editors are registered, so any setup it does
            // is in place before an editor factory can be called.
            base.Init();
            RegisterPageDesignerEditors();
        }

        /// <summary>
        /// Registers the page designer editors.
        /// </summary>
        private void RegisterPageDesignerEditors()
        {
            // Both editors are registered for ScreenRootDesigner and share the scene editor type,
            // and they differ only in position. The XAML editor holder uses the XAML editor's position,
            // while the alias holder takes the scene editor's position.
            RegisterEditor(new PositioningInfo(SceneEditor.EditorType, XamlEditor.EditorPosition), CreateSceneEditor);

            // The alias editor holder is created on every call to this factory, and unlike the
            // scene editor it does not depend on feature activation.
            RegisterEditor(new PositioningInfo(SceneEditor.EditorType, SceneEditor.EditorPosition), sp => new Alias.ScreenAliasEditorHolder(sp));
        }

        /// <summary>
        /// Registers the editor.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="editor">The editor.</param>
        private void RegisterEditor(PositioningInfo info, Func<IDesignerHost, IDesignerEditor> editor)
        {
            // The lazy provider is resolved here on first use rather than in the constructor, so
            // the provider service only has to exist by the time Init runs.
            _editorProvider.Value.RegisterEditor<ScreenRootDesigner>(info, editor);
        }

        /// <summary>
        /// Creates the scene editor.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        private IDesignerEditor CreateSceneEditor(IServiceProvider serviceProvider)
        {
            // The feature check happens each time an editor is created, not once at registration.
            // This means activating or deactivating the feature later changes what the next
            // designer gets.
            if (!_featureSecurityServiceLazy.Value.IsActivated<XamlEditorHolderFeature>())
                return null;

            // A null result from this factory means the feature is off, and no XAML editor holder
            // is created.
            return new XamlEditorHolder(serviceProvider);
        }

        #endregion Tool Members

        #region Fields

        /// <summary>
        /// The editor provider.
        /// </summary>
        private readonly ILazy<IEditorProvider> _editorProvider;

        /// <summary>
        /// The feature security service lazy
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceLazy;

        #endregion Fields
    }
}
