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
    /// Interaction logic for ButtonBarView.xaml
    /// </summary>
    public class ButtonBarView : UserControl, IComponentConnector
    {
        internal System.Windows.Controls.StackPanel LeftPanel;
        internal System.Windows.Controls.StackPanel RightPanel;
        private bool _contentLoaded;

        public ButtonBarView()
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
            System.Uri resourceLocater = new System.Uri("/Ide;component/transfergui/views/controls/buttonbarview.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\..\Views\Controls\ButtonBarView.xaml"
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
            switch (connectionId)
            {
                case 1:
                    this.LeftPanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 2:
                    this.RightPanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
