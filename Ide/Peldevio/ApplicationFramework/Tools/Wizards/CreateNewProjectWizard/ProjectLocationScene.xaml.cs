/*
 * Code-behind for the location scene: it focuses the name box on render and, once the box has
 * focus, shows the end of its text.
 */
using Peldevio.ApplicationFramework.Controls;
using System;
using System.Windows;
using System.Windows.Threading;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public partial class ProjectLocationScene : ProjectLocationSceneBase
    {
        public ProjectLocationScene() => InitializeComponent();

        /// <summary>
        /// Each render pass refocuses m_Name and selects all of its text.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            m_Name.Focus();
            m_Name.SelectAll();
        }

        void Name_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox textBox)
                textBox.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new System.Action(() =>
                {
                    textBox.CaretIndex = textBox.Text.Length;
                    Rect location = textBox.GetRectFromCharacterIndex(textBox.CaretIndex);
                    textBox.ScrollToHorizontalOffset(location.Right);
                }));
        }
    }
}
