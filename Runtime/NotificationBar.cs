/*
 * Paints a notifier service's notifications onto a graphics surface and drives a separate panel
 * and picture box that show one GIF notification. DrawNotifications picks the first notification
 * whose bitmap is a GIF and shows it in the panel, or hides the panel if there is none. It then
 * stacks every non-GIF notification vertically below that area, each painting itself into a strip
 * as wide as the clip. The font set through SetFont is used by every painted notification and is
 * disposed with this object. DrawBackground fills the clip with a theme colour on its own.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Core.Api.Notification;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;

using Drawing = System.Drawing;

internal class NotificationBar : IDisposable
{
    internal const Int32 MinimumHeight = 30;
    internal const Int32 IconWidth = 36;

    internal const Int32 Padding = 3;
    internal const Int32 ItemHeight = 20;

    internal const Int32 DefaultHeight = 20;
    internal Font TextFont;
    readonly INotifierService _notifierService;
    PictureBox PictureBox { get; set;}
    Panel Panel { get; set; }
    public NotificationBar(INotifierService notifierService, PictureBox pictureBox, Panel panel)
    {
        _notifierService = notifierService;
        PictureBox = pictureBox;
        Panel = panel;
    }
    internal static Boolean IsGif(Bitmap bitmap)
    {
        if (bitmap == null)
            return false;

        // RawFormat is the format the image was decoded from, so a bitmap created in memory counts
        // as non-GIF.
        return bitmap.RawFormat.Equals(Drawing.Imaging.ImageFormat.Gif);
    }
    internal void SetFont(Font font)
    {
        this.TextFont = font;
    }

    /// <summary>
    /// Releases the text font the view handed in.
    /// </summary>
    public void Dispose()
    {
        // The font is used on every paint, so dispose only after the last DrawNotifications call.
        this.TextFont?.Dispose();
    }

    internal void DrawNotifications(Graphics graphics, Rectangle clipRectangle, Boolean isDarkTheme)
    {
        // With no service nothing is drawn and the panel keeps its previous state.
        if (_notifierService is null)
            return;
        Color color = isDarkTheme ? Drawing.Color.FromArgb(0xF5, 0xF5, 0xF5) : Drawing.Color.Black;
        using Pen pen = new(color);
        using SolidBrush brush = new(color);

        // The strip starts with zero height at the clip's top. Only Y advances, and X and width
        // stay those of the clip.
        var rstart = new RectangleF(clipRectangle.Left, clipRectangle.Top, clipRectangle.Width, 0);
        
        // Counts only the non-GIF items drawn, so the first item drawn gets 0 and no separator.
        int index = 0;

        var firstNotification = _notifierService.Notifications.FirstOrDefault(notification => IsGif(notification.Bitmap));
        DrawNotificationPanel(firstNotification, index);
        // Leaves room for the panel. With a 48-pixel-high GIF and the clip top at 0, the first
        // item starts at Y 48. With no GIF it starts at DefaultHeight, 20.
        rstart.Y += firstNotification != null ? firstNotification.Bitmap.Height : DefaultHeight;

        foreach (var notification in _notifierService.Notifications)
        {
            if (IsGif(notification.Bitmap))
            {
                continue;
            }
            rstart.Y += DrawSmallBitmap(new DrawContext()
            {
                Notification = notification,
                Canvas = graphics,
                BorderPen = pen,
                FillBrush = brush,
                ShowSeparator = index
            },rstart);

            index++;
        }

    }

    internal void DrawBackground(Graphics graphics, Rectangle clipRectangle, Boolean isDarkTheme)
    {
        Color startColor, endColor;
        if (isDarkTheme)
        {
            startColor = Drawing.Color.Black;
            endColor = Drawing.Color.Black;
        }
        else
        {
            startColor = Drawing.Color.FromArgb(0xF5, 0xF5, 0xF5);
            endColor = Drawing.Color.FromArgb(0xF5, 0xF5, 0xF5);
        }

        // Both colours are equal, so the gradient is a solid fill.
        BrushCF brush = new BrushCF(startColor, endColor, Peldevio.ApplicationFramework.Interfaces.FillDirection.HORIZONTAL);

        GradientFill.Rectangle(graphics, clipRectangle, brush.StartColor, brush.EndColor, brush.FillDirection, null);
    }

    private void DrawLine(Graphics graphics, Pen pen, RectangleF clip)
    {
        // The separator runs along the strip's top edge, inset by Padding (3) at each end, with
        // coordinates truncated to integers.
        graphics.DrawLine(pen, (int)clip.Left + Padding, (int)clip.Top, (int)clip.Right - Padding, (int)clip.Top);
    }
    
    private int DrawSmallBitmap(DrawContext drawContext,  RectangleF clip)
    {
        Int32 height = MinimumHeight;
        var notification = drawContext.Notification;

        // A notification with a zero or negative height gets MinimumHeight. A Size of (0, 0) gives
        // a strip 30 high and 36 wide.
        Size nSize = notification.Size;
        if (nSize.Height > 0)
        {
            height = nSize.Height;
        }

        clip.Height = height;
        nSize = notification.Size;
        // A non-zero width keeps the full clip width rather than the notification's own width.
        if (nSize.Width == 0)
        {
            clip.Width = NotificationBar.IconWidth;
        }

        notification.OnPaint(drawContext.Canvas, clip, this.TextFont, drawContext.FillBrush);

        if (drawContext.ShowSeparator > 0)
        {
            DrawLine(drawContext.Canvas, drawContext.BorderPen, clip);
        }

        // The caller adds this to Y, so the next strip starts directly below this one.
        return height;
    }

    private void DrawNotificationPanel(INotification notification, int index)
    {
        // The panel is moved to the top-left on every paint, even when it is about to be hidden.
        Panel.Location = new Drawing.Point(0, 0);
        DisplayPictureBox(notification?.Bitmap);
    }

    private void DisplayPictureBox(Bitmap image)
    {
        // Compares references. Passing the bitmap already shown leaves visibility untouched, and
        // so does passing null when nothing is shown.
        if(PictureBox.Image == image)
        {
            return;
        }

        if(image is null)
        {
            HidePanel();
            return;
        }
        ShowPanel(image);
    }

    private void HidePanel()
    {
        Panel.Visible = false;
        PictureBox.Visible = false;
        // Clearing the image lets a later non-null bitmap pass the comparison and show the panel
        // again.
        PictureBox.Image = null;
    }

    private void ShowPanel(Bitmap image)
    {
        PictureBox.Image = image;
        PictureBox.Visible = true;
        Panel.Visible = true;

    }
    /// <summary>
    /// Bundles the inputs for painting one item. ShowSeparator holds the item's draw index, and a
    /// separator is drawn only when it is above zero.
    /// </summary>
    private class DrawContext
    {
        public INotification Notification { get; set; }
        public Graphics Canvas { get; set; }
        public Pen BorderPen { get; set; }
        public SolidBrush FillBrush { get; set; }
        public Int32 ShowSeparator { get; set; }
    }
}
