using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// Undo of grouping elements, made once the group holds them: undo takes the elements out of
    /// the group into the group's panel (their positions made relative to it again) and takes the
    /// group away. Its redo unit is the <see cref="UndoUngroup"/> of the group.
    /// </summary>
    public class UndoGroup : UndoUnitBase
    {
        readonly ItemsControl m_Group;

        public UndoGroup(ItemsControl group, IPeldevioDesignerHost designerHost)
            : base(string.Empty, designerHost)
        {
            m_Group = group;
        }

        protected override IUndoUnit CreateRedoUnit()
        {
            return new UndoUngroup(Group, DesignerHost) { UndoDescription = UndoDescription };
        }

        ItemsControl Group
        {
            get { return m_Group == null ? null : Resolve(m_Group) as ItemsControl ?? m_Group; }
        }

        protected override void DoUndo()
        {
            var group = Group;
            var panel = group != null ? group.Parent as Panel : null;
            if (panel == null)
            {
                return;
            }
            var offsetLeft = UndoGroupHelper.Coordinate(Canvas.GetLeft(group));
            var offsetTop = UndoGroupHelper.Coordinate(Canvas.GetTop(group));
            var children = group.Items.OfType<FrameworkElement>().ToList();
            group.Items.Clear();
            foreach (var child in children)
            {
                Canvas.SetLeft(child, UndoGroupHelper.Coordinate(Canvas.GetLeft(child)) + offsetLeft);
                Canvas.SetTop(child, UndoGroupHelper.Coordinate(Canvas.GetTop(child)) + offsetTop);
                panel.Children.Add(child);
            }
            panel.Children.Remove(group);
            OnComponentChanged(group);
        }
    }

    /// <summary>
    /// Undo of ungrouping a group, made while the group still holds its elements: undo puts those
    /// elements back into the group (positions relative to it) and the group back into its panel.
    /// Its redo unit is the <see cref="UndoGroup"/> of the group.
    /// </summary>
    public class UndoUngroup : UndoUnitBase
    {
        readonly ItemsControl m_Group;
        readonly Panel m_Panel;
        readonly List<FrameworkElement> m_Children;

        public UndoUngroup(ItemsControl group, IPeldevioDesignerHost designerHost)
            : base(string.Empty, designerHost)
        {
            m_Group = group;
            m_Panel = group != null ? group.Parent as Panel : null;
            m_Children = group != null ? group.Items.OfType<FrameworkElement>().ToList() : new List<FrameworkElement>();
        }

        protected override IUndoUnit CreateRedoUnit()
        {
            return new UndoGroup(Group, DesignerHost) { UndoDescription = UndoDescription };
        }

        ItemsControl Group
        {
            get { return m_Group == null ? null : Resolve(m_Group) as ItemsControl ?? m_Group; }
        }

        protected override void DoUndo()
        {
            var group = Group;
            if (group == null)
            {
                return;
            }
            var panel = group.Parent as Panel ?? m_Panel;
            var offsetLeft = UndoGroupHelper.Coordinate(Canvas.GetLeft(group));
            var offsetTop = UndoGroupHelper.Coordinate(Canvas.GetTop(group));
            foreach (var child in m_Children.Select(Resolve))
            {
                var childPanel = child.Parent as Panel;
                if (childPanel != null)
                {
                    childPanel.Children.Remove(child);
                }
                if (!group.Items.Contains(child))
                {
                    Canvas.SetLeft(child, UndoGroupHelper.Coordinate(Canvas.GetLeft(child)) - offsetLeft);
                    Canvas.SetTop(child, UndoGroupHelper.Coordinate(Canvas.GetTop(child)) - offsetTop);
                    group.Items.Add(child);
                }
            }
            if (panel != null && group.Parent == null)
            {
                panel.Children.Add(group);
            }
            OnComponentChanged(group);
        }
    }

    static class UndoGroupHelper
    {
        /// <summary>
        /// An unset canvas coordinate (NaN) counts as 0.
        /// </summary>
        public static double Coordinate(double value)
        {
            return double.IsNaN(value) ? 0 : value;
        }
    }
}
