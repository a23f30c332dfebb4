/*
 * A code editor control that takes keyboard focus back whenever its completion list or hint popup
 * closes. The container constructor attaches the handlers, and Dispose detaches them before
 * disposing the base control.
 */
using System.ComponentModel;
using QWhale.Editor;
using QWhale.Syntax;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public class PeldevioSyntaxEdit : SyntaxEdit
    {
        public PeldevioSyntaxEdit()
        {
        }

        /// <summary>
        /// The parameterless constructor attaches no popup handlers, so only instances built
        /// through this overload restore focus.
        /// </summary>
        public PeldevioSyntaxEdit(IContainer container)
           : this()
        {
            // Remove PopUpBox display key is missing when ClosePopup occurring --> Focus to Editor
            this.CodeCompletionBox.ClosePopup += OnCodeCompletionBoxClosePopup;
            this.CodeCompletionHint.ClosePopup += OnCodeCompletionHintClosePopup;
        }

        private void OnCodeCompletionBoxClosePopup(object sender, ClosingEventArgs e)
        {
            this.Focus();
        }

        private void OnCodeCompletionHintClosePopup(object sender, ClosingEventArgs e)
        {
            this.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            // For instances built without handlers, these removals do nothing, since removing a
            // delegate that was never added has no effect.
            if(this.CodeCompletionBox != null)
            {
                this.CodeCompletionBox.ClosePopup -= OnCodeCompletionBoxClosePopup;
                this.CodeCompletionHint.ClosePopup -= OnCodeCompletionHintClosePopup;
            }

            base.Dispose(disposing);
        }
    }
}
