namespace Peldevio.ApplicationFramework.Transfer
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// IpSettings
    /// </summary>
    public partial class IpSettings : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        internal Peldevio.ApplicationFramework.Transfer.IpSettings m_ProjectTransferWindow;
        
        internal System.Windows.Controls.Button m_OkButton;
        
        internal System.Windows.Controls.Button m_CancelButton;
        
        internal System.Windows.Controls.WrapPanel Controller;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/TransferClientToolsIde;component/transfer/ipsettings.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\Transfer\IpSettings.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.m_ProjectTransferWindow = ((Peldevio.ApplicationFramework.Transfer.IpSettings)(target));
            
            #line 9 "..\..\Transfer\IpSettings.xaml"
            this.m_ProjectTransferWindow.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnDragStart);
            
            #line default
            #line hidden
            return;
            case 2:
            this.m_OkButton = ((System.Windows.Controls.Button)(target));
            
            #line 63 "..\..\Transfer\IpSettings.xaml"
            this.m_OkButton.Click += new System.Windows.RoutedEventHandler(this.OnOkButtonClick);
            
            #line default
            #line hidden
            return;
            case 3:
            this.m_CancelButton = ((System.Windows.Controls.Button)(target));
            return;
            case 4:
            this.Controller = ((System.Windows.Controls.WrapPanel)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
