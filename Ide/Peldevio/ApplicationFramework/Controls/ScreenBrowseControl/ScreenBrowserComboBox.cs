using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.ScreenBrowseControl
{
    /// <summary>
    /// A combo box listing the screens of the open project (optionally with "no screen" first). The list is
    /// read again each time the drop-down opens, so screens added or renamed meanwhile show.
    /// </summary>
    public class ScreenBrowserComboBox : ComboBox
    {
        private const int ThumbnailSize = 32;

        private bool isChangingSelection;

        private string unselectedText;

        public ScreenBrowserComboBox()
            : this(false)
        {
        }

        public ScreenBrowserComboBox(bool isImageVisible)
        {
            LoadNoneScreen = true;
            unselectedText = TextsIde.ScreenBrowserUnselectedText;
            if (!isImageVisible)
            {
                DisplayMemberPath = nameof(ScreenInfo.DisplayName);
            }
            else
            {
                ItemTemplate = CreateImageItemTemplate();
            }

            Loaded += (sender, e) => RefreshScreenList();
            DropDownOpened += (sender, e) => RefreshScreenList();
        }

        /// <summary>
        /// Raised when the user picks another screen (not when the selection is set through code).
        /// </summary>
        public event SelectionChangedEventHandler SelectionChangedByUser;

        /// <summary>
        /// True (the default) to list a "no screen" entry (<see cref="ScreenInfoNullObject"/>) first.
        /// </summary>
        public bool LoadNoneScreen { get; set; }

        /// <summary>
        /// The text shown while no screen is selected.
        /// </summary>
        public string UnselectedText
        {
            get => unselectedText;
            set
            {
                unselectedText = value;
                ShowUnselectedText();
            }
        }

        public ScreenInfo SelectedScreenInfo => SelectedItem as ScreenInfo;

        /// <summary>
        /// The name of the selected screen, or an empty string. Setting a name that no screen has clears the
        /// selection.
        /// </summary>
        public string SelectedScreenName
        {
            get => SelectedScreenInfo?.Name ?? string.Empty;
            set
            {
                RefreshScreenList();
                SelectWithoutNotification(Items.OfType<ScreenInfo>().FirstOrDefault(screenInfo => screenInfo.Name == (value ?? string.Empty)));
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ShowUnselectedText();
            if (!isChangingSelection)
            {
                SelectionChangedByUser?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Fills the list with the project's screens and keeps the selected screen (by name).
        /// </summary>
        private void RefreshScreenList()
        {
            string selectedName = SelectedScreenInfo?.Name;
            var screens = new List<ScreenInfo>();
            if (LoadNoneScreen)
            {
                screens.Add(new ScreenInfoNullObject());
            }

            IProject project = ServiceContainerCF.GetService<IProjectManager>()?.Project;
            if (project != null)
            {
                screens.AddRange(project.GetDesignerProjectItems()
                    .OfType<IScreenDesignerProjectItem>()
                    .OrderBy(item => item.Name, StringComparer.CurrentCultureIgnoreCase)
                    .Select(item => new ScreenInfo(item)));
            }

            isChangingSelection = true;
            try
            {
                Items.Clear();
                foreach (ScreenInfo screenInfo in screens)
                {
                    Items.Add(screenInfo);
                }

                SelectedItem = selectedName == null ? null : screens.FirstOrDefault(screenInfo => screenInfo.Name == selectedName);
            }
            finally
            {
                isChangingSelection = false;
            }
        }

        private void SelectWithoutNotification(ScreenInfo screenInfo)
        {
            isChangingSelection = true;
            try
            {
                SelectedItem = screenInfo;
            }
            finally
            {
                isChangingSelection = false;
            }
        }

        /// <summary>
        /// With no selection the box shows <see cref="UnselectedText"/> (as read-only text).
        /// </summary>
        private void ShowUnselectedText()
        {
            bool showText = SelectedItem == null && !string.IsNullOrEmpty(unselectedText);
            IsEditable = showText;
            IsReadOnly = showText;
            if (showText)
            {
                Text = unselectedText;
            }
        }

        private static DataTemplate CreateImageItemTemplate()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            var image = new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            image.SetValue(FrameworkElement.WidthProperty, (double)ThumbnailSize);
            image.SetValue(FrameworkElement.HeightProperty, (double)ThumbnailSize);
            image.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
            image.SetBinding(System.Windows.Controls.Image.SourceProperty, new System.Windows.Data.Binding { Converter = new ThumbnailConverter() });
            panel.AppendChild(image);

            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(ScreenInfo.DisplayName)));
            text.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            panel.AppendChild(text);

            return new DataTemplate(typeof(ScreenInfo)) { VisualTree = panel };
        }

        /// <summary>
        /// The screen's thumbnail (background and foreground layered) as an image source; none for "no screen".
        /// </summary>
        private sealed class ThumbnailConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                IScreenDesignerProjectItem item = (value as ScreenInfo)?.ProjectItem;
                if (item == null)
                {
                    return null;
                }

                using (var bitmap = new Bitmap(ThumbnailSize, ThumbnailSize))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    using (System.Drawing.Image background = item.CreateLayeredThumbnailBackground(ThumbnailSize, ThumbnailSize))
                    using (System.Drawing.Image foreground = item.CreateLayeredThumbnailForeground(ThumbnailSize, ThumbnailSize))
                    {
                        if (background != null)
                        {
                            graphics.DrawImage(background, 0, 0, ThumbnailSize, ThumbnailSize);
                        }

                        if (foreground != null)
                        {
                            graphics.DrawImage(foreground, 0, 0, ThumbnailSize, ThumbnailSize);
                        }
                    }

                    IntPtr handle = bitmap.GetHbitmap();
                    try
                    {
                        return Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        DeleteObject(handle);
                    }
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            private static extern bool DeleteObject(IntPtr handle);
        }
    }
}
