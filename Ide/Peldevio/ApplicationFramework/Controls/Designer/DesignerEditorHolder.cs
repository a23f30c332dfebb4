using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>
    /// An editor pane of a designer window (beside the design pane): the holder sits in the pane and
    /// creates its editor control when it is first needed.
    /// </summary>
    public class DesignerEditorHolder : UserControl, IDesignerEditor
    {
        private readonly Type editorType;
        private object editorControl;
        private WindowsFormsHost container;

        /// <summary>
        /// editorType is the editor control's type, built with the service provider; null when the holder creates it itself.
        /// </summary>
        protected DesignerEditorHolder(Type editorType, IServiceProvider serviceProvider, string name, string displayName)
        {
            this.editorType = editorType;
            ServiceProvider = serviceProvider;
            Name = name;
            DisplayName = displayName;
        }

        public string DisplayName { get; }

        public FrameworkElement Container
        {
            get { return container ?? (container = new WindowsFormsHost { Child = this }); }
        }

        protected IServiceProvider ServiceProvider { get; }

        protected bool IsEditorControlCreated
        {
            get { return editorControl != null; }
        }

        /// <summary>
        /// The editor control, created and placed in the holder on first use.
        /// </summary>
        protected object EditorControl
        {
            get
            {
                if (editorControl == null)
                {
                    editorControl = CreateEditorControl();
                    var control = editorControl as Control ?? new ElementHost { Child = (UIElement)editorControl };
                    control.Dock = DockStyle.Fill;
                    Controls.Add(control);
                }

                return editorControl;
            }
        }

        protected virtual object CreateEditorControl()
        {
            return Activator.CreateInstance(editorType, ServiceProvider);
        }

        protected virtual void Activate(bool reactivation)
        {
            var created = EditorControl;
        }

        protected virtual void Deactivate()
        {
        }

        protected virtual void Close()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && editorControl is IDisposable disposable && !(editorControl is Control))
            {
                disposable.Dispose();
            }

            base.Dispose(disposing);
        }

        void IDesignerEditor.Activate(bool reactivation)
        {
            Activate(reactivation);
        }

        void IDesignerEditor.Deactivate()
        {
            Deactivate();
        }

        void IDesignerEditor.Close()
        {
            Close();
        }
    }
}
