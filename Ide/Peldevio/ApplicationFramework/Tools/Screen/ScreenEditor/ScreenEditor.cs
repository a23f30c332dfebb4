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
    /// The screen editor: the screen's element canvas inside an editor frame, scaled by the zoom
    /// control below it and scrolled in a scroll viewer. An adorner over the frame takes the mouse
    /// for the screen tools. The editor registers itself as the designer host's IScreenEditor.
    /// </summary>
    public class ScreenEditor : UserControl, IScreenEditor
    {
        /// <summary>
        /// The zoom value that stands for 100 % (the zoom control shows a value times 20 as percent).
        /// </summary>
        private const double ZoomPerScale = 5;

        /// <summary>
        /// Thickness of the terminal frame drawn around the screen while the terminal is shown.
        /// </summary>
        private const double TerminalFrameThickness = 20;

        private readonly IDesignerHost m_DesignerHost;
        private readonly ScrollViewer m_ScrollViewer;
        private readonly ZoomControl m_ZoomControl;
        private readonly ScaleTransform m_ScaleTransform;
        private readonly Border m_TerminalBorder;
        private readonly EditorControl m_EditorControl;
        private readonly Canvas m_ClientContainer;
        private readonly AdornerDecorator m_AdornerDecorator;
        private readonly GeneralAdorner m_EditorAdorner;
        private ScreenWindow m_ScreenWindow;

        public ScreenEditor(IDesignerHost designerHost)
        {
            m_DesignerHost = designerHost;

            var canvas = new PeldevioElementCanvas();
            m_ClientContainer = new Canvas();
            m_ClientContainer.Children.Add(canvas);

            // The editor frame finds its client container and canvas by these part names.
            var clientRoot = new Grid();
            NameScope.SetNameScope(clientRoot, new NameScope());
            clientRoot.Children.Add(m_ClientContainer);
            clientRoot.RegisterName("PART_Client", m_ClientContainer);
            clientRoot.RegisterName("PART_Canvas", canvas);

            m_EditorControl = new EditorControl { Content = clientRoot };
            m_AdornerDecorator = new AdornerDecorator { Child = m_EditorControl };
            m_TerminalBorder = new Border
            {
                Child = m_AdornerDecorator,
                BorderBrush = Brushes.DimGray,
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            m_ScaleTransform = new ScaleTransform(1, 1);
            m_TerminalBorder.LayoutTransform = m_ScaleTransform;

            m_ScrollViewer = new ScrollViewer
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = m_TerminalBorder
            };

            m_ZoomControl = new ZoomControl { ServiceProvider = designerHost, HorizontalAlignment = HorizontalAlignment.Right };
            m_ZoomControl.ZoomChanged += OnZoomChanged;

            var dockPanel = new DockPanel();
            DockPanel.SetDock(m_ZoomControl, Dock.Bottom);
            dockPanel.Children.Add(m_ZoomControl);
            dockPanel.Children.Add(m_ScrollViewer);
            Content = dockPanel;

            m_EditorAdorner = new GeneralAdorner(m_EditorControl, designerHost);
            m_AdornerDecorator.AdornerLayer.Add(m_EditorAdorner);

            var serviceContainer = designerHost as IServiceContainer;
            if (serviceContainer != null)
            {
                serviceContainer.RemoveService(typeof(IScreenEditor));
                serviceContainer.AddService(typeof(IScreenEditor), this);
            }

            Focusable = true;
            ApplyZoom(m_ZoomControl.Zoom);
        }

        /// <summary>
        /// Gets or sets the screen being edited; its size becomes the size of the editor canvas.
        /// </summary>
        public ScreenWindow ScreenWindow
        {
            get { return m_ScreenWindow; }
            set
            {
                m_ScreenWindow = value;
                if (m_ScreenWindow == null)
                    return;

                EditorCanvas.Width = m_ScreenWindow.Width;
                EditorCanvas.Height = m_ScreenWindow.Height;
                m_ClientContainer.Width = m_ScreenWindow.Width;
                m_ClientContainer.Height = m_ScreenWindow.Height;
                m_EditorControl.Width = m_ScreenWindow.Width;
                m_EditorControl.ClientHeight = m_ScreenWindow.Height;
            }
        }

        #region IScreenEditor Members

        public void ZoomIn(Point point)
        {
            ZoomAround(point, m_ZoomControl.ZoomIn);
        }

        public void ZoomOut(Point point)
        {
            ZoomAround(point, m_ZoomControl.ZoomOut);
        }

        public double GetActualZoom()
        {
            return m_ScaleTransform.ScaleX;
        }

        public void PanToPosition(Point startPosition, Point position)
        {
            var offset = startPosition - position;
            m_ScrollViewer.ScrollToHorizontalOffset(m_ScrollViewer.HorizontalOffset + offset.X);
            m_ScrollViewer.ScrollToVerticalOffset(m_ScrollViewer.VerticalOffset + offset.Y);
        }

        public double GetZoomFactorFitToSceen()
        {
            double width = m_TerminalBorder.ActualWidth;
            double height = m_TerminalBorder.ActualHeight;
            if (width <= 0 || height <= 0 || m_ScrollViewer.ViewportWidth <= 0 || m_ScrollViewer.ViewportHeight <= 0)
                return ZoomPerScale;

            double scale = Math.Min(m_ScrollViewer.ViewportWidth / width, m_ScrollViewer.ViewportHeight / height);
            return scale * ZoomPerScale;
        }

        public void ShowTerminal()
        {
            m_TerminalBorder.BorderThickness = new Thickness(TerminalFrameThickness);
        }

        public void HideTerminal()
        {
            m_TerminalBorder.BorderThickness = new Thickness(0);
        }

        public bool IsTerminalVisible
        {
            get { return m_TerminalBorder.BorderThickness.Left > 0; }
        }

        public double ScreenWidth
        {
            get { return EditorCanvas.Width; }
        }

        public double ScreenHeight
        {
            get { return EditorCanvas.Height; }
        }

        public string Xaml
        {
            get
            {
                IXamlSerializer serializer = new XamlSerializer(m_DesignerHost);
                return serializer.Serialize(new List<FrameworkElement> { EditorCanvas });
            }
        }

        public Adorner EditorAdorner
        {
            get { return m_EditorAdorner; }
        }

        public Canvas EditorCanvas
        {
            get { return m_EditorControl.Canvas; }
        }

        public IEnumerable<FrameworkElement> AllCanvasChildren
        {
            get { return EditorCanvas.Children.OfType<FrameworkElement>().ToList(); }
        }

        public void ClearElements()
        {
            RemoveElements(AllCanvasChildren.ToList());
        }

        // Adding and removing tell the element change service, which creates and drops the elements' designers.
        public void AddElements(IList<FrameworkElement> elements)
        {
            var notificationService = m_DesignerHost.GetService(typeof(IElementChangeNotificationService)) as IElementChangeNotificationService;
            foreach (var element in elements)
            {
                EditorCanvas.Children.Add(element);
                if (notificationService != null)
                    notificationService.NotifyElementAdded(element);
            }
        }

        public void RemoveElements(IList<FrameworkElement> elements)
        {
            var notificationService = m_DesignerHost.GetService(typeof(IElementChangeNotificationService)) as IElementChangeNotificationService;
            foreach (var element in elements)
            {
                EditorCanvas.Children.Remove(element);
                if (notificationService != null)
                    notificationService.NotifyElementRemoved(element);
            }
        }

        public Canvas DetachCanvas()
        {
            return m_EditorControl.DetachCanvas();
        }

        public void ReattachCanvas(Canvas reattachableCanvas)
        {
            // The frame re-adds its own canvas, which is the one DetachCanvas handed out.
            m_EditorControl.AttachCanvas();
        }

        #endregion

        private void ZoomAround(Point point, System.Action zoom)
        {
            // The point under the mouse keeps its place in the view while the scale changes.
            Point inView = EditorCanvas.TranslatePoint(point, m_ScrollViewer);
            zoom();
            m_ScrollViewer.UpdateLayout();
            Point afterZoom = EditorCanvas.TranslatePoint(point, m_ScrollViewer);
            m_ScrollViewer.ScrollToHorizontalOffset(m_ScrollViewer.HorizontalOffset + afterZoom.X - inView.X);
            m_ScrollViewer.ScrollToVerticalOffset(m_ScrollViewer.VerticalOffset + afterZoom.Y - inView.Y);
        }

        private void OnZoomChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplyZoom(e.NewValue);
        }

        private void ApplyZoom(double zoom)
        {
            double scale = zoom / ZoomPerScale;
            m_ScaleTransform.ScaleX = scale;
            m_ScaleTransform.ScaleY = scale;
        }
    }
}
