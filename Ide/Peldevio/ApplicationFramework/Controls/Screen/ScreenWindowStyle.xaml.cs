namespace Peldevio.ApplicationFramework.Controls.Screen
{
   using System;
   using System.CodeDom.Compiler;
   using  System.Windows;
   using  System.Windows.Controls;
   using  System.Windows.Input;
   using System.Windows.Markup;

   /// <summary>
   /// Interaction logic for ScreenWindowStyle.xaml
   /// </summary>
   public class ScreenWindowStyle : ResourceDictionary, IComponentConnector, IStyleConnector
   {
      /// <summary>
      /// Handles the Click event of the Button control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
      private void Button_Click(object sender, RoutedEventArgs e)
      {
         // Close the window.
         var screenPopupWindow = ((Button)sender).FindVisualAncestor<ScreenPopupWindow>();
         screenPopupWindow.Close();
      }

      /// <summary>
      /// Handles the MouseLeftButtonDown event of the Grid control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
      private void Grid_MouseLeftButtonDown(object sender, System.Windows.RoutedEventArgs e)
      {
         var window = ((DependencyObject)sender).FindVisualAncestor<Window>();
         window.DragMove();
      }

      private bool _contentLoaded;

      #region Design Generated

      /// <summary>
      /// InitializeComponent
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode()]
      [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
      public void InitializeComponent()
      {
         if (_contentLoaded)
         {
            return;
         }
         _contentLoaded = true;
         System.Uri resourceLocater = new System.Uri("/Peldevio.ApplicationFramework.Controls;component/Generic/ScreenWindowStyle.xaml", System.UriKind.Relative);

         #line 1 "..\..\..\Generic\ScreenWindowStyle.xaml"
         System.Windows.Application.LoadComponent(this, resourceLocater);

         #line default
         #line hidden
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
      void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
      {
         this._contentLoaded = true;
      }

      [System.Diagnostics.DebuggerNonUserCode()]
      [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
      void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
      {
         switch (connectionId)
         {
            case 4:
               ((Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
               break;

            case 3:

               #line 80 "..\..\..\Generic\ScreenWindowStyle.xaml"
               ((System.Windows.Controls.Grid)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Grid_MouseLeftButtonDown);

               #line default
               #line hidden
               break;
         }
      }
      #endregion
   }
}
