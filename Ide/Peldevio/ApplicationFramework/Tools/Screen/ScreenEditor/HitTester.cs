using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using log4net;
using System;
using Peldevio.ApplicationFramework.Controls.Screen.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// Finds the selectable, unlocked elements under a selection rectangle; uses static shared
    /// state, so calls must not overlap.
    /// </summary>
    public class HitTester
    {
        #region Static Fields

        #region Private Fields
        private static readonly ILog logger;
        private static readonly IList<DependencyObject> hitElements;
        private static IList<FrameworkElement> selectableElements_;
        private static FrameworkElement topMostElement_;
        #endregion Private Fields

        #endregion Static Fields

        #region Constructors

        static HitTester()
        {
            logger = LogManager.GetLogger(typeof(HitTester));
            hitElements = new List<DependencyObject>();
            selectableElements_ = new List<FrameworkElement>();
        }

        #endregion Constructors

        #region Static Methods

        /// <summary>
        /// HitTest (Object)
        /// </summary>
        /// <param name="selectionRectangle">Rectangle that contains Location and Size...</param>
        /// <param name="topMostElement">The parent element, usually EditCanvas.</param>
        /// <param name="selectableElements">visible object list for hit-test</param>
        public static List<FrameworkElement> HitTest(Rectangle selectionRectangle, FrameworkElement topMostElement, IList<FrameworkElement> selectableElements)
        {
            // A null rectangle yields an empty list instead of an exception.
            if (selectionRectangle == null)
            {
                return new List<FrameworkElement>();
            }

            // Position comes from the Canvas attached properties, so the rectangle must be placed
            // on a Canvas; an unset Left or Top is NaN.
            double left = Canvas.GetLeft(selectionRectangle);
            double top = Canvas.GetTop(selectionRectangle);
            return HitTest(new Rect(left, top, selectionRectangle.Width, selectionRectangle.Height), topMostElement, selectableElements);
        }

        /// <summary>
        /// HitTest (Object)
        /// </summary>
        /// <param name="selectionRect">Rect that contains Rect.Location and Size...</param>
        /// <param name="topMostElement">The parent element, usually EditCanvas.</param>
        /// <param name="selectableElements">visible object list for hit-test</param>
        public static List<FrameworkElement> HitTest(Rect selectionRect, FrameworkElement topMostElement, IList<FrameworkElement> selectableElements)
        {
            var result = new List<FrameworkElement>();

            // Static state is reset per call; the callbacks read these fields because the hit-test
            // delegates take no context.
            topMostElement_ = topMostElement;
            hitElements.Clear();

            //1. Rectangle을 생성하여 Tree를 탐색한다.
            var selectionRectangle = new RectangleGeometry(selectionRect);
            selectableElements_ = selectableElements;

            try
            {
                VisualTreeHelper.HitTest(topMostElement, null, HitTestResultCallback, new GeometryHitTestParameters(selectionRectangle));
            }
            catch (NotSupportedException e)
            {
                //2. Mixed3D/2D 씬...
                logger.Warn(string.Format(Properties.Resources.HitTestError, topMostElement.Name), e);
                // Fallback for scenes that geometry hit testing rejects; only the rectangle's
                // top-left point is tested, so the selection shrinks to one point.
                VisualTreeHelper.HitTest(topMostElement, null, HitTestCallback, new PointHitTestParameters(selectionRect.TopLeft));
            }

            //3. hit-testing이완료되면 이 부분에서 실제 Type을 기준으로 분류한다.
            foreach (var element in hitElements)
            {
                var hitElement = element as FrameworkElement;
                // The surface itself is excluded even if it was collected.
                if (hitElement != null && hitElement != topMostElement)
                {
                    result.Add(hitElement);
                }
            }

            return result;
        }

        #endregion Static Methods

        #region Private Methods

        //2. 사각영역안에 포함된 2D Visual을 수집한다..
        private static HitTestResultBehavior HitTestResultCallback(HitTestResult result)
        {
            var detail = ((GeometryHitTestResult)result).IntersectionDetail;
            switch (detail)
            {
                case IntersectionDetail.FullyContains:
                    CollectLeaftNode(result.VisualHit);
                    return HitTestResultBehavior.Continue;    //include, not fit
                case IntersectionDetail.FullyInside:
                    CollectLeaftNode(result.VisualHit);
                    return HitTestResultBehavior.Continue;
                case IntersectionDetail.Intersects:
                    CollectLeaftNode(result.VisualHit);
                    return HitTestResultBehavior.Continue;     //mixed
                case IntersectionDetail.Empty:
                default:
                    // Empty or unknown detail ends the whole traversal, not just this branch.
                    return HitTestResultBehavior.Stop;
            }
        }

        /// <summary>
        /// Point or 3D ray results from the fallback path; a null visual stops the traversal.
        /// </summary>
        private static HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            //2. 선택된 부분은 Mixed3D(DrilDownVisual)를 포함하고 있어 exception이 발생하는 경우...이 경우 클릭한 element만 수집 후 종료.

            // 여기까지 들어오는 객체들은 3D객체이므로 3D처리.
            var rayResult = result as RayHitTestResult;  // 안전한 cast
            if (rayResult != null)
            {
                if (rayResult.VisualHit == null)//stop tree hit-testing...
                {
                    return HitTestResultBehavior.Stop;
                }

                CollectLeaftNode(rayResult.VisualHit);
                return HitTestResultBehavior.Continue;
            }

            var pointResult = result as PointHitTestResult;  // 안전한 cast
            if (pointResult != null)
            {
                if (pointResult.VisualHit == null)  // stop tree hit-testing...
                {
                    return HitTestResultBehavior.Stop;
                }

                CollectLeaftNode(pointResult.VisualHit);
                return HitTestResultBehavior.Continue;
            }

            return HitTestResultBehavior.Stop;
        }

        /// <summary>
        /// Walks up from the hit visual to the nearest ancestor listed in selectableElements;
        /// returns topMostElement_ or null when none is found.
        /// </summary>
        private static DependencyObject GetElementFromTheTree(DependencyObject source)
        {
            while (source != null && source != topMostElement_)
            {
                if (!(source is FrameworkElement))
                {
                    source = VisualTreeHelper.GetParent(source);
                    continue;
                }

                if (!selectableElements_.Contains((FrameworkElement)source))
                {
                    source = VisualTreeHelper.GetParent(source);
                    continue;
                }

                break;
            }

            return source;
        }

        private static void CollectLeaftNode(DependencyObject source)
        {
            // 차일드 쪽에서 부모로 올라가면서 조건에 부합하는 element의 모임을 구한다.(TopMost element는 제외)
            source = GetElementFromTheTree(source);

            if (!IsSelectableObject(source))
            {
                return;
            }

            // Several visuals inside one control map to the same element, so duplicates are
            // skipped.
            if (!hitElements.Contains(source))
            {
                hitElements.Add(source);
            }
        }

        /// <summary>
        /// Non-UIElements, including a null result from the tree walk, are never selectable, and
        /// locked elements are skipped so they cannot be rubber-band selected.
        /// </summary>
        private static bool IsSelectableObject(DependencyObject obj)   // 컨트롤이 잠겼을때, hittest에 걸리지 않도록 변경
        {
            // WarningBanner(Header, Footer)는 기능적 추가에 따라 변경 되었으므로 초기 버전 화면에 대한 하위 호환성은 UIElement로 비교하는 방식을 유지하며
            // 이후 추가되는 신규 요소들에 대해서는 ILockable로 비교하는 방식으로 해야 함.
            if (obj is not UIElement element)
            {
                return false;
            }

            return EditorProperties.GetIsLocked(element) == false;
        }
        #endregion Private Methods
    }
}
