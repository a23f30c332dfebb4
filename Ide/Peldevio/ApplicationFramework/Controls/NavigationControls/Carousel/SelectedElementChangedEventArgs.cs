using System;
using System.Windows;


namespace Peldevio.ApplicationFramework.Controls.NavigationControls.Carousel
{
    /// <summary>
    /// SelectedElemnetChangedイベントの引数引数
    /// </summary>
    public class SelectedElementChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// event arguments
        /// </summary>
        /// <param name="routedEvent">The routed event identifier for this instance. </param>
        /// <param name="selectedElement">SelectedElement</param>
        public SelectedElementChangedEventArgs(RoutedEvent routedEvent, Int32 selectedElement)
            : base(routedEvent)
        {            
            // Index of the newly selected element; the value is stored as given and is not
            // range-checked.
            this.SelectedElement = selectedElement;
        }


       #region プロパティ        
        /// <summary>
        /// 選択中の画面のインデックス。
        /// </summary>
        public Int32 SelectedElement
        {
            get { return this.selectedElement; }
            private set { this.selectedElement = value; }
        }
        #endregion
        
        #region メンバーフィールド
        private Int32 selectedElement;
        #endregion
    }
}
