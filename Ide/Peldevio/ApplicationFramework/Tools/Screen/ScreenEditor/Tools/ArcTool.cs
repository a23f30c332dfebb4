/*
 * Supplies the screen editor's arc drawing tool. When drawing starts, BeginDraw creates one Arc
 * with the tool's default stroke brush and a thickness of 5. It returns the arc in a one-item list
 * for the ScreenTool base to handle.
 */
using System.Collections.Generic;
using System.Windows;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Shapes;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
    /// <summary>
    /// 圓弧模組化工具類別，以滑鼠拖曳產生圓弧。
    /// </summary>
    public class ArcTool : ScreenTool
    {
        #region ctor

        /// <summary>
        /// ArcTool 類別的初始化函式。
        /// </summary>        
        /// <param name="designerHost">設計時期主持人</param>
        public ArcTool(IPeldevioDesignerHost designerHost)
            : base(designerHost)
        {
            // Turns on the base class's drag-and-drop handling for this tool.
            this.m_EnableDragDrop = true;
        }

        #endregion

        /// <summary>
        /// 開始繪圖。
        /// </summary>
        /// <param name="start">起始點</param>
        /// <param name="isCopy">是否使用拖曳複製</param>        
        /// <returns>創造出來的ArcShape</returns>
        protected override IList<FrameworkElement> BeginDraw(Point start, bool isCopy)
        {
            var shape = new Arc();

            shape.Stroke = this.DefaultStrokeBrush;
            shape.StrokeThickness = 5;

            return new List<FrameworkElement> { shape };
        }
    }
}
