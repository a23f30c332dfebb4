using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// The screen editor control of a screen designer view: a scrollable, zoomable
    /// <see cref="EditorControl"/> holding the element canvas (named parts PART_Client and
    /// PART_Canvas), with a <see cref="GeneralAdorner"/> over it that takes the tools' mouse input.
    /// Registers itself as the <see cref="IScreenEditor"/> service of its designer host.
    /// </summary>
    public class ScreenEditor : UserControl, IScreenEditor
    {
        private const double ZoomStep = 1.25;
        private const double MinZoom = 0.05;
        private const double MaxZoom = 6.0;

        private readonly IDesignerHost designerHost;
        private readonly ScrollViewer scrollViewer;
        private readonly Border terminalFrame;
        private readonly EditorControl editorControl;
        private readonly Canvas clientContainer;
        private readonly ScaleTransform scaleTransform;
        private readonly GeneralAdorner editorAdorner;
        private Canvas canvas;
        private ScreenWindow screenWindow;

        public ScreenEditor(IDesignerHost designerHost)
        {
            this.designerHost = designerHost;
            Focusable = true;

            canvas = new PeldevioElementCanvas();
            clientContainer = new Canvas();
            clientContainer.Children.Add(canvas);
            // EditorControl finds its parts by name in its content.
            var nameScope = new NameScope();
            NameScope.SetNameScope(clientContainer, nameScope);
            nameScope.RegisterName("PART_Client", clientContainer);
            nameScope.RegisterName("PART_Canvas", canvas);

            editorControl = new EditorControl { Content = clientContainer, Template = CreateEditorTemplate() };
            scaleTransform = new ScaleTransform(1.0, 1.0);
            editorControl.LayoutTransform = scaleTransform;

            terminalFrame = new Border { Child = editorControl, Margin = new Thickness(10), BorderBrush = Brushes.DimGray };
            scrollViewer = new ScrollViewer
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = terminalFrame
            };
            Content = scrollViewer;

            editorAdorner = new GeneralAdorner(editorControl, designerHost);
            editorControl.Loaded += OnEditorControlLoaded;

            var serviceContainer = designerHost as IServiceContainer;
            if (serviceContainer != null)
            {
                serviceContainer.RemoveService(typeof(IScreenEditor));
                serviceContainer.AddService(typeof(IScreenEditor), this);
            }
        }

        /// <summary>
        /// The screen shown in the editor; its size and title set the editor frame.
        /// </summary>
        public ScreenWindow ScreenWindow
        {
            get { return screenWindow; }
            set
            {
                screenWindow = value;
                if (screenWindow == null)
                    return;

                editorControl.Header = screenWindow.Title;
                editorControl.Width = ScreenWidth;
                editorControl.ClientHeight = ScreenHeight;
                canvas.Width = ScreenWidth;
                canvas.Height = ScreenHeight;
            }
        }

        private static ControlTemplate CreateEditorTemplate()
        {
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            panel.AppendChild(header);
            panel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            return new ControlTemplate(typeof(EditorControl)) { VisualTree = panel };
        }

        private void OnEditorControlLoaded(object sender, RoutedEventArgs e)
        {
            var layer = AdornerLayer.GetAdornerLayer(editorControl);
            if (layer == null)
                return;

            var adorners = layer.GetAdorners(editorControl);
            if (adorners == null || !adorners.Contains(editorAdorner))
                layer.Add(editorAdorner);
        }

        #region IScreenEditor

        public void ZoomIn(Point point)
        {
            SetZoom(GetActualZoom() * ZoomStep, point);
        }

        public void ZoomOut(Point point)
        {
            SetZoom(GetActualZoom() / ZoomStep, point);
        }

        public double GetActualZoom()
        {
            return scaleTransform.ScaleX;
        }

        private void SetZoom(double zoom, Point point)
        {
            zoom = Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
            double oldZoom = GetActualZoom();
            scaleTransform.ScaleX = zoom;
            scaleTransform.ScaleY = zoom;
            scrollViewer.UpdateLayout();

            // Keeps the canvas point under the given position where it was.
            double ratio = zoom / oldZoom;
            scrollViewer.ScrollToHorizontalOffset((scrollViewer.HorizontalOffset + point.X) * ratio - point.X);
            scrollViewer.ScrollToVerticalOffset((scrollViewer.VerticalOffset + point.Y) * ratio - point.Y);
        }

        public void PanToPosition(Point startPosition, Point position)
        {
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - (position.X - startPosition.X));
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - (position.Y - startPosition.Y));
        }

        public double GetZoomFactorFitToSceen()
        {
            if (ScreenWidth <= 0 || ScreenHeight <= 0)
                return 1.0;

            return Math.Min(scrollViewer.ViewportWidth / ScreenWidth, scrollViewer.ViewportHeight / ScreenHeight);
        }

        public void ShowTerminal()
        {
            terminalFrame.BorderThickness = new Thickness(20);
        }

        public void HideTerminal()
        {
            terminalFrame.BorderThickness = new Thickness(0);
        }

        public bool IsTerminalVisible
        {
            get { return terminalFrame.BorderThickness.Left > 0; }
        }

        public double ScreenWidth
        {
            get { return screenWindow != null ? screenWindow.ScreenSize.Width : canvas.Width; }
        }

        public double ScreenHeight
        {
            get { return screenWindow != null ? screenWindow.ScreenSize.Height : canvas.Height; }
        }

        public string Xaml
        {
            get
            {
                IXamlSerializer serializer = new XamlSerializer(designerHost);
                return serializer.Serialize(AllCanvasChildren.ToList());
            }
        }

        public Adorner EditorAdorner
        {
            get { return editorAdorner; }
        }

        public Canvas EditorCanvas
        {
            get { return canvas; }
        }

        public IEnumerable<FrameworkElement> AllCanvasChildren
        {
            get { return canvas.Children.OfType<FrameworkElement>().ToList(); }
        }

        public void ClearElements()
        {
            RemoveElements(AllCanvasChildren.ToList());
        }

        public void AddElements(IList<FrameworkElement> elements)
        {
            var notificationService = designerHost.GetService(typeof(IElementChangeNotificationService)) as IElementChangeNotificationService;
            foreach (var element in elements)
            {
                canvas.Children.Add(element);
                if (notificationService != null)
                    notificationService.NotifyElementAdded(element);
            }
        }

        public void RemoveElements(IList<FrameworkElement> elements)
        {
            var notificationService = designerHost.GetService(typeof(IElementChangeNotificationService)) as IElementChangeNotificationService;
            foreach (var element in elements)
            {
                canvas.Children.Remove(element);
                if (notificationService != null)
                    notificationService.NotifyElementRemoved(element);
            }
        }

        public Canvas DetachCanvas()
        {
            clientContainer.Children.Remove(canvas);
            return canvas;
        }

        public void ReattachCanvas(Canvas reattachableCanvas)
        {
            canvas = reattachableCanvas;
            if (!clientContainer.Children.Contains(canvas))
                clientContainer.Children.Add(canvas);
        }

        #endregion
    }
}
