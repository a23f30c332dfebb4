// Stand-in for Resco.Controls.OutlookControls (Resco mobile controls): an Outlook-style shortcut bar painted with Windows Forms.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.OutlookControls
{
    public enum FillDirection
    {
        ToRight = 0,
        ToBottom = 1,
        Horizontal = ToRight,
        Vertical = ToBottom
    }

    public enum ShortcutSelectionMode
    {
        None,
        Single,
        OnMouseUp
    }

    public class GradientColor
    {
        public GradientColor(Color startColor, Color endColor, FillDirection fillDirection)
            : this(startColor, Color.Empty, Color.Empty, endColor, 50, 50, fillDirection)
        {
        }

        public GradientColor(Color startColor, Color middleColor1, Color middleColor2, Color endColor, int startOffset, int endOffset, FillDirection fillDirection)
        {
            StartColor = startColor;
            MiddleColor1 = middleColor1;
            MiddleColor2 = middleColor2;
            EndColor = endColor;
            StartOffset = startOffset;
            EndOffset = endOffset;
            FillDirection = fillDirection;
        }

        public Color StartColor { get; set; }

        public Color MiddleColor1 { get; set; }

        public Color MiddleColor2 { get; set; }

        public Color EndColor { get; set; }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        public FillDirection FillDirection { get; set; }

        public void DrawGradient(Graphics graphics, Rectangle rectangle)
        {
            Resco.Drawing.GradientPainter.Fill(graphics, rectangle, StartColor, MiddleColor1, MiddleColor2, EndColor, StartOffset, EndOffset, FillDirection == FillDirection.ToBottom);
        }
    }

    public class SelectedIndexChangedEventArgs : EventArgs
    {
        public SelectedIndexChangedEventArgs(int groupIndex, int shortcutIndex)
        {
            GroupIndex = groupIndex;
            ShortcutIndex = shortcutIndex;
        }

        public int GroupIndex { get; }

        public int ShortcutIndex { get; }
    }

    public class Shortcut
    {
        public string Text { get; set; } = string.Empty;

        public object Tag { get; set; }

        public int ImageIndex { get; set; } = -1;

        public bool AutoTransparent { get; set; }
    }

    public class Group
    {
        public string Text { get; set; } = string.Empty;

        public object Tag { get; set; }

        public int ImageIndex { get; set; } = -1;

        public bool AutoTransparent { get; set; }

        public bool UseGradient { get; set; }

        public GradientColor GradientBackColor { get; set; }

        public Collection<Shortcut> Shortcuts { get; } = new Collection<Shortcut>();

        public ImageList ShortcutsImageList { get; set; }

        public Color ShortcutsBackColor { get; set; } = SystemColors.Window;

        public Color ShortcutsForeColor { get; set; } = SystemColors.WindowText;

        public Color SelShortcutsBackColor { get; set; } = SystemColors.Highlight;

        public Color SelShortcutsForeColor { get; set; } = SystemColors.HighlightText;

        public Font ShortcutsFont { get; set; }

        public int ShortcutsWidth { get; set; } = 64;
    }

    /// <summary>
    /// Groups drawn as header bars; the selected group shows its shortcuts below its header, and
    /// clicking a shortcut selects it.
    /// </summary>
    public class OutlookShortcutBar : Control
    {
        private int selectedIndex = -1;
        private int selectedShortcut = -1;

        public OutlookShortcutBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler<SelectedIndexChangedEventArgs> SelectedShortcutIndexChanged;

        public Collection<Group> Groups { get; } = new Collection<Group>();

        public ShortcutSelectionMode ShortcutSelectionMode { get; set; } = ShortcutSelectionMode.Single;

        public BorderStyle BorderStyle { get; set; }

        public int GroupHeight { get; set; } = 24;

        public Font GroupsFont { get; set; }

        public Color GroupsBackColor { get; set; } = SystemColors.Control;

        public Color GroupsForeColor { get; set; } = SystemColors.ControlText;

        public Color SelGroupsBackColor { get; set; } = SystemColors.ControlDark;

        public Color SelGroupsForeColor { get; set; } = SystemColors.ControlText;

        public ImageList GroupsImageList { get; set; }

        public bool ShowGroups { get; set; } = true;

        public int ScrollBarWidth { get; set; } = 16;

        public bool TouchScrolling { get; set; }

        public int TouchSensitivity { get; set; } = 8;

        public bool UseVistaStyle { get; set; }

        /// <summary>
        /// The index of the open group.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value < -1 || value >= Groups.Count ? -1 : value;
                selectedShortcut = -1;
                Invalidate();
            }
        }

        private int ShortcutHeight(Group group)
        {
            Size image = group.ShortcutsImageList == null ? Size.Empty : group.ShortcutsImageList.ImageSize;
            return image.Height + (group.ShortcutsFont ?? Font).Height + 8;
        }

        private Rectangle GroupBounds(int index)
        {
            int top = 0;
            for (int i = 0; i < index; i++)
            {
                top += GroupHeight;
                if (i == selectedIndex)
                {
                    top += ShortcutsAreaHeight;
                }
            }

            return new Rectangle(0, top, Width, GroupHeight);
        }

        private int ShortcutsAreaHeight
        {
            get
            {
                int others = ShowGroups ? Groups.Count * GroupHeight : 0;
                return Math.Max(0, Height - others);
            }
        }

        private Rectangle ShortcutBounds(int index)
        {
            Group group = Groups[selectedIndex];
            Rectangle header = GroupBounds(selectedIndex);
            int height = ShortcutHeight(group);
            return new Rectangle(0, header.Bottom + index * height, Width, height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (var brush = new SolidBrush(BackColor))
            {
                g.FillRectangle(brush, ClientRectangle);
            }

            for (int i = 0; i < Groups.Count; i++)
            {
                Group group = Groups[i];
                Rectangle header = GroupBounds(i);
                if (group.UseGradient && group.GradientBackColor != null)
                {
                    group.GradientBackColor.DrawGradient(g, header);
                }
                else
                {
                    using (var brush = new SolidBrush(i == selectedIndex ? SelGroupsBackColor : GroupsBackColor))
                    {
                        g.FillRectangle(brush, header);
                    }
                }

                int textLeft = 4;
                if (GroupsImageList != null && group.ImageIndex >= 0 && group.ImageIndex < GroupsImageList.Images.Count)
                {
                    g.DrawImage(GroupsImageList.Images[group.ImageIndex], header.X + 2, header.Y + (header.Height - GroupsImageList.ImageSize.Height) / 2);
                    textLeft += GroupsImageList.ImageSize.Width + 2;
                }

                TextRenderer.DrawText(g, group.Text, GroupsFont ?? Font, new Rectangle(header.X + textLeft, header.Y, header.Width - textLeft, header.Height), i == selectedIndex ? SelGroupsForeColor : GroupsForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

                if (i != selectedIndex)
                {
                    continue;
                }

                for (int s = 0; s < group.Shortcuts.Count; s++)
                {
                    Shortcut shortcut = group.Shortcuts[s];
                    Rectangle bounds = ShortcutBounds(s);
                    bool selected = s == selectedShortcut;
                    using (var brush = new SolidBrush(selected ? group.SelShortcutsBackColor : group.ShortcutsBackColor))
                    {
                        g.FillRectangle(brush, bounds);
                    }

                    ImageList images = group.ShortcutsImageList;
                    int imageHeight = 0;
                    if (images != null && shortcut.ImageIndex >= 0 && shortcut.ImageIndex < images.Images.Count)
                    {
                        imageHeight = images.ImageSize.Height;
                        g.DrawImage(images.Images[shortcut.ImageIndex], bounds.X + (bounds.Width - images.ImageSize.Width) / 2, bounds.Y + 2);
                    }

                    TextRenderer.DrawText(g, shortcut.Text, group.ShortcutsFont ?? Font, new Rectangle(bounds.X, bounds.Y + imageHeight + 2, bounds.Width, bounds.Height - imageHeight - 2), selected ? group.SelShortcutsForeColor : group.ShortcutsForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
                }
            }

            if (BorderStyle != BorderStyle.None)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }

            base.OnPaint(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            for (int i = 0; i < Groups.Count; i++)
            {
                if (GroupBounds(i).Contains(e.Location))
                {
                    SelectedIndex = i;
                    base.OnMouseUp(e);
                    return;
                }
            }

            if (selectedIndex >= 0 && ShortcutSelectionMode != ShortcutSelectionMode.None)
            {
                for (int s = 0; s < Groups[selectedIndex].Shortcuts.Count; s++)
                {
                    if (ShortcutBounds(s).Contains(e.Location))
                    {
                        selectedShortcut = s;
                        Invalidate();
                        SelectedShortcutIndexChanged?.Invoke(this, new SelectedIndexChangedEventArgs(selectedIndex, s));
                        break;
                    }
                }
            }

            base.OnMouseUp(e);
        }
    }
}
