using System;
using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// The editor holder for the XAML editor
    /// </summary>
    public class XamlEditorHolder : DesignerEditorHolder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XamlEditorHolder"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public XamlEditorHolder(IServiceProvider serviceProvider)
            : base(typeof(XamlEditor), serviceProvider, nameof(XamlEditor), TextsIde.XamlEditorDisplayName)
        {
        }

        /// <summary>
        /// Gets a reference to this editor's controls
        /// </summary>
        private XamlEditor XamlEditor
        {
            // The cast throws if EditorControl is not a XamlEditor. The base constructor is given
            // typeof(XamlEditor) for that control.
            get { return (XamlEditor)EditorControl; }
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        /// <param name="reactivation">if set to <c>true</c> [reactivation].</param>
        protected override void Activate(bool reactivation)
        {
            // The selection is cleared before the editor takes input, so no designer selection
            // stays active while the XAML text is being edited.
            ServiceProvider.GetService<ISelectionService>().SetSelectedComponents(null);
            // Input is acquired only after the selection has been cleared.
            XamlEditor.Activate();
        }

        /// <summary>
        /// Deactivates this instance.
        /// </summary>
        protected override void Deactivate()
        {
            // Input is released first, and only then is multi-language turned back on when leaving
            // the XAML editor.
            XamlEditor.Deactivate();
            ServiceProvider.GetService<IMultiLanguageDesignerService>().ActivateMultiLanguage();
        }
    }
}
