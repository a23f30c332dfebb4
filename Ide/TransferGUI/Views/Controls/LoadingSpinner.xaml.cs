using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TransferGUI.Views.Controls
{
    /// <summary>
    /// Interaction logic for LoadingSpinner.xaml
    /// </summary>
    public class LoadingSpinner : UserControl, IComponentConnector
    {
        private bool _contentLoaded;

        public LoadingSpinner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "8.0.2.0")]
        public void InitializeComponent()
        {
            #pragma warning disable 1634, 1691
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Ide;component/transfergui/views/controls/loadingspinner.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\..\Views\Controls\LoadingSpinner.xaml"
            Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
            #pragma warning restore 1634, 1691
        }

        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "8.0.2.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
