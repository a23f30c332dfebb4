/*
 * Lets the user drag a ghost copy of a designer element across the dynamics canvas, snapping it
 * against other elements' bounding boxes and drawing a thin line from the original's center to the
 * ghost's center. A left press on the ghost stops any running animation, captures the mouse and
 * records the pointer and ghost start points. Each move offsets the ghost by the pointer delta,
 * has the host's snap service adjust that rectangle, and writes the result through DynamicsLeft
 * and DynamicsTop, which redraw the guide line. Release hides snap lines, frees the mouse,
 * animates the ghost from the original position and raises the change notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class MoveDynamicsAdorner : DynamicsAdorner, IMoveDynamicsAdorner
    {
        /// <summary>
        /// 移動ガイド線
        /// </summary>
        private readonly Line m_MoveLine = new Line();

        /// <summary>
        /// ドラッグ中か
        /// </summary>
        private bool m_IsDragging;

        /// <summary>
        /// ドラッグ開始位置
        /// </summary>
        private Point m_StartingPosition;

        /// <summary>
        /// ドラッグ開始時の位置
        /// </summary>
        private Point m_StartingPositionOnMove;

        /// <summary>
        /// 移動時に表示するスナップガイド線表示用の矩形リスト
        /// </summary>
        private IList<Rect> m_VisibleSnapRects;

        /// <summary>
        /// The guide line is created once and reused for every drag; a ZIndex of -1 keeps it behind
        /// canvas children left at the default ZIndex of 0.
        /// </summary>
        public MoveDynamicsAdorner(UIElement adornedElement, Core.Component.Api.Design.IPeldevioDesignerHost designerHost) : base(adornedElement, designerHost)
        {
            // 移動ガイド線の初期設定
            DynamicsCanvas.Children.Add(m_MoveLine);
            m_MoveLine.Stroke = Brushes.Black;
            m_MoveLine.StrokeThickness = 0.25;
            Panel.SetZIndex(m_MoveLine, -1);
        } // MoveDynamicsAdorner(UIElement adornedElement, Core.Component.Api.Design.IPeldevioDesignerHost designerHost)

        protected virtual double DynamicsLeft
        {
            get { return m_GhostLayoutAdapter.Left; }
            set
            {
                // Brings layout up to date before the ghost's current Left is read for the
                // comparison below.
                if (!IsArrangeValid) UpdateLayout();

                // 値の変化が無い場合は何もしない
                if (value == m_GhostLayoutAdapter.Left) return;

                m_GhostLayoutAdapter.Left = value;
                UpdateMoveLine();
            } // set
        } // DynamicsLeft

        protected virtual double DynamicsTop
        {
            get { return m_GhostLayoutAdapter.Top; }
            set
            {
                // Same as in DynamicsLeft: layout is refreshed before the ghost's Top is compared.
                if (!IsArrangeValid) UpdateLayout();

                // 値の変化が無い場合は何もしない
                if (value == m_GhostLayoutAdapter.Top) return;

                m_GhostLayoutAdapter.Top = value;
                UpdateMoveLine();
            } // set
        } // DynamicsTop

        /// <summary>
        /// 移動ガイド線を更新する
        /// </summary>
        private void UpdateMoveLine()
        {
            // この adorner によって包まれている要素
            double height = m_AdornedLayoutAdapter.BoundingHeight / 2;
            // Half the adorned element's bounding size is the offset from its top-left corner to
            // its center, and the same offset is applied to the ghost. For example, with the
            // original at (10,20), a size of 40x30 and the ghost at (100,50), the line runs from
            // (30,35) to (120,65).
            double width = m_AdornedLayoutAdapter.BoundingWidth / 2;
            m_GhostElement.UpdateLayout();
            m_MoveLine.Y1 = m_AdornedLayoutAdapter.Top + height;
            m_MoveLine.X2 = DynamicsLeft + width;
            m_MoveLine.Y2 = DynamicsTop + height;
            m_MoveLine.X1 = m_AdornedLayoutAdapter.Left + width;
        } // UpdateMoveLine()

        /// <summary>
        /// アニメーションを開始する
        /// </summary>
        protected override void StartAnimation()
        {
            // Both animations run from the adorned element's position to the ghost's current
            // position over AnimationDuration, so the ghost appears to slide from the original to
            // where it was dropped.
            var leftAnimation = new DoubleAnimation(m_AdornedLayoutAdapter.Left, DynamicsLeft, AnimationDuration);
            var topAnimation = new DoubleAnimation(m_AdornedLayoutAdapter.Top, DynamicsTop, AnimationDuration);
            GhostElement.BeginAnimation(Canvas.LeftProperty, leftAnimation);
            GhostElement.BeginAnimation(Canvas.TopProperty, topAnimation);
        } // StartAnimation()

        /// <summary>
        /// アニメーションを終了する
        /// </summary>
        protected override void EndAnimation()
        {
            // Passing null removes the animations, so Canvas.Left and Top show their base values
            // again; this must happen before a drag, or the animated values would hide the ghost's
            // new position.
            GhostElement.BeginAnimation(Canvas.LeftProperty, null);
            GhostElement.BeginAnimation(Canvas.TopProperty, null);
        } // EndAnimation()

        /// <summary>
        /// マウスボタンが押されたときの処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // ドラッグ開始位置取得
            m_StartingPosition = e.GetPosition(DynamicsCanvas);
            // Only a single click starts a drag; double clicks go straight to the base handler.
            if (e.ClickCount == 1)
            {
                // 要素の内側で押されたかどうか
                if (m_GhostElement.Equals(DynamicsCanvas.InputHitTest(m_StartingPosition)))
                {
                    EndAnimation();

                    m_IsDragging = true;
                    // オブジェクトの位置取得
                    m_StartingPositionOnMove = new Point(
                        m_GhostLayoutAdapter.Left,
                        m_GhostLayoutAdapter.Top);
                    // Capture keeps move and release events arriving even when the pointer leaves
                    // the ghost.
                    Mouse.Capture(m_GhostElement);

                    // The snap candidates are loaded once, when the drag starts, and stay fixed
                    // until the next press.
                    SetVisibleSnapRect(Rect.Empty);
                }
            }

            base.OnMouseLeftButtonDown(e);
        } // OnMouseLeftButtonDown(MouseButtonEventArgs e)

        /// <summary>
        /// マウスが動かされたときの処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_IsDragging)
            {
                Point nextPosition = e.GetPosition(DynamicsCanvas);
                double x = nextPosition.X - m_StartingPosition.X;
                double y = nextPosition.Y - m_StartingPosition.Y;
                // The new top-left corner is the ghost's start point plus the pointer delta. For
                // example, a press at (50,50) with the ghost at (10,10), then the pointer at
                // (65,42), gives (25,2).
                Point p = new Point(m_StartingPositionOnMove.X + x, m_StartingPositionOnMove.Y + y);

                // スナップ処理
                Point nextPositionSnapped
                        = GetSnapPosition(new Rect(
                            p,
                            new Size(m_GhostLayoutAdapter.BoundingWidth, m_GhostLayoutAdapter.BoundingHeight)));
                x = nextPositionSnapped.X - m_StartingPositionOnMove.X;
                y = nextPositionSnapped.Y - m_StartingPositionOnMove.Y;

                // The delta is rebuilt from the snapped point, so this assigns the snapped
                // position itself; each setter redraws the guide line.
                DynamicsLeft = m_StartingPositionOnMove.X + x;
                DynamicsTop = m_StartingPositionOnMove.Y + y;
            }

            base.OnMouseMove(e);
        } // OnMouseMove(MouseEventArgs e)

        /// <summary>
        /// マウスボタンが離されたときの処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (m_IsDragging)
            {
                // The flag is cleared first so that moves arriving after release no longer shift
                // the ghost.
                m_IsDragging = false;

                // ガイド線描画解除
                RemoveSnapLineVisibility();

                // マウスキャプチャを解除
                Mouse.Capture(null);

                // 動きに合わせて動かされる要素へのアニメーション
                StartAnimation();

                // 動きに合わせて動かされる要素のレイアウトの変更を知らせる
                FireChanged();
            }

            base.OnMouseLeftButtonUp(e);

        }

        /// <summary>
        /// 配置スナップ用の矩形を登録する
        /// </summary>
        /// <param name="targetRect"></param>
        private void SetVisibleSnapRect(Rect targetRect)
        {
            // Without a screen designer view, the list is empty but not null, so snapping still
            // asks the snap service, which gets no candidates.
            if (!(m_DesignerHost.GetService(typeof(IScreenDesignerView)) is IScreenDesignerView designerView))
            {
                m_VisibleSnapRects = new List<Rect>();
                return;
            }

            m_VisibleSnapRects = designerView.GetBoundingBoxes();
            // Remove drops only the first rectangle equal to the target, if there is one.
            m_VisibleSnapRects.Remove(targetRect);
        }

        /// <summary>
        /// スナップしたときの座標を取得する
        /// </summary>
        /// <param name="targetRect">スナップを判定する矩形</param>
        /// <returns>スナップ後の座標</returns>
        private Point GetSnapPosition(Rect targetRect)
        {
            // The list stays null until the first drag press, so before that the position is
            // returned unsnapped.
            if (m_VisibleSnapRects == null) return targetRect.TopLeft;

            if (!(m_DesignerHost.GetService(typeof(ISnapService)) is ISnapService snapService))
                return targetRect.TopLeft;

            return snapService.GetSnapPosition(targetRect, m_VisibleSnapRects);
        }

        private void RemoveSnapLineVisibility()
        {
            if (!(m_DesignerHost.GetService(typeof(ISnapService)) is ISnapService snapService)) return;
            // Hides the guide lines that the snap service shows while a drag snaps.
            snapService.SnapLineVisibility = Visibility.Hidden;
        }

        #region "IMoveDynamicsAdorner のメンバ関数の実装"
        /// <summary>
        /// The explicit interface members forward to the virtual properties, so subclass overrides
        /// also take effect when callers use IMoveDynamicsAdorner.
        /// </summary>
        double IMoveDynamicsAdorner.DynamicsLeft
        {
            get => DynamicsLeft;
            set => DynamicsLeft = value;
        } // IMoveDynamicsAdorner.DynamicsLeft

        double IMoveDynamicsAdorner.DynamicsTop
        {
            get => DynamicsTop;
            set => DynamicsTop = value;
        } // IMoveDynamicsAdorner.DynamicsTop
        #endregion
    } // class MoveDynamicsAdorner

}
