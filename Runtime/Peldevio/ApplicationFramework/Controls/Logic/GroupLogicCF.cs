/*
 * Scales and moves the member objects of a group by rewriting their left, top, width and height
 * through layout adapters. Initialize records the group's bounds and each member's bounds as a
 * baseline. Later Width and Height sets scale every recorded member from that baseline by the
 * ratio of new to original group size, then offset it through the parent group or this group's
 * position. MoveX and MoveY shift recorded members, and AccumulatedGroupLocation sums original
 * positions up the parent chain.
 */
using System.Collections;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    public class GroupLogicCF
    {
        private readonly IGroup m_Group;
        private readonly ILayoutObjectAdapterFactoryCF m_LayoutObjectAdapterFactory;

        /// <summary>
        /// Baseline bounds per member, keyed by the member object; its keys are the only objects
        /// that the move and scale methods touch.
        /// </summary>
        private readonly Dictionary<object, RectangleD> m_OriginalObjectsBounds;
        private RectangleD m_OriginalGroupBounds;

        private bool m_IsInitialized;

        public GroupLogicCF(IGroup group,
            ILayoutObjectAdapterFactoryCF layoutObjectAdapterFactory)
        {
            m_Group = group;
            m_LayoutObjectAdapterFactory = layoutObjectAdapterFactory;
            m_OriginalObjectsBounds = new Dictionary<object, RectangleD>();
            m_OriginalGroupBounds = RectangleD.Empty;
        }

        protected ILayoutObjectAdapterFactoryCF LayoutObjectAdapterFactory => m_LayoutObjectAdapterFactory;

        public IGroup ParentGroup => m_Group.ParentGroup;

        public RectangleD OriginalGroupBounds
        {
            get
            {
                // The stored bounds are re-captured from the group's current position and size
                // when empty, when width or height is not positive, or while IsInitialized is
                // false; Initialize does not set that flag, so until a caller does, each read
                // takes a fresh snapshot.
                if (m_OriginalGroupBounds.IsEmpty || !IsGroupBoundsValid(m_OriginalGroupBounds) || !IsInitialized)
                {
                    InitOriginalGroupBounds();
                }
                return m_OriginalGroupBounds;
            }
        }

        private bool IsGroupBoundsValid(RectangleD validateGroupBounds)
        {
            return validateGroupBounds.Width > 0 && validateGroupBounds.Height > 0;
        }

        public Dictionary<object, RectangleD> OriginalObjectBounds => m_OriginalObjectsBounds;
        
        public bool IsInitialized
        {
            get { return m_IsInitialized; }
            set { m_IsInitialized = value; }
        }

        public double Left
        {
            get { return m_Group.Left; }
            set { m_Group.Left = value; }
        }

        public double Top
        {
            get { return m_Group.Top; }
            set { m_Group.Top = value; }
        }

        public double Width
        {
            get { return m_Group.Width; }
            set
            {
                // The ratio is taken against the original group width and ScaleX applies it to the
                // recorded member bounds, so repeated sets do not compound: original width 50 set
                // to 100 gives ratio 2, then set to 75 gives 1.5 from the same baseline.
                var ratio = value / OriginalGroupBounds.Width;
                ScaleX(ratio);
            }
        }

        public double Height
        {
            get { return m_Group.Height; }
            set
            {
                var ratio = value / OriginalGroupBounds.Height;
                ScaleY(ratio);
            }
        }

        /// <summary>
        /// Shifts each recorded member by the distance from its current left, not from its
        /// baseline; the group's own Left is unchanged, and nothing happens before Initialize has
        /// recorded members.
        /// </summary>
        public virtual void MoveX(double distance)
        {
            if (m_OriginalObjectsBounds.Count == 0)
            {
                return;
            }

            foreach (var component in m_OriginalObjectsBounds.Keys)
            {
                var layobut = m_LayoutObjectAdapterFactory.GetLayoutObjectAdapter(component);

                layobut.Left = layobut.Left + distance;
            }
        }

        public virtual void MoveY(double distance)
        {
            if (m_OriginalObjectsBounds.Count == 0)
            {
                return;
            }

            foreach (var item in m_OriginalObjectsBounds.Keys)
            {
                var layobut = m_LayoutObjectAdapterFactory.GetLayoutObjectAdapter(item);
                layobut.Top = layobut.Top + distance;
            }
        }

        protected virtual void ScaleX(double ratio)
        {
            if (m_OriginalObjectsBounds.Count == 0)
            {
                return;
            }

            // Example with no parent group: baseline left 10, width 20, ratio 2 and group Left 5
            // give member left 10*2+5 = 25 and width 40.
            foreach (var item in m_OriginalObjectsBounds.Keys)
            {
                var layobut = m_LayoutObjectAdapterFactory.GetLayoutObjectAdapter(item);

                var bounds = m_OriginalObjectsBounds[item];

                layobut.Left = ScaleXToWCS(bounds.Left * ratio, ratio);
                layobut.Width = bounds.Width * ratio;
            }
        }

        protected virtual void ScaleY(double ratio)
        {
            if (m_OriginalObjectsBounds.Count == 0)
            {
                return;
            }

            foreach (var item in m_OriginalObjectsBounds.Keys)
            {
                var layobut = m_LayoutObjectAdapterFactory.GetLayoutObjectAdapter(item);

                var bounds = m_OriginalObjectsBounds[item];

                layobut.Top = ScaleYToWCS(bounds.Top * ratio, ratio);
                layobut.Height = bounds.Height * ratio;
            }
        }

        /// <summary>
        /// With a parent, the offset is the group's original left scaled by the ratio plus the
        /// parent's current left: group original left 30, parent left 100 and ratio 2 turn a scaled
        /// value of 20 into 20+60+100 = 180. Without a parent, the group's current Left is added
        /// unscaled.
        /// </summary>
        protected virtual double ScaleXToWCS(double value, double ratio)
        {
            if (ParentGroup != null)
            {
                value += OriginalGroupBounds.Left * ratio + ParentGroup.Left;
            }
            else
            {
                value += Left;
            }

            return value;
        }

        protected virtual double ScaleYToWCS(double value, double ratio)
        {
            if (ParentGroup != null)
            {
                value += OriginalGroupBounds.Top * ratio + ParentGroup.Top;
            }
            else
            {
                value += Top;
            }

            return value;
        }

        /// <summary>
        /// Group bounds are captured before members; a component passed twice keeps only its last
        /// bounds, and entries from earlier calls stay.
        /// </summary>
        public void Initialize(IEnumerable components)
        {
            InitOriginalGroupBounds();

            foreach (var component in components)
            {
                var objectBounds = GetObjectBounds(component);
                m_OriginalObjectsBounds[component] = objectBounds;
            }
        }

        protected virtual RectangleD GetObjectBounds(object item)
        {
            var currentItem = m_LayoutObjectAdapterFactory.GetLayoutObjectAdapter(item);
            return new RectangleD(currentItem.Left, currentItem.Top, currentItem.Width, currentItem.Height);
        }

        /// <summary>
        /// Adds the accumulated original location of this group and its ancestors to each
        /// component's current position; calling it twice adds the offset twice.
        /// </summary>
        public void InitialTranslationToWCS(IList components)
        {
            var offset = AccumulatedGroupLocation;
            foreach (var selectableObject in components)
            {
                var currentComp = m_LayoutObjectAdapterFactory.GetLayoutObjectAdapter(selectableObject);
                currentComp.Left = currentComp.Left + offset.X;
                currentComp.Top = currentComp.Top + offset.Y;
            }
        }

        protected void InitOriginalGroupBounds()
        {
            m_OriginalGroupBounds = new RectangleD(Left, Top, Width, Height);
        }

        public PointD AccumulatedGroupLocation
        {
            get
            {
                var originalAccumulatedGroupLocation = new PointD(OriginalGroupBounds.Left, OriginalGroupBounds.Top);

                // Example: own original location (10,5), parent (20,30) and grandparent (1,2) give
                // (31,37).
                for (var current = ParentGroup; current != null; current = current.ParentGroup)
                {
                    originalAccumulatedGroupLocation.X = originalAccumulatedGroupLocation.X + current.OriginalGroupBounds.Left;
                    originalAccumulatedGroupLocation.Y = originalAccumulatedGroupLocation.Y + current.OriginalGroupBounds.Top;
                }

                return originalAccumulatedGroupLocation;

            }
        }
    }
}
