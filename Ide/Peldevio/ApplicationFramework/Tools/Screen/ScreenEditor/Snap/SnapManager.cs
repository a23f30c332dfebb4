/*
 * Routes snapping requests to one of three strategies that share a single ScreenGrid, choosing
 * among them by the snap style held in a global snap service. Grid size, grid style and snap style
 * have no local copy: reads and writes go straight to that service. The SnapStyle setter is the
 * only place the current strategy changes. A subscription to the global GridStyleChanged event
 * keeps the shared grid and strategy in step and is removed on Dispose. While Alt is held, plain
 * moves and resizes skip snapping, but directional steps ignore Alt.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class SnapManager: ISnapService, IDisposable
    {
        private bool m_disposed;
        private readonly SnapGridStategy snapGridStrategy;
        private readonly SnapLineStrategy snapLineStrategy;
        private readonly NoGridStrategy noGridStrategy;
        private SnapManagerStrategy m_snapStrategy;
        private readonly IModifierKeysInfo modifierKeysInfo;
        private readonly ScreenGrid screenGrid;
        /// <summary>
        /// Cached global snap service, resolved on first use by ScreenGridSnapServiceGlobal.
        /// </summary>
        private ISnapServiceGlobal m_ISnapService;

        public SnapManager()
        {
            screenGrid = new ScreenGrid();
            snapGridStrategy = new SnapGridStategy(screenGrid);
            snapLineStrategy = new SnapLineStrategy(screenGrid);
            noGridStrategy = new NoGridStrategy(screenGrid);

            // Writing the global values back through these properties runs the SnapStyle setter,
            // which assigns m_snapStrategy for the first time.
            GridStyle = ScreenGridSnapServiceGlobal.GridStyle;
            GridSize = ScreenGridSnapServiceGlobal.GridSize;
            SnapStyle = ScreenGridSnapServiceGlobal.SnapStyle;

            screenGrid.Style = GridStyle;
            screenGrid.Size = GridSize;

            // The readonly field is still unset here, so the default reader is created; the
            // overload below runs this constructor first and then replaces it.
            if ((object)modifierKeysInfo == null)
                modifierKeysInfo = new Peldevio.ApplicationFramework.Common.ModifierKeysInfo();

            ScreenGridSnapServiceGlobal.GridStyleChanged += OnGridStyleChanged;
        }

       
        public SnapManager(IModifierKeysInfo modifierKeysInfo)
            : this()
        {
            this.modifierKeysInfo = modifierKeysInfo;
        }
       

        /// <summary>
        /// Copies the global style and size into the shared grid and reapplies the global snap
        /// style so the current strategy follows it.
        /// </summary>
        private void OnGridStyleChanged(object sender, EventArgs e)
        {
            screenGrid.Style = ScreenGridSnapServiceGlobal.GridStyle;
            screenGrid.Size = GridSize;
            SnapStyle = ScreenGridSnapServiceGlobal.SnapStyle;
        }
        
        /// <summary>
        /// Resolved lazily and cached once found; a null result is not cached, so the lookup
        /// repeats on the next access. The object cast makes the test a reference comparison.
        /// </summary>
        private ISnapServiceGlobal ScreenGridSnapServiceGlobal
        {
            get
            {
                if((object) m_ISnapService == null)
                    m_ISnapService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ISnapServiceGlobal>();

                return m_ISnapService;
            }
        }

        public SnapManagerStrategy CurrentStategy 
        { 
            get { return m_snapStrategy; }
        }

        private Point GridSize
        {
            get { return ScreenGridSnapServiceGlobal.GridSize; }
            set { ScreenGridSnapServiceGlobal.GridSize = value; }
        }

        /// <summary>
        /// The setter switches the strategy before storing the value globally; a value other than
        /// None, Line or Grid leaves the current strategy as it was.
        /// </summary>
        private SnapStyle SnapStyle
        {
            get { return ScreenGridSnapServiceGlobal.SnapStyle; }
            set
            {
                switch (value)
                {
                    case SnapStyle.None:
                        m_snapStrategy = noGridStrategy;
                        break;
                    case SnapStyle.Line:
                        m_snapStrategy = snapLineStrategy;
                        break;
                    case SnapStyle.Grid:
                        m_snapStrategy = snapGridStrategy;
                        break;
                }

                ScreenGridSnapServiceGlobal.SnapStyle = value;
            }
        }

        private GridStyle GridStyle
        {
            get { return ScreenGridSnapServiceGlobal.GridStyle; }
            set { ScreenGridSnapServiceGlobal.GridStyle = value; }
        }

        /// <summary>
        /// Applies to every line of the line strategy, whichever strategy is current.
        /// </summary>
        protected virtual Visibility SnapLineVisibility
        {
            set 
            { 
                foreach (var snap in snapLineStrategy.SnapLines)
                    snap.Line.Visibility = value; 
            }
        }
        /// <summary>
        /// Called whenever Alt suppresses snapping; hides snap lines only when line snapping is
        /// current.
        /// </summary>
        private void AltKeyDown()
        {
            if (CurrentStategy != snapLineStrategy)
                return;

            SnapLineVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Repeated calls return at once; the event handler is removed only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            if (disposing)
            {
                ScreenGridSnapServiceGlobal.GridStyleChanged -= OnGridStyleChanged;
            }

            m_disposed = true;
        }

        /// <summary>
        /// With Alt held, the rectangle's own top-left is returned without snapping.
        /// </summary>
        Point ISnapService.GetSnapPosition(Rect displayRect, IList<Rect> boundingRectangles)
        {
            if (modifierKeysInfo.AltKeyDown)
            {
                AltKeyDown();
                return displayRect.TopLeft;
            }

            return CurrentStategy.GetSnapPosition(displayRect, boundingRectangles);
        }

        Point ISnapService.GetSnapPosition(Point desiredPosition)
        {
            if (modifierKeysInfo.AltKeyDown)
            {
                AltKeyDown();
                return desiredPosition;
            }

            return CurrentStategy.GetSnapPosition(desiredPosition);
        }

        /// <summary>
        /// Directional moves and resizes do not check Alt.
        /// </summary>
        Point ISnapService.GetSnapPosition(Rect displayRect, IList<Rect> boundingRectangles, Direction direction)
        {
            return CurrentStategy.GetSnapPosition(displayRect, boundingRectangles, direction);
        }

        Point ISnapService.GetSnapPosition(Point desiredPosition, Direction direction)
        {
            return CurrentStategy.GetSnapPosition(desiredPosition, direction);
        }

        Size ISnapService.GetNewSize(Rect displayRect, IList<Rect> boundingRectangles, Direction direction)
        {
            return CurrentStategy.GetNewSize(displayRect, boundingRectangles, direction);
        }

        void ISnapService.Draw(Rect size, DrawingContext drawingContext)
        {
           CurrentStategy.Draw(size, drawingContext);
        }

        SnapLine[] ISnapService.SnapLines
        {
            get { return snapLineStrategy.SnapLines; }
        }

        Visibility ISnapService.SnapLineVisibility
        {
            set { SnapLineVisibility = value; }
        }

        /// <summary>
        /// Uses m_snapStrategy directly, the same field CurrentStategy returns.
        /// </summary>
        Size ISnapService.GetNewSize(Corner fixtCorner, Size newSize, Rect oldBoundingRectangle, IList<Rect> boundingRectangles)
        {
            if (modifierKeysInfo.AltKeyDown)
            {
                AltKeyDown();
                return newSize;
            }

            return m_snapStrategy.GetNewSize(fixtCorner, newSize, oldBoundingRectangle, boundingRectangles);
        }

        Point ISnapService.GridSize
        {
            get { return GridSize; }
            set { GridSize = value; }
        }

        SnapStyle ISnapService.SnapStyle
        {
            get { return SnapStyle; }
            set { SnapStyle = value; }
        }

        GridStyle ISnapService.GridStyle
        {
            get { return GridStyle; }
            set
            {
                GridStyle = value;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
