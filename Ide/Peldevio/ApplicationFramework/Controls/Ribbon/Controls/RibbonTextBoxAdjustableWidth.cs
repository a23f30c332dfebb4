using System.Windows;
using System.Windows.Controls.Ribbon;

namespace Peldevio.ApplicationFramework.Controls.Ribbon.Controls
{
    /// <summary>
    /// A ribbon text box whose text field takes the width the box is given.
    /// </summary>
    public class RibbonTextBoxAdjustableWidth : RibbonTextBox
    {
        public RibbonTextBoxAdjustableWidth()
        {
            SizeChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBoxWidth = e.NewSize.Width;
        }
    }
}
