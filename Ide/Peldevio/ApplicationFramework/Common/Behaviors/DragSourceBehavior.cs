/*
 * Starts a WPF drag-and-drop once the left button is pressed on an element and the mouse moves
 * past the system drag thresholds. Derived classes choose the watched element through
 * GetSourceOfSourceType and fill ToolboxItem in TrySetToolboxItem. Mouse-down records
 * _clickPosition, and mouse-leave clears it. A move that crosses the threshold also clears it,
 * then checks the toolbox item, asks ITypeListService for the created type and control info, reads
 * an IDragSource from the element's DataContext, activates the tool and calls DragDrop.DoDragDrop.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Ide.AssemblyReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public abstract class DragSourceBehavior : LocalizedBehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Press point relative to AssociatedObject; null means no pending press, so mouse moves
        /// are ignored.
        /// </summary>
        private Point? _clickPosition;
        /// <summary>
        /// True only while StartDrag is running PerformDragDrop; it stops a second drag from
        /// starting during it.
        /// </summary>
        private bool _dragStarted;

        /// <summary>
        /// Plain registration with no default value or change callback, so it can be set or bound
        /// in XAML.
        /// </summary>
        public static readonly DependencyProperty SourceTypeProperty =
            DependencyProperty.Register("SourceType", typeof(Type),
                typeof (DragSourceBehavior));

        #region Properties

        public Type SourceType
        {
            get { return (Type)GetValue(SourceTypeProperty); }
            set { SetValue(SourceTypeProperty, value); }
        }

        #endregion

        #region Constructors

        #endregion

        #region Methods

        /// <summary>
        /// When GetServiceSafe yields null, no tool is activated but the drag still goes ahead.
        /// </summary>
        protected virtual void ActivateTool(System.Drawing.Design.ToolboxItem toolboxItem)
        {
            var commandService = ServiceContainerCF.GetServiceSafe<IGlobalCommandService>();
            if (commandService == null)
            {
                return;
            }
            commandService.ActivateTool(toolboxItem);
        }

        #endregion

        #region Interface implementations

        #endregion

        #region Event handling

        /// <summary>
        /// Handlers go on Source, not AssociatedObject. If GetSourceOfSourceType returns null,
        /// nothing is hooked and no drag can start.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            var frameworkElement = Source;
            if (frameworkElement != null)
            {
                Source.PreviewMouseLeftButtonDown += OnSourcePreviewMouseLeftButtonDown;
                Source.PreviewMouseMove += OnSourcePreviewMouseMove;
                Source.MouseLeave += OnMouseLeave;
                _dragStarted = false;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            var frameworkElement = Source;
            if(frameworkElement != null)
            {
                Source.PreviewMouseLeftButtonDown -= OnSourcePreviewMouseLeftButtonDown;
                Source.PreviewMouseMove -= OnSourcePreviewMouseMove;
                Source.MouseLeave -= OnMouseLeave;
            }
        }

        protected abstract FrameworkElement GetSourceOfSourceType(FrameworkElement frameworkElement);

        /// <summary>
        /// Called on every qualifying move. Returning false cancels the drag; after true,
        /// PerformDragDrop reads ToolboxItem.
        /// </summary>
        protected abstract bool TrySetToolboxItem();

        protected PeldevioToolboxItem ToolboxItem { get; set; }

        #endregion


        #region Private methods

        /// <summary>
        /// Recomputed on every access, so each use asks GetSourceOfSourceType again.
        /// </summary>
        protected FrameworkElement Source => GetSourceOfSourceType(AssociatedObject);

        /// <summary>
        /// Checks run in order: button held, pending press, distance (which consumes the press),
        /// toolbox item, re-entry. One press gives at most one drag attempt.
        /// </summary>
        private void OnSourcePreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            if (!_clickPosition.HasValue)
            {
                return;
            }
            if (!IsMouseDistanceFarEnough(e))
            {
                return;
            }

            if (!TrySetToolboxItem())
            {
                return;
            }

            if (_dragStarted)
            {
                return;
            }

            StartDrag();
        }

        /// <summary>
        /// DoDragDrop blocks until a drop or cancel, so the flag covers the whole operation.
        /// </summary>
        private void StartDrag()
        {
            _dragStarted = true;
            PerformDragDrop();
            _dragStarted = false;
        }

        /// <summary>
        /// Returns with no drag when there is no create type, when the control info has a NaN
        /// default size, when DataContext is not an IDragSource, or when the effects are None.
        /// </summary>
        private void PerformDragDrop()
        {
            var peldevioService = ServiceContainerCF.GetService<ITypeListService>();
            var type = peldevioService.GetCreateType((System.Drawing.Design.ToolboxItem)ToolboxItem);
            if (type == null)
            {
                return;
            }

            var controlInfo = peldevioService.GetControlInfo(type);
            if (controlInfo != null)
            {
                // Control info that is null lets the drag continue; only metadata with a NaN size
                // stops it.
                if (double.IsNaN(controlInfo.Metadata.DefaultHeight) || double.IsNaN(controlInfo.Metadata.DefaultWidth))
                {
                    return;
                }
            }

            var dragSource = GetDragSource();
            if(dragSource == null || dragSource.GetDragEffects() == DragDropEffects.None)
            {
                return;
            }

            ActivateTool(ToolboxItem);
            DragDrop.DoDragDrop(Source, dragSource.GetData(), dragSource.GetDragEffects());
        }

        private IDragSource GetDragSource()
        {
            return Source.DataContext as IDragSource;
        }

        private bool IsMouseDistanceFarEnough(MouseEventArgs e)
        {
            // Uses the same reference element as the mouse-down. With both thresholds at 4, a move
            // from (10,10) to (13,16) passes on Y alone, because 6 > 4.
            var currentMousePosition = e.GetPosition(AssociatedObject);
            bool xIsFarEnough = Math.Abs(currentMousePosition.X - _clickPosition.Value.X) > SystemParameters.MinimumHorizontalDragDistance;
            bool yIsFarEnough = Math.Abs(currentMousePosition.Y - _clickPosition.Value.Y) > SystemParameters.MinimumVerticalDragDistance;
            if (xIsFarEnough || yIsFarEnough)
            {
                _clickPosition = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-entering with the button still held cannot drag until there is a new press.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            _clickPosition = null;
        }

        private void OnSourcePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _clickPosition = e.GetPosition(AssociatedObject);
        }

        #endregion
    }
}
