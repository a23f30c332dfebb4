/*
 * WPF canvas that holds the snap line visuals and paints the grid through a snap service taken
 * from a service provider. Setting ServiceProvider starts everything. It subscribes to grid-style
 * changes and registers a new SnapManager if none exists and the provider is an IServiceContainer.
 * It then adds each snap line's Line to Children and asks for a redraw. Rendering hands the whole
 * render area to the service's Draw. Size changes and grid-style changes cause a repaint, and
 * Dispose removes the style-change handler.
 */
using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Media;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class SnapGridCanvas : System.Windows.Controls.Canvas, IDisposable
    {
        /// <summary>
        /// Keeps Dispose from unsubscribing twice.
        /// </summary>
        private bool _disposed;
        private IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Filled lazily by the SnapServiceGlobal getter.
        /// </summary>
        private ISnapServiceGlobal m_SnapServiceGlobal;

        public SnapGridCanvas()
        {
            SizeChanged += OnSizeChanged;
            // No provider is set yet at construction, so SnapService is null and no lines are
            // added; they are added once a provider is assigned.
            InitializeGrid();
        }

        private void InitializeGrid()
        {
            if (SnapService == null)
                return;

            // Add the snap rect children to the canvas
            foreach (SnapLine snapLine in SnapService.SnapLines)
            {
                // Runs again for each newly assigned provider, adding the lines of whichever
                // service that provider returns.
                Children.Add(snapLine.Line);
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            InvalidateGrid();
        }

        /// <summary>
        /// Invalidates the grid and requests another drawing pass by calling InvalidateVisual.
        /// </summary>
        public void InvalidateGrid()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Draws the grid on the DrawingContext using the snap service.
        /// </summary>
        public void DrawGrid(DrawingContext drawingContext)
        {
            // Without a provider, only the base canvas is drawn.
            if (m_ServiceProvider != null)
            {
                var service = m_ServiceProvider.GetService(typeof(ISnapService)) as ISnapService;
                if (service != null)
                {
                    // A Rect built from RenderSize starts at (0,0), so it covers the whole canvas.
                    service.Draw(new Rect(RenderSize), drawingContext);
                }
            }
        }

        /// <summary>
        /// Called to render the DrawingContext.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            // The base runs first so that the grid is painted over the canvas background.
            base.OnRender(dc);
            DrawGrid(dc);
        }

        /// <summary>
        /// Sets the service provider.
        /// </summary>
        public IServiceProvider ServiceProvider
        {
            set
            {
                // Assigning the same provider again does nothing, so its lines and handler are not
                // added a second time. A null value is stored but skips the block below.
                if (m_ServiceProvider == value)
                    return;

                m_ServiceProvider = value;
                if (m_ServiceProvider != null)
                {
                    // Subscribes only if the provider already has a snap service. Otherwise this
                    // returns early, and the call after AddSnapService subscribes once the service
                    // exists.
                    UpdateGridStyle();

                    if (HasSnapService == false)
                    {
                        // A new SnapManager is registered only when the provider is a service
                        // container; its lines are then added to the canvas below.
                        AddSnapService();
                        UpdateGridStyle();
                    }

                    InitializeGrid();
                    InvalidateGrid();
                }
            }
        }

        private void UpdateGridStyle()
        {
            if (SnapService == null)
                return;

            // Each call adds one more handler, and Dispose removes one.
            SnapServiceGlobal.GridStyleChanged += OnGridStyleChanged;
        }

        private void OnGridStyleChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        private bool HasSnapService
        {
            get { return SnapService != null; }
        }

        private ISnapService SnapService
        {
            get
            {
                if (m_ServiceProvider == null)
                    return null;

                return m_ServiceProvider.GetService(typeof(ISnapService)) as ISnapService;
            }
        }
        
        private IServiceContainer ServiceContainer
        {
            get { return m_ServiceProvider as IServiceContainer; }
        }

        private void AddSnapService()
        {
            if (HasSnapService)
                return;

            // A provider that is not a container gets no SnapManager, so no lines or grid appear.
            if (ServiceContainer == null)
                return;

            ServiceContainer.AddService(typeof(ISnapService), new SnapManager());
        }

        private ISnapServiceGlobal SnapServiceGlobal
        {
            get
            {
                if (m_SnapServiceGlobal==null)
                {
                    // Taken from a global container, not from m_ServiceProvider; a null result is
                    // not cached, so the lookup is retried next time.
                    m_SnapServiceGlobal = ServiceContainerCF.GetServiceSafe<ISnapServiceGlobal>();
                }
                return m_SnapServiceGlobal;
            }
        }

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                SnapServiceGlobal.GridStyleChanged -= OnGridStyleChanged;
            }

            _disposed = true;
        }
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
