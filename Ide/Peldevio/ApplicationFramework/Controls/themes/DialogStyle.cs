namespace Peldevio.ApplicationFramework.Controls.themes
{
    using System;
    using System.Diagnostics;
    using System.Windows.Markup;
    using System.Windows;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Controls.Controls;
    
    
    public class DialogStyle : ResourceDictionary, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        private bool _contentLoaded;
        
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.Button)sender).FindVisualAncestor<Dialog>().CloseWithCancel();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Controls;component/themes/dialogstyle.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\..\..\Controls\themes\DialogStyle.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            if ((connectionId == 4))
            {
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnCancelClick);
            }
        }
    }
}
