using System;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    /// <summary>
    /// ScriptEditorHolder class.
    /// </summary>
    public class ScriptEditorHolder : DesignerEditorHolder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptEditorHolder" /> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public ScriptEditorHolder(IServiceProvider serviceProvider)
            : base(null, serviceProvider, "ScriptEditor", TextsIde.ResourceManager.GetObject("ScriptEditor") as string)
        {
        }

        /// <summary>
        /// Creates the editor control.
        /// </summary>
        /// <returns>Editor control.</returns>
        protected override object CreateEditorControl()
        {
            // The control comes from the shared script editor service, so every holder shows the
            // same editor instance.
            var scriptEditorService = ServiceProvider.GetService<IScriptEditorService>();
            return scriptEditorService.ScriptEditor.Control;
        }

        /// <summary>
        /// The editor control is assumed to implement IDesignerViewUI; any other control makes this
        /// cast throw.
        /// </summary>
        private IDesignerViewUI ViewUI
        {
            get { return (IDesignerViewUI)EditorControl; }
        }

        /// <summary>
        /// Activates the tool pane.
        /// </summary>
        /// <param name="reactivation">if set to <c>true</c> [reactivation].</param>
        protected override void Activate(bool reactivation)
        {
            // The reactivation flag is not used; activation is forwarded to the view in the same
            // way each time.
            ViewUI.Activate();
        }

        /// <summary>
        /// Deactivates the editor control.
        /// </summary>
        protected override void Deactivate()
        {
            ViewUI.Deactivate();
        }

        /// <summary>
        /// Closes the editor control.
        /// </summary>
        protected override void Close()
        {
            // Close is skipped when the control was never created, so closing does not create the
            // editor just to close it.
            if (IsEditorControlCreated)
            {
                ViewUI.Close();
            }
        }
    }
}
