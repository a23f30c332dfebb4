/*
 * Wraps a Windows Forms dialog so callers can close it and watch for its closing through
 * IClosableDialogCF. The adapter listens to the form's Closed event only while it has listeners of
 * its own, and passes each close on with itself as sender. Two adapters are equal when they wrap
 * the same form instance.
 */
namespace Peldevio.ApplicationFramework.Controls.Adapters
{
    using System;
    using System.Windows.Forms;

    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// This class provides a <see cref="IClosableDialogCF"/> interface from an original <see cref="Form"/> dialog.
    /// </summary>
    public class ClosableDialogFormAdapter : IClosableDialogCF
    {
        public ClosableDialogFormAdapter(Form form)
        {
            this.formDialog = form;
        }

        private readonly Form formDialog;

        public event EventHandler Closed
        {
            add
            {
                // The form is hooked only for the first listener, so it is subscribed at most once
                // however many listeners are added.
                if (closed == null)
                {
                    formDialog.Closed += OnFormClosed;
                }

                closed += value;
            }

            remove
            {
                closed -= value;
                // The form is unhooked only once the last listener is gone.
                if (closed != null)
                {
                    return;
                }

                formDialog.Closed -= OnFormClosed;
            }
        }

        public void Close()
        {
            // Abort is set before closing, so a caller waiting on ShowDialog gets Abort as the
            // result.
            formDialog.DialogResult = DialogResult.Abort;
            formDialog.Close();
        }

        public override bool Equals(object obj)
        {
            if (obj is ClosableDialogFormAdapter)
            {
                // Forms are compared by reference, which matches the hash taken from the wrapped
                // form.
                return ((ClosableDialogFormAdapter)obj).formDialog == this.formDialog;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.formDialog.GetHashCode();
        }

        private void OnFormClosed(object o, EventArgs e)
        {
            OnClosed(e);
        }

        private void OnClosed(EventArgs e)
        {
            if (closed == null)
            {
                return;
            }

            closed(this, e);
        }

        private event EventHandler closed;
    }
}
