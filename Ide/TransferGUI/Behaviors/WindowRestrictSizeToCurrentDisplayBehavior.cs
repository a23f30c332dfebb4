/*
 * Keeps a window inside the working area of its display once its native handle exists. It converts
 * the window centre to pixels to pick the screen, shrinks the size to that working area in
 * device-independent units, then recentres on the original centre.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace TransferGUI.Behaviors;

/// <summary>
///     Constrains the size of the window to the current display.
/// </summary>
class WindowRestrictSizeToCurrentDisplayBehavior : Behavior<Window>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.SourceInitialized += OnSourceInitialized;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        if (AssociatedObject != null)
            AssociatedObject.SourceInitialized -= OnSourceInitialized;
    }

    private void OnSourceInitialized(object sender, EventArgs e)
    {
        var source = PresentationSource.FromVisual(AssociatedObject);

        System.Windows.Media.Matrix? trans = source?.CompositionTarget?.TransformToDevice;

        //This actually yields dpi a factor, if one is interested.
        var m = trans ?? new System.Windows.Media.Matrix(1, 1, 1, 1, 0, 0);

        // Pixels per device-independent unit. At 150% scaling both are 1.5, so a 1920×1040 pixel
        // working area allows 1280×693 units.
        var pw = m.M11;
        var ph = m.M22;

        var ctr = new Point(AssociatedObject.Left + AssociatedObject.Width / 2.0, AssociatedObject.Top + AssociatedObject.Height / 2.0);

        var scr = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)(ctr.X * pw), (int)(ctr.Y * ph)));

        var r = scr.WorkingArea;

        var maxWidth = r.Width / pw;
        var maxHeight = r.Height / ph;

        //Make sure it will fit...
        if (maxHeight < AssociatedObject.Height)
            AssociatedObject.Height = maxHeight;

        if (maxWidth < AssociatedObject.Width)
            AssociatedObject.Width = maxWidth;

        // Recentres using the centre computed before shrinking, so a clamped window stays centred
        // where it was.
        AssociatedObject.Left = ctr.X - AssociatedObject.Width / 2;
        AssociatedObject.Top = ctr.Y - AssociatedObject.Height / 2;
    }
}
