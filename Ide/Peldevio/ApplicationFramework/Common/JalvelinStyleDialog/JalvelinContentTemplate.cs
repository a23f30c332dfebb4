namespace Peldevio.ApplicationFramework.Common.JalvelinStyleDialog
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics;
    using System.Windows.Markup;
    using System.ComponentModel;
    
    // 摘要:
    //     Represents a dictionary that holds a set of implicit styles and resources.
    public class JalvelinContentTemplate : ResourceDictionary, IComponentConnector
    {
        private bool _contentLoaded;

        public JalvelinContentTemplate()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("Resources/JalvelinContentTemplate.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\HarrisStyleDialog/JalvelinContentTemplate.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }
    }
}
