/*
 * Hosts a Windows Forms control inside a WPF UserControl, with behaviour that depends on design
 * mode. Setting Control in design mode shows a bitmap snapshot of the control in an Image,
 * re-captured whenever the render size changes, and reorders the nested child controls. Outside
 * design mode the control is placed as the child of a SecurityAwareWindowsFormsHost. A Name-change
 * callback keeps the hosted control's name and site name in step with the host. Dispose releases
 * the content tree and the hosted control once.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Constants;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Visualization;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Controls.Security;
using System.Collections.Generic;
using System.Windows.Interop;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics;

namespace Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost
{
    /// <summary>
    /// The user control for alarm distribition viwer and  customize object
    /// A Windows Forms host currently allows you to host a Windows Forms control
    /// inside a WPF object such as a UserControl, Window, or Page.
    /// </summary>
    [HelpID("objects.html#alarm-distributor-viewer-object")]
    [NoDefaultDataItemAttribute]
    [NonRotatable]
    public class PeldevioWindowsFormsHost : System.Windows.Controls.UserControl, IDisposable
    {
        private bool disposed;
        /// <summary>
        /// Hosted Windows Forms control; null until Control is set.
        /// </summary>
        private System.Windows.Forms.Control control;
        /// <summary>
        /// Snapshot image used only in design mode; OnRenderSizeChanged updates its Source.
        /// </summary>
        private System.Windows.Controls.Image wpfImage;
        private BitmapHelper bitmapHelper;


        private bool Disposed
        {
            get { return disposed; }
            set { disposed = value; }
        }

        /// <summary>
        /// Static constructor
        /// </summary>
        static PeldevioWindowsFormsHost()
        {
            // Registers the callback that runs whenever this host's Name changes, so the hosted
            // control can be renamed.
            FrameworkPropertyMetadata metaData = new FrameworkPropertyMetadata(OnPeldevioWindowsFormHostChanged);

            FrameworkElement.NameProperty.OverrideMetadata(typeof(PeldevioWindowsFormsHost), metaData);
            // Gives this type the application's default font family unless a value is set.
            System.Windows.Controls.Control.FontFamilyProperty.OverrideMetadata(typeof(PeldevioWindowsFormsHost), new FrameworkPropertyMetadata(ApplicationConstants.DefaultFontFamily));
        }

        /// <summary>
        /// Created on first use and then reused for every snapshot conversion.
        /// </summary>
        private BitmapHelper BitmapHelper
        {
            get
            {
                if (bitmapHelper == null)
                {
                    bitmapHelper = new BitmapHelper();
                }

                return bitmapHelper;
            }
        }

        private static void OnPeldevioWindowsFormHostChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var windowsFormHost = o as PeldevioWindowsFormsHost;

            // Nothing is renamed until a control has been assigned; later name changes are passed
            // on here.
            if (windowsFormHost?.Control is not null)
            {
                // The new name acts as the format string and the control's type name as argument
                // {0}; for example "Host{0}" with a Button gives "HostButton", and a name without
                // a placeholder is used unchanged.
                windowsFormHost.Control.Name = string.Format(Common.Globalization.StringLiterals.DefaultCultureInfo, (string)e.NewValue, windowsFormHost.Control.GetType().Name);

                if (windowsFormHost.Control.Site is not null)
                {
                    // The site takes the host's Name as it stands, not the formatted control name.
                    windowsFormHost.Control.Site.Name = windowsFormHost.Name;
                }
            }
        }

        /// <summary>
        /// gets or sets the control.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get
            {
                return control;
            }
            set
            {
                // Re-assigning the same control leaves the current content untouched.
                if (control == value)
                {
                    return;
                }

                control = value;

                // A background set explicitly is kept; otherwise the host takes the control's
                // BackColor.
                if (this.Background is null)
                {
                    System.Windows.Media.Color? color = ColorConverterFX.ConvertToFXColor(control.BackColor);
                    this.Background = new SolidColorBrush((System.Windows.Media.Color)color);
                }

                // In the designer only a static picture is shown, not a live hosted control.
                if (PeldevioDesignerProperties.IsInDesignMode)
                {
                    wpfImage = new System.Windows.Controls.Image();

                    wpfImage.Name = "ScreenshotImage";

                    // Null when the control's client area has no width or height, in which case
                    // the image stays empty until a resize.
                    System.Windows.Media.ImageSource imageSource = GetControlImageSource();

                    if (imageSource is not null)
                    {
                        wpfImage.Source = imageSource;
                    }

                    wpfImage.Stretch = Stretch.None;
                    wpfImage.VerticalAlignment = VerticalAlignment.Top;
                    wpfImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                    Content = wpfImage;

                    // Runs after the first snapshot, so the new child order affects only captures
                    // taken on later resizes.
                    RefreshImageZOrder(control);
                    return;
                }

                // At run time the control is wrapped in a security-aware host that receives this
                // UserControl.
                SecurityAwareWindowsFormsHost securityawareControl = new SecurityAwareWindowsFormsHost(this);
                securityawareControl.Child = control;
                Content = securityawareControl;
            }
        }

        /// <inheritdoc/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new object Content
        {
            get { return base.Content; }
            set { base.Content = value; }
        }

        /// <summary>
        /// Invoked when an unhandled RenderSizeChanged event occurs.
        /// </summary>
        /// <param name="sizeInfo">
        /// Details of the old and new size involved in the change.
        /// </param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Only design mode needs work here, because the snapshot must follow the new size.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                if (control is null || control.IsDisposed)
                {
                    return;
                }

                System.Windows.Size size = sizeInfo.NewSize;

                if (size.IsEmpty is false)
                {
                    size = sizeInfo.NewSize;

                    if (size.Width > 0 && size.Height > 0)
                    {
                        // Fractional sizes are truncated, so 120.7 by 40.2 becomes 120 by 40
                        // pixels.
                        control.Size = new System.Drawing.Size((int)sizeInfo.NewSize.Width, (int)sizeInfo.NewSize.Height);

                        ImageSource imageSource = GetControlImageSource();

                        if (imageSource is not null)
                        {
                            wpfImage.Source = imageSource;
                        }
                    }
                }
            }

            base.OnRenderSizeChanged(sizeInfo);
        }

        private ImageSource GetControlImageSource()
        {
            // A control with zero or negative width or height yields no image.
            Rectangle rect = control.ClientRectangle;

            if ((rect.Height <= 0) || (rect.Width <= 0))
            {
                return null;
            }

            ImageSource image;
            // The bitmap covers the whole control, is filled from the client rectangle and is
            // disposed once it has been converted.
            using (Bitmap capture = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(capture, control.ClientRectangle);
                image = this.BitmapHelper.CreateImageSourceFromImage(capture);
            }

            return image;
        }

        private void RefreshImageZOrder(System.Windows.Forms.Control parent)
        {
            // Stops the recursion at null entries and at controls without children.
            if (parent is null || parent.Controls.Count is 0)
            {
                return;
            }

            var wfControls = new List<System.Windows.Forms.Control>();

            foreach (var control in parent.Controls)
            {
                var c = control as System.Windows.Forms.Control;

                if (c is null)
                {
                    continue;
                }

                wfControls.Add(c);
            }

            var zOrderedControls = new List<System.Windows.Forms.Control>();

            // Selection sort: repeatedly takes the child with the lowest child index, so the list
            // ends in ascending index order.
            while (wfControls.Count > 0)
            {
                var smallest = GetSmallestControl(parent, wfControls);
                zOrderedControls.Add(smallest);
                wfControls.Remove(smallest);
            }

            // Swaps pairs from both ends, reading fresh indices each time, which reverses the
            // children's order; for three children A, B, C it swaps A and C and leaves B.
            for (var i = 0; i < zOrderedControls.Count / 2; i++)
            {
                var currentControl = zOrderedControls[i];
                var oppositeControl = zOrderedControls[zOrderedControls.Count - 1 - i];

                var childIndex = parent.Controls.GetChildIndex(currentControl);
                var childIndex2 = parent.Controls.GetChildIndex(oppositeControl);

                parent.Controls.SetChildIndex(currentControl, childIndex2);
                parent.Controls.SetChildIndex(oppositeControl, childIndex);
            }

            // Applies the same reordering to every nested level.
            foreach (var item in parent.Controls)
            {
                var childControl = item as System.Windows.Forms.Control;
                RefreshImageZOrder(childControl);
            }
        }

        /// <summary>
        /// Returns the control with the lowest child index in its parent; ties keep the earlier
        /// one, and an empty list gives null.
        /// </summary>
        private System.Windows.Forms.Control GetSmallestControl(System.Windows.Forms.Control parent, List<System.Windows.Forms.Control> wfControls)
        {
            if (wfControls.Count is 0)
            {
                return null;
            }

            var smallestControl = wfControls[0];

            foreach (var control in wfControls)
            {
                if (parent.Controls.GetChildIndex(control) < parent.Controls.GetChildIndex(smallestControl))
                {
                    smallestControl = control;
                }
            }

            return smallestControl;
        }

        /// <summary>
        /// Hidden from designer serialization, like Content.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new System.Windows.Media.FontFamily FontFamily
        {
            get { return base.FontFamily; }
            set { base.FontFamily = value; }
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">
        /// true - Managed and unmanaged resources have been disposed.
        /// false - Only unmanaged resources have been disposed.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (Disposed)
            {
                return;
            }

            if (disposing)
            {
                // UIElements cannot be disposed when the logical tree is present.
                (Content as UIElement)?.DisposeLogicalDescendants();

                Content.DisposeDisposable();
                // The hosted control is released after the content that wraps it.
                control.DisposeDisposable();
            }

            Disposed = true;
        }

        /// <summary>
        /// Releases the resources of the object.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            // No finalizer work is needed after an explicit Dispose.
            System.GC.SuppressFinalize(this);
        }

    }
}
