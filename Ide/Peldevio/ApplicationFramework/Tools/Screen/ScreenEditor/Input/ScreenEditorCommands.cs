/*
 * Carries out the screen editor's commands: dragging and arrow-key moves with snapping, keyboard
 * resizing, clipboard, undo and redo, z-order, grouping, distribution, alignment, locking and
 * hiding, and some screen-level actions. A mouse drag is a three-step protocol:
 * InitialMousePosition takes a snapshot of the selection through PrepareMoveElements, Move is then
 * called repeatedly with the pointer position, and FinalizeMove ends the gesture. These calls
 * share the fields that PrepareMoveElements fills. Services come from the view's designer host or
 * from the global service container, several of them fetched lazily. Every interface member
 * forwards to a protected virtual or private method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using Core.Controls.Api.Bindings.DataSources;
using Core.Controls.Api.Variations;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Bindings;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Screen.Design;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Bindings;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CreateSeries;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.HotSpot;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Input
{
   public class ScreenEditorCommands : IScreenEditorCommands
   {
      /// <summary>
      /// Pointer position recorded at mouse-down. Every Move measures its delta from this point,
      /// not from the previous call, so the delta covers the whole drag so far.
      /// </summary>
      private Point mouseDownPoint;
      /// <summary>
      /// Start top-left of each selected element's bounding box, filled by PrepareMoveElements.
      /// Move adds the snapped delta to these stored corners, so each step places elements relative
      /// to where the drag began rather than to their previous step. FinalizeMove clears the map.
      /// </summary>
      private readonly Dictionary<FrameworkElement, Point> selectedElements = new Dictionary<FrameworkElement, Point>();
      private readonly IScreenDesignerView screenDesignerView;
      private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
      /// <summary>
      /// Selection captured by PrepareMoveElements. Mouse moves, keyboard moves and resizes, lock,
      /// hide and delete all act on this list, and each of them refreshes it first.
      /// </summary>
      private IList<FrameworkElement> moveElements;
      /// <summary>
      /// Primary selected element. Its bounding box drives snapping, undo-change detection and the
      /// snapped keyboard steps for the whole selection.
      /// </summary>
      private FrameworkElement moveElement;
      /// <summary>
      /// Top-left of the primary element's bounding box when the selection was prepared. Move adds
      /// the mouse delta to it before snapping, then subtracts it again to obtain the snapped
      /// delta.
      /// </summary>
      private Point moveElementsPosition;
      /// <summary>
      /// Snap service captured during PrepareMoveElements. When it is null, keyboard moves and
      /// resizes fall back to one-unit steps.
      /// </summary>
      private ISnapService snapService;
      /// <summary>
      /// Bounding boxes of the elements that are not selected. These are the candidates the snap
      /// service aligns against.
      /// </summary>
      private IList<Rect> alreadyAlignBoundingBoxes;
      private IProjectManager projectManager;
      /// <summary>
      /// Move undo unit created at mouse-down. FinalizeMove registers it only when the primary
      /// element ended somewhere else.
      /// </summary>
      private UndoMove undoMove;
      private IGlobalSelectionService globalSelectionService;
      private ISelectionService selectionService;
      private IUndoService undoService;
      private ZIndexManager zIndexManager;
      private IGlobalCommandService globalCommandService;
      /// <summary>
      /// Set at mouse-down when Ctrl is held. It makes Move hand the gesture to a control-designer
      /// drag-drop instead of moving elements. FinalizeMove resets it.
      /// </summary>
      private bool isDragDropRequested;
      /// <summary>
      /// True once a control-designer drag-drop has started, so it is begun at most once per
      /// gesture and ended in FinalizeMove.
      /// </summary>
      private bool shouldControlDesignerBeDragged;
      private IControlDesigner controlDesignerDragged;
      /// <summary>
      /// Becomes true on the first step that actually moves. It turns off the grid dead zone and
      /// ensures BeginMove and EndMove notify adorners once per drag.
      /// </summary>
      private bool isMoveStarted;
      private ITypeListService typeListService;

      /// <summary>
      /// Resolves the feature security service lazily from the global container. The second
      /// constructor lets a caller supply it directly.
      /// </summary>
      public ScreenEditorCommands(IScreenDesignerView screenDesignerView)
        : this(screenDesignerView, ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
      {
      }

      public ScreenEditorCommands(IScreenDesignerView screenDesignerView,
                                  ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
      {
         // Only the view is checked. Every other dependency is resolved later, through the view or
         // through a service container.
         if (screenDesignerView == null)
         {
            throw new System.ArgumentNullException(nameof(screenDesignerView));
         }

         this.screenDesignerView = screenDesignerView;
         this.featureSecurityServiceIde = featureSecurityServiceIde;
      }

      /// <summary>
      /// Looked up on first use. A null result is not cached, so the lookup repeats until the
      /// service becomes available.
      /// </summary>
      public ITypeListService TypeListService
      {
         get
         {
            if (typeListService == null)
            {
               typeListService = ServiceContainerCF.GetServiceSafe<ITypeListService>();
            }

            return typeListService;
         }
      }

      /// <summary>
      /// Shortcuts into the view's designer. RootDesigner uses a direct cast, which throws if the
      /// designer is not an IScreenRootDesigner.
      /// </summary>
      private IScreenEditor ScreenEditor => screenDesignerView.ScreenEditor;
      private IScreenRootDesigner RootDesigner => (IScreenRootDesigner) screenDesignerView.Designer;
      private IPeldevioDesignerHost DesignerHost => screenDesignerView.Designer.DesignerHost;

      public CommandFacade CommandFacade => CommandFacade.Instance;

      /// <summary>
      /// Same lazy pattern as the other host services: cached once found, retried while null. Undo,
      /// Redo and their CanExecute checks treat a missing service as nothing to do.
      /// </summary>
      public IUndoService UndoService
      {
         get
         {
            if (undoService == null)
            {
               undoService = DesignerHost.GetService<IUndoService>();
            }

            return undoService;
         }
      }

      private IGlobalCommandService GlobalCommandService
      {
         get
         {
            if (globalCommandService == null)
            {
               globalCommandService = DesignerHost.GetService<IGlobalCommandService>();
            }

            return globalCommandService;
         }
      }

      private IProjectManager ProjectManager
      {
         get
         {
            if (projectManager == null)
            {
               projectManager = DesignerHost.GetService<IProjectManager>();
            }

            return projectManager;
         }
      }

      private ISelectionService SelectionService
      {
         get
         {
            if (selectionService == null)
            {
               selectionService = DesignerHost.GetService<ISelectionService>();
            }

            return selectionService;
         }
      }

      /// <summary>
      /// Created locally on first use rather than obtained from the designer host.
      /// </summary>
      private ZIndexManager ZIndexManager
      {
         get
         {
            if (zIndexManager == null)
            {
               zIndexManager = new ZIndexManager();
            }

            return zIndexManager;
         }
      }

      /// <summary>
      /// True only when Ctrl is the sole modifier held; Ctrl+Shift fails the equality test.
      /// </summary>
      private bool IsControlModifier => (Keyboard.Modifiers == ModifierKeys.Control);
      /// <summary>
      /// Fetched from the designer host on every access, with no caching.
      /// </summary>
      private ILayoutManager LayoutManager => DesignerHost.GetService<ILayoutManager>();

      /// <summary>
      /// Returns false when nothing should change: no selection, the filtered half-unit shape step,
      /// the grid dead zone, a zero delta, a Ctrl drag-drop, or empty primary bounds. Returns true
      /// after moving, and also after a snapped step of at most half a unit that is ignored. The
      /// mouse delta is applied to the primary element's start corner and snapped, and the snapped
      /// difference is then applied to every selected element's start corner.
      /// </summary>
      protected virtual bool Move(Point mouseCurrentPosition, bool createUndoUnit)
      {
         if (moveElements.Count == 0)
         {
            return false;
         }

         var deltaX = mouseCurrentPosition.X - mouseDownPoint.X;
         var deltaY = mouseCurrentPosition.Y - mouseDownPoint.Y;

         // Outside PC projects, drops the step where a single shape has moved exactly half a unit
         // on both axes.
         if (IgnoreProjectPcSnapMove(deltaX, deltaY))
         {
            return false;
         }

         // Grid dead zone: until the drag has started, the pointer must leave half a grid cell.
         // With a 10×10 grid, a delta of (4, 3) returns false and a delta of (6, 0) starts the
         // move.
         if (!isMoveStarted && SnapService.SnapStyle == SnapStyle.Grid)
         {
            if (Math.Abs(deltaX) <= SnapService.GridSize.X / 2.0 &&
                Math.Abs(deltaY) <= SnapService.GridSize.Y / 2.0)
            {
               return false;
            }
         }

         if (deltaX == 0.0 && deltaY == 0.0)
         {
            return false;
         }

         // When Ctrl was held at mouse-down, dragging starts the primary control designer's
         // drag-drop once and never moves elements itself.
         if (IsControlModifier && isDragDropRequested)
         {
            if (!shouldControlDesignerBeDragged)
            {
               BeginAllControlDesignerDragDrop();
            }

            return false;
         }
         
         // Adorners receive BeginMove only once per drag, on the first step that passes every
         // filter above.
         if (!isMoveStarted)
         {
            isMoveStarted = true;
            BeginMove();
         }

         // Candidate corner for the primary element. For example, a start corner of (100, 40) with
         // a delta of (7, -3) gives (107, 37) before snapping.
         var newPos = new Point(moveElementsPosition.X + deltaX, moveElementsPosition.Y + deltaY);
         var layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(moveElement);
         if (layoutObjectAdapter.BoundingBox == Rect.Empty)
         {
            return false;
         }

         // The snap service sees the primary element's size placed at the candidate corner.
         // Without a snap service the corner is used unchanged.
         var position = GetSnapMovePosition(new Rect(newPos,
                                                     new Size(layoutObjectAdapter.BoundingWidth,
                                                              layoutObjectAdapter.BoundingHeight)));
         // Snapped delta measured from the start corner. For example, if (107, 37) snaps to (110,
         // 40), every element moves by (3, 0) from its own start corner.
         deltaX = position.X - moveElementsPosition.X;
         deltaY = position.Y - moveElementsPosition.Y;
         // Outside PC projects, a snapped delta of at most half a unit on both axes counts as no
         // movement, yet the step is still reported as handled.
         if (!IsProjectPC && Math.Abs(deltaX) <= 0.5 && Math.Abs(deltaY) <= 0.5)
         {
            return true;
         }

         // A single element is moved with the absolute flag and then gets its target offset
         // adjustment. Several elements are moved with the flag off.
         var shouldPositionBeAbsolute = moveElements.Count == 1;
         foreach (var element in moveElements)
         {
            var layoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);             
            // Elements missing from the start-position map are skipped.
            if (selectedElements.TryGetValue(element, out var pos))
            {
               var point = new Point(pos.X + deltaX, pos.Y + deltaY);
               layoutAdapter.Move(point.X, point.Y, shouldPositionBeAbsolute);

               if (shouldPositionBeAbsolute)
               {
                  layoutAdapter.TargetAdjustOffsetPosition();
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Returns true only outside PC projects, for a single selected Shape, when both deltas are
      /// exactly 0.5. Lines and polylines also need a stroke thickness whose remainder modulo 2 is
      /// 1, such as 1 or 3; other shapes skip that check. Every other case returns false and the
      /// move goes on.
      /// </summary>
      private bool IgnoreProjectPcSnapMove(double deltaX, double deltaY)
      {
         if (IsProjectPC)
         {
            return false;
         }

         if (moveElements.Count != 1)
         {
            return false;
         }

         var shape = moveElements[0] as System.Windows.Shapes.Shape;
         if (shape == null)
         {
            return false;
         }

         if ((shape is System.Windows.Shapes.Line || shape is System.Windows.Shapes.Polyline) &&
             shape.StrokeThickness % 2.0 != 1.0)
         {
            return false;
         }

         // Subtracting 0.5 and testing for zero is an exact comparison: a delta of 0.5 passes,
         // while 0.4999 does not.
         deltaX -= 0.5;
         if (deltaX != 0.0)
         {
            return false;
         }

         deltaY -= 0.5;

         return deltaY == 0.0;
      }

      /// <summary>
      /// The terminal comes from the current target's terminal description. Without a target
      /// service the project is treated as non-PC.
      /// </summary>
      private bool IsProjectPC => Terminal != null && Terminal.IsPC;
      private ITerminal Terminal
      {
         get
         {
            if (TargetService == null)
            {
               return null;
            }

            return TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
         }
      }

      /// <summary>
      /// Fetched on every access and may be null.
      /// </summary>
      private ITargetService TargetService => ServiceContainerCF.GetServiceSafe<ITargetService>();

      /// <summary>
      /// Uses the view's primary control designer. With none, nothing starts and the flag stays
      /// false, so the next Ctrl drag step tries again.
      /// </summary>
      private void BeginAllControlDesignerDragDrop()
      {
         controlDesignerDragged = screenDesignerView.PrimarySelectedControlDesigner;
         if (controlDesignerDragged == null)
         {
            return;
         }

         controlDesignerDragged.BeginDragDrop();
         shouldControlDesignerBeDragged = true;
      }

      /// <summary>
      /// Ends a mouse gesture. It notifies adorners if a move had started, registers the move undo
      /// when the primary element changed position, ends any control-designer drag-drop and hides
      /// the snap line. Returns false only when the prepared selection was empty. A null list, when
      /// no mouse-down came first, still runs the cleanup.
      /// </summary>
      protected virtual bool FinalizeMove()
      {
         if (isMoveStarted)
         {
            EndMove();
            isMoveStarted = false;
         }

         if (moveElements != null && moveElements.Count == 0)
         {
            return false;
         }

         RegisterUndoMoveIfChanged();
         selectedElements.Clear();

         // The designer reference is cleared together with the flag, so the next gesture starts
         // with no drag-drop pending.
         if (shouldControlDesignerBeDragged)
         {
            shouldControlDesignerBeDragged = false;
            if (controlDesignerDragged != null)
            {
               controlDesignerDragged.EndDragDrop();
               controlDesignerDragged = null;
            }
         }

         shouldControlDesignerBeDragged = false;

         HideSnapLine();
         isDragDropRequested = false;

         return true;
      }

      /// <summary>
      /// Compares the primary element's current top-left with the one recorded when the selection
      /// was prepared. A drag that ends where it began registers nothing, so no empty undo entry
      /// appears.
      /// </summary>
      private void RegisterUndoMoveIfChanged()
      {
         if (undoMove == null)
         {
            return;
         }

         var newPosition = CalcBottomMostTopLeftCornerOfElements();

         var isUndoPositionNotChange = (moveElementsPosition == newPosition);

         if (!isUndoPositionNotChange)
         {
            undoMove.Register();
         }
      }

      /// <summary>
      /// Called by the z-order commands before ZIndexManager changes any z-index.
      /// </summary>
      private void RegisterUndoZOrder(IList<FrameworkElement> elements, string undoDescription)
      {
         UndoUnitBase undoZOrder = new UndoChangeZIndex(undoDescription, elements, DesignerHost);
         undoZOrder.Register();
      }

      private void RegisterUndoGroup(Group group)
      {
         UndoUnitBase undoGroup = new UndoGroup(group, DesignerHost);
         undoGroup.Register();
      }

      private void RegisterUndoUngroup(Group group)
      {
         UndoUnitBase undoUngroup = new UndoUngroup(group, DesignerHost);
         undoUngroup.Register();
      }

      /// <summary>
      /// Mouse-down entry point. It snapshots the selection and its start positions, records the
      /// anchor point, and creates the move undo unit without registering it yet. Returns false
      /// when nothing is selected; in that case the anchor and undo unit keep their previous
      /// values.
      /// </summary>
      protected virtual bool InitialMousePosition(Point position)
      {
         string undoDescription = default;

         PrepareMoveElements();

         if (moveElements.Count == 0)
         {
            return false;
         }

         mouseDownPoint = position;

         // The undo label is the move text plus the element name, or the generic objects text when
         // several elements are selected.
         undoDescription = TextsIde.ScreenEditorCommands_Move + " - " + GetObjectsName(moveElements);
         undoMove = new UndoMove(undoDescription, moveElements, DesignerHost);

         // Ctrl is sampled here only. Pressing or releasing it mid-drag changes IsControlModifier
         // inside Move, but not whether drag-drop was requested.
         if (IsControlModifier)
         {
            isDragDropRequested = true;
         }

         return true;
      }

      /// <summary>
      /// Tells every move-aware adorner of the selection that a drag has begun. EndMove sends the
      /// matching FinalizeMove and then refreshes the adorners.
      /// </summary>
      private void BeginMove()
      {
         foreach (var notification in EnumObjectsForNotification())
         {
            notification.BeginMove();
         }
      }

      private void EndMove()
      {
         foreach (var notification in EnumObjectsForNotification())
         {
            notification.FinalizeMove();
         }

         foreach (var element in moveElements)
         {
            element.UpdateAdorners();
         }
      }

      /// <summary>
      /// Saves a variation of the primary selection when it is a FrameworkElement and a template
      /// service exists. The unsaved-project warning is shown first and does not cancel the save.
      /// </summary>
      protected virtual void SaveVariation()
      {
         if (SelectionService == null)
         {
            return;
         }

         var element = SelectionService.PrimarySelection as FrameworkElement;
         if (element == null)
         {
            return;
         }

         var templateService = ServiceContainerCF.GetServiceSafe<ITemplateService>();
         if (templateService != null)
         {
            WarnUserIfProjectIsNotSavedBeforeSaveCustomVariation();
            templateService.SaveVariation(element);
         }
      }

      /// <summary>
      /// Shows the information box only when the current target id is TargetPlatform.None. It
      /// offers only OK, so the save always continues afterwards.
      /// </summary>
      private void WarnUserIfProjectIsNotSavedBeforeSaveCustomVariation()
      {
         if (TargetService.CurrentTarget.Id != TargetPlatform.None)
         {
            return;
         }

         var msgBox = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
         if (msgBox == null)
         {
            return;
         }
            
         msgBox.Show(TextsIde.SaveVariation_SupportInfoText,
                     TextsIde.SaveVariation_Title,
                     PeldevioMessageBoxButtons.OK,
                     PeldevioMessageBoxIcon.Information,
                     PeldevioDialogResult.OK);
      }

      /// <summary>
      /// Enabled only when no more than one item is selected, a primary selection exists, the type
      /// list service knows its type, and the element does not opt out through the attribute
      /// checked below.
      /// </summary>
      protected virtual bool CanExecuteSaveVariation()
      {
         if (SelectionService == null)
         {
            return false;
         }

         if (SelectionService.SelectionCount > 1)
         {
            return false;
         }

         if (SelectionService.PrimarySelection == null)
         {
            return false;
         }

         if (TypeListService.GetControlInfo(SelectionService.PrimarySelection.GetType()) == null)
         {
            return false;
         }

         return CanSaveVariationOfElement(SelectionService.PrimarySelection as FrameworkElement);
      }

      /// <summary>
      /// Elements without SupportsSaveVariationAttribute can be saved; otherwise the attribute's
      /// value decides. TypeDescriptor also returns attributes supplied through registered type
      /// descriptor providers.
      /// </summary>
      private bool CanSaveVariationOfElement(FrameworkElement element)
      {
         if (element == null)
         {
            return false;
         }

         var attributes = TypeDescriptor.GetAttributes(element);
         var attribute = attributes.OfType<SupportsSaveVariationAttribute>().FirstOrDefault();
         if (attribute != null)
         {
            return attribute.SupportsSaveVariation;
         }

         return true;
      }

      /// <summary>
      /// Collects, across all moving elements, the adorners on each element's adorner layer that
      /// implement ISupportInitializeMove. Elements without an adorner layer contribute nothing.
      /// </summary>
      private IList<ISupportInitializeMove> EnumObjectsForNotification()
      {
         var objects = new List<ISupportInitializeMove>();
         foreach (var element in moveElements)
         {
            var adornerLayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
            if (adornerLayer != null)
            {
               var adorners = adornerLayer.GetAdorners(element);
               if (adorners != null)
               {
                  for (var i = 0; i < adorners.Length; i++)
                  {
                     var adorner = adorners[i] as ISupportInitializeMove;
                     if (adorner != null)
                     {
                        objects.Add(adorner);
                     }
                  }
               }
            }
         }

         return objects;
      }

      /// <summary>
      /// Layout and z-order commands are disabled only when the single selection is the screen
      /// itself.
      /// </summary>
      protected virtual bool CanExecuteLayout()
      {
         return !IsScreenSelected;
      }

      protected virtual bool CanExecuteOrder()
      {
         return !IsScreenSelected;
      }

      /// <summary>
      /// Hit-tests a 1×1 rectangle at the point against the root elements. Returns the element only
      /// when exactly one is hit, and null for no hit or for overlapping hits.
      /// </summary>
      private FrameworkElement GetElementAtPosition(Point position)
      {
         var result = HitTester.HitTest(
            new Rect(position.X, position.Y, 1.0, 1.0),
            screenDesignerView.ScreenEditor.EditorCanvas,
            screenDesignerView.RootElements.ToList());

         if (result.Count == 1)
         {
            return result[0];
         }

         return null;
      }

      /// <summary>
      /// Returns the snapped top-left for the bounds, aligning against the unselected elements'
      /// boxes. Without a snap service it returns the unsnapped top-left.
      /// </summary>
      private Point GetSnapMovePosition(Rect targetBounds)
      {
         var staySnapService = DesignerHost.GetService<ISnapService>();
         if (staySnapService != null)
         {
            return staySnapService.GetSnapPosition(targetBounds, alreadyAlignBoundingBoxes);
         }

         return targetBounds.TopLeft;
      }

      private void HideSnapLine()
      {
         var staySnapService = DesignerHost.GetService<ISnapService>();
         if (staySnapService != null)
         {
            staySnapService.SnapLineVisibility = Visibility.Hidden;
         }
      }

      /// <summary>
      /// Arrow-key moves map directly to snap directions. Pressing Left moves the selection toward
      /// smaller X, and so on.
      /// </summary>
      protected virtual bool MoveRight()
      {
         return ProcessAfterChangingElementPos(Snap.Direction.Right);
      }

      protected virtual bool MoveLeft()
      {
         return ProcessAfterChangingElementPos(Snap.Direction.Left);
      }

      protected virtual bool MoveUp()
      {
         return ProcessAfterChangingElementPos(Snap.Direction.Up);
      }

      protected virtual bool MoveDown()
      {
         return ProcessAfterChangingElementPos(Snap.Direction.Down);
      }

      /// <summary>
      /// Width and height changes reuse the directions: Right and Down grow, Left and Up shrink,
      /// always anchored at the bottom-right corner.
      /// </summary>
      protected virtual bool IncreaseWidth()
      {
         return ProcessAfterChangingElementSize(Snap.Direction.Right);
      }

      protected virtual bool DecreaseWidth()
      {
         return ProcessAfterChangingElementSize(Snap.Direction.Left);
      }

      protected virtual bool IncreaseHeight()
      {
         return ProcessAfterChangingElementSize(Snap.Direction.Down);
      }

      protected virtual bool DecreaseHeight()
      {
         return ProcessAfterChangingElementSize(Snap.Direction.Up);
      }

      /// <summary>
      /// A missing undo service disables both undo and redo.
      /// </summary>
      private bool CanExecuteUndo()
      {
         if (UndoService != null)
         {
            return UndoService.IsUndoAvailable();
         }

         return false;
      }

      private bool CanExecuteRedo()
      {
         if (UndoService != null)
         {
            return UndoService.IsRedoAvailable();
         }

         return false;
      }

      /// <summary>
      /// Returns true even when nothing was undone, so the command still counts as handled.
      /// </summary>
      protected virtual bool Undo()
      {
         if (UndoService != null)
         {
            if (UndoService.IsUndoAvailable())
            {
               UndoService.Undo();
            }
         }

         return true;
      }

      protected virtual bool Redo()
      {
         if (UndoService != null)
         {
            if (UndoService.IsRedoAvailable())
            {
               UndoService.Redo();
            }
         }

         return true;
      }

      protected virtual bool CanExecuteCut()
      {
         return CanExecuteDelete();
      }

      /// <summary>
      /// Deletion runs only after a successful copy. The method returns true regardless of either
      /// outcome.
      /// </summary>
      protected virtual bool Cut()
      {
         if (Copy())
         {
            DeleteElements();
         }

         return true;
      }

      protected virtual void LayoutCommand(LayoutCommands layoutCommands)
      {
         LayoutManager.DoAlignCommand(layoutCommands);
      }

      /// <summary>
      /// Fails when the view produces no data object for the current selection. Otherwise it places
      /// the object on the editor clipboard under the screen format.
      /// </summary>
      protected virtual bool Copy()
      {
         var screenDataObject = screenDesignerView.GetScreenDataObject();
         if (screenDataObject == null)
         {
            return false;
         }

         Common.Utilities.PeldevioClipboard.SetData(ScreenDataObject.ClipboardFormat, screenDataObject);

         return true;
      }

      protected virtual bool CanExecutePaste()
      {
         return (!Common.Utilities.PeldevioClipboard.IsEmpty);
      }

      /// <summary>
      /// Property paste is tried first. Only when the view does not accept the clipboard data as
      /// properties is the data added as new content with the paste offset.
      /// </summary>
      protected virtual bool Paste()
      {
         var dataObject = Common.Utilities.PeldevioClipboard.GetDataObject();
         if (dataObject == null)
         {
            return false;
         }

         if (!screenDesignerView.PasteProperties(dataObject))
         {
            screenDesignerView.AddContent(dataObject, SetElementPositionEnum.PasteWithOffset, new Point(-1.0, -1.0), true, string.Empty);
         }

         return true;
      }

      /// <summary>
      /// Adds the clipboard content at the given point, with no property paste and no offset.
      /// </summary>
      protected virtual bool Paste(Point newPosition)
      {
         var dataObject = Common.Utilities.PeldevioClipboard.GetDataObject();
         if (dataObject == null)
         {
            return false;
         }

         screenDesignerView.AddContent(dataObject, SetElementPositionEnum.None, newPosition, true, string.Empty);

         return true;
      }

      /// <summary>
      /// Selects the next or previous root element in list order, starting from the primary
      /// selection. With no primary selection, the first element is selected. Returns false for an
      /// empty list or when the primary selection is not among the root elements.
      /// </summary>
      protected virtual bool SelectNextElementInTabOrder(TabDirection tabDirection)
      {
         var elements = screenDesignerView.RootElements.ToList();
         var primarySelectedElement = RootDesigner.PrimarySelectedElement;
         if (elements.Count == 0)
         {
            return false;
         }

         if (primarySelectedElement != null)
         {
            return SelectNextElementInTab(tabDirection, elements, primarySelectedElement);
         }

         SelectionElement(elements[0]);
         return true;
      }

      private void SelectionElement(FrameworkElement element)
      {
         SelectionElement(element, SelectionTypes.Replace);
      }

      private void SelectionElement(FrameworkElement element, SelectionTypes selectionTypes)
      {
         RootDesigner.Select(element, selectionTypes);
      }

      /// <summary>
      /// Walks the list from index 0 using the same step that advances the selection, wrapping at
      /// either end, until it finds the selected element or comes back to index 0. Example with
      /// three elements, the selection at index 1 and a step of +1: index 0 misses, index 1
      /// matches, the step moves to 2, and element 2 is selected.
      /// </summary>
      private bool SelectNextElementInTab(
         TabDirection tabDirection,
         List<FrameworkElement> elements,
         FrameworkElement selectedElement)
      {
         var idx = 0;
         do
         {
            if (selectedElement == elements[idx])
            {
               SelectionNextElementInTab(tabDirection, elements.Count, ref idx);
               SelectionElement(elements[idx]); 
               return true;
            }

            SelectionNextElementInTab(tabDirection, elements.Count, ref idx);
         } while (idx != 0);

         return false;
      }

      /// <summary>
      /// Adds the direction's integer value and wraps: past the end goes to 0, below 0 goes to the
      /// last index. For example, count 3, idx 0 and a step of -1 give 2.
      /// </summary>
      private void SelectionNextElementInTab(TabDirection tabDirection, int count, ref int idx)
      {
         var increment = (int) tabDirection;

         idx = idx + increment;
         if (idx >= count)
         {
            idx = 0;
         }
         else if (idx < 0)
         {
            idx = count - 1;
         }
      }

      /// <summary>
      /// Deletion is refused for an empty selection or when any selected component is a screen.
      /// </summary>
      protected virtual bool CanExecuteDelete()
      {
         if (SelectedComponents.Count == 0 || SelectedComponents.OfType<IScreen>().Any())
         {
            return false;
         }

         //Hotspot編集なら削除不可
         var hotspot = DesignerHost.GetService<IHotSpotService>();
         if (hotspot != null)
         {
            if (hotspot.IsInEditMode)
            {
               return false;
            }
         }

         // An element whose parent is a group cannot be deleted on its own.
         return !SelectedComponents.OfType<FrameworkElement>().Any(c => c.Parent is IGroup);
      }

      /// <summary>
      /// Refreshes the prepared selection first, so an empty selection returns false before
      /// anything is removed.
      /// </summary>
      protected virtual bool Delete()
      {
         PrepareMoveElements();
         if (moveElements.Count == 0)
         {
            return false;
         }

         return DeleteElements();
      }

      /// <summary>
      /// Removes the root designer's selected elements, then lets it pick one element to select.
      /// Returns whether the selected-elements list is non-empty.
      /// </summary>
      private bool DeleteElements()
      {
         var selectedElements = RootDesigner.SelectedElements;

         screenDesignerView.RemoveElements(selectedElements);
         RootDesigner.SelectOneElement();

         return selectedElements.Count > 0;
      }

      protected virtual bool SelectAll()
      {
         RootDesigner.SelectAll();

         return true;
      }

      /// <summary>
      /// CanSelectionLockOrHidden also refreshes moveElements, so the flag is set on the current
      /// selection; the selection is cleared afterwards.
      /// </summary>
      protected virtual bool LockSelection()
      {
         if (!CanSelectionLockOrHidden())
         {
            return false;
         }

         foreach (var element in moveElements)
         {
            EditorProperties.SetIsLocked(element, true);
         }

         RootDesigner.ClearSelection();

         return true;
      }

      /// <summary>
      /// Same flow as LockSelection, setting the hidden flag instead.
      /// </summary>
      protected virtual bool HideSelection()
      {
         if (!CanSelectionLockOrHidden())
         {
            return false;
         }

         foreach (var element in moveElements)
         {
            EditorProperties.SetIsHidden(element, true);
         }

         RootDesigner.ClearSelection();

         return true;
      }

#region UndoChange拡大縮小

      /// <summary>
      /// Resizes all selected elements by the same delta, anchored at the bottom-right corner,
      /// after registering the resize undo. With a snap service, the delta is the primary element's
      /// snapped new size minus its current size; for example, a width of 40 snapping to 50 widens
      /// every element by 10. Without one, the step is one unit.
      /// </summary>
      private bool ProcessAfterChangingElementSize(Snap.Direction direction)
      {
         if (!CanSelectionLockOrHidden())
         {
            return false;
         }

         var deltaX = 0.0;
         var deltaY = 0.0;

         UndoUnitBase undoResize = new UndoResize(ProcessingDescription(moveElements, direction), moveElements, Corner.BottomRight, DesignerHost);
         undoResize.Register();

         // snapService is the field captured by PrepareMoveElements, which
         // CanSelectionLockOrHidden has just run.
         if (snapService != null)
         {
            var moveElementLayoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(moveElement);
            var size = snapService.GetNewSize(moveElementLayoutAdapter.BoundingBox, alreadyAlignBoundingBoxes, direction);
            deltaX = size.Width - moveElementLayoutAdapter.Width;
            deltaY = size.Height - moveElementLayoutAdapter.Height;
         }
         else
         {
            switch (direction)
            {
               case Snap.Direction.Right:
                  deltaX = 1.0;
                  break;
               case Snap.Direction.Left:
                  deltaX = -1.0;
                  break;
               case Snap.Direction.Up:
                  deltaY = -1.0;
                  break;
               case Snap.Direction.Down:
                  deltaY = 1.0;
                  break;
            }
         }

         foreach (var element in moveElements)
         {
            var layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
            layoutObjectAdapter.Resize(layoutObjectAdapter.Width + deltaX, layoutObjectAdapter.Height + deltaY, Corner.BottomRight);
         }

         return true;
      }

      /// <summary>
      /// Moves all selected elements by the same offset after registering an undo unit whose label
      /// includes the direction name. With a snap service, the offset comes from the primary
      /// element's snapped position; for example, a Left of 12 snapping to 20 moves every element
      /// right by 8. Without one, the offset is one unit.
      /// </summary>
      private bool ProcessAfterChangingElementPos(Snap.Direction direction)
      {
         if (!CanSelectionLockOrHidden())
         {
            return false;
         }

         var offsetX = 0.0;
         var offsetY = 0.0;

         UndoUnitBase undoMoveByKey = new UndoMove(
            TextsIde.ScreenEditorCommands_Move + " - " + GetObjectsName(moveElements) + " - " + direction.ToString(),
            moveElements,
            DesignerHost);
         undoMoveByKey.Register();

         if (snapService != null)
         {
            var moveElementLayoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(moveElement);
            var targetSnapPosition = snapService.GetSnapPosition(moveElementLayoutAdapter.BoundingBox, alreadyAlignBoundingBoxes, direction);
            offsetX = targetSnapPosition.X - moveElementLayoutAdapter.Left;
            offsetY = targetSnapPosition.Y - moveElementLayoutAdapter.Top;
         }
         else
         {
            switch (direction)
            {
               case Snap.Direction.Right:
                  offsetX = 1.0;
                  break;
               case Snap.Direction.Left:
                  offsetX = -1.0;
                  break;
               case Snap.Direction.Up:
                  offsetY = -1.0;
                  break;
               case Snap.Direction.Down:
                  offsetY = 1.0;
                  break;
            }
         }

         foreach (var element in moveElements)
         {
            var layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
            layoutObjectAdapter.Left = layoutObjectAdapter.Left + offsetX;
            layoutObjectAdapter.Top = layoutObjectAdapter.Top + offsetY;
         }

         return true;
      }

      /// <summary>
      /// Shows the property grid when that service is available.
      /// </summary>
      public virtual void Properties()
      {
         var propertyGrid = ServiceContainerCF.GetServiceSafe<IPropertyGridService>();
         if (propertyGrid != null)
         {
            propertyGrid.ShowPropertyGrid();
         }
      }

      private bool ShowInfo()
      {
         screenDesignerView.ShowInfo();
         return true;
      }
#endregion

#region Zオーダー

      /// <summary>
      /// Each z-order command registers its undo unit before ZIndexManager reorders the selected
      /// elements among the root elements.
      /// </summary>
      protected virtual void SendBackward()
      {
         RegisterUndoZOrder(RootDesigner.SelectedElements, TextsIde.ScreenEditorDesigner_SendBackward);
         ZIndexManager.SendBackward(RootDesigner.SelectedElements, RootDesigner.RootElements);
      }

      protected virtual void BringToFront()
      {
         RegisterUndoZOrder(RootDesigner.SelectedElements, TextsIde.ScreenEditorDesigner_BringToFront);
         ZIndexManager.BringToFront(RootDesigner.SelectedElements, RootDesigner.RootElements);
      }

      protected virtual void SendToBack()
      {
         RegisterUndoZOrder(RootDesigner.SelectedElements, TextsIde.ScreenEditorDesigner_SendToBack);
         ZIndexManager.SendToBack(RootDesigner.SelectedElements, RootDesigner.RootElements);
      }

      protected virtual void BringForward()
      {
         RegisterUndoZOrder(RootDesigner.SelectedElements, TextsIde.ScreenEditorDesigner_BringForward);
         ZIndexManager.BringForward(RootDesigner.SelectedElements, RootDesigner.RootElements);
      }

#endregion

#region Group

      /// <summary>
      /// Needs at least two selected elements. Clearing the selection, building the group,
      /// registering its undo unit and selecting the new group all happen inside the parent undo
      /// unit, which is opened here and closed before returning.
      /// </summary>
      protected virtual bool Group()
      {
         var elements = RootDesigner.SelectedElements;
         if (elements.Count < 2)
         {
            return false;
         }

         var pud = UndoService.OpenParentUndo(TextsIde.ScreenEditorCommands_Group);
         RootDesigner.ClearSelection();

         var group = CreateGroupAndMoveElementsToGroup(elements);

         // UndoGroup
         RegisterUndoGroup(group as Group);

         // Select
         RootDesigner.Select(group as FrameworkElement);

         pud.Close();

         return group != null;
      }

      /// <summary>
      /// Selected items that are not groups stay as they are. Each selected group is dissolved into
      /// its parent, with its children placed back at their outer positions, and then removed. All
      /// resulting elements are selected together inside one parent undo unit.
      /// </summary>
      protected virtual bool Ungroup()
      {
         var selectedElements = RootDesigner.SelectedElements;
         if (selectedElements.Count < 1)
         {
            return false;
         }

         var rootElements = new List<FrameworkElement>();

         var pud = UndoService.OpenParentUndo(TextsIde.ScreenEditorCommands_Ungroup);
         RootDesigner.ClearSelection();

         foreach (var element in selectedElements)
         {
            var group = element as Group;
            if (group == null)
            {
               rootElements.Add(element);
               continue;
            }

            // The ungroup undo unit is registered before any child is moved out.
            RegisterUndoUngroup(group);

            var layoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(group);
            // The group's corner is added to each child's group-relative position. For example, a
            // group at (100, 50) and a child at (10, 5) put the child at (110, 55).
            var offset = new Point(layoutAdapter.Left, layoutAdapter.Top);
            // Always reads index 0. ChangeParent removes the child from the group's items, and
            // items that are not elements are removed directly, so each pass shrinks the list and
            // the loop ends.
            while (group.Items.Count > 0)
            {
               var childElement = group.Items[0] as FrameworkElement;
               if (childElement == null)
               {
                  group.Items.RemoveAt(0);
                  continue;
               }

               UnSetElementPosition(childElement, group.Parent as IAddChild, offset);
               rootElements.Add(childElement);
            }

            // The group is removed only after every child has left it.
            screenDesignerView.RemoveElement(group);
         }

         RootDesigner.Select(rootElements);

         pud.Close();

         return true;
      }

      /// <summary>
      /// Does nothing here, and CanExecuteRegroup returns false; subclasses can override both.
      /// </summary>
      protected virtual void Regroup()
      {
      }

      /// <summary>
      /// Detaches the element from an ItemsControl or Panel parent before adding it to the new one,
      /// because WPF refuses to add an element that is still another element's logical child.
      /// Listeners are then told about the parent change.
      /// </summary>
      private void ChangeParent(FrameworkElement element, IAddChild newParent)
      {
         var callStack = element.Parent as ItemsControl;
         if (callStack != null)
         {
            callStack.Items.Remove(element);
         }

         var panel = element.Parent as Panel;
         if (panel != null)
         {
            panel.Children.Remove(element);
         }

         newParent.AddChild(element);
         NotifyParentChanged(element);
      }

      /// <summary>
      /// Skipped when the host has no change notification service.
      /// </summary>
      private void NotifyParentChanged(UIElement element)
      {
         if (ElementChangeNotificationService == null)
         {
            return;
         }

         ElementChangeNotificationService.NotifyParentChanged(element);
      }

      /// <summary>
      /// Union of the elements' bounding boxes; empty input yields Rect.Empty. For example,
      /// (0,0,10,10) and (20,5,10,10) give (0,0,30,15).
      /// </summary>
      private static Rect GetObjectBounds(IEnumerable<FrameworkElement> children)
      {
         var boundingBox = Rect.Empty;
         foreach (var element in children)
         {
            var bounds = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element).BoundingBox;
            if (boundingBox == Rect.Empty)
            {
               boundingBox = bounds;
            }
            else
            {
               boundingBox.Union(bounds);
            }
         }

         return boundingBox;
      }

      private IGroup CreateGroupAndMoveElementsToGroup(IList<FrameworkElement> children)
      {
         var groupBounds = GetObjectBounds(children);
         return CreateGroup(groupBounds, children);
      }

      /// <summary>
      /// Creates a group sized to the bounds and placed at their top-left, moves the children in,
      /// and only then adds the group to the view. Children's positions are converted using the
      /// group's position set just above.
      /// </summary>
      protected virtual IGroup CreateGroup(Rect groupBounds, IList<FrameworkElement> children)
      {
         var group = new Group();
         group.Width = groupBounds.Width;
         group.Height = groupBounds.Height;
         // A centred origin makes render transforms on the group pivot around its middle.
         group.RenderTransformOrigin = new Point(0.5, 0.5);

         var layoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(group);
         layoutAdapter.Left = groupBounds.Left;
         layoutAdapter.Top = groupBounds.Top;

         MoveElementsToGroup(children, group);
         screenDesignerView.AddElement(group);

         return group;
      }

      protected void MoveElementsToGroup(IList<FrameworkElement> elements, ItemsControl groupControl)
      {
         foreach (var element in elements)
         {
            MoveElementToGroup(element, groupControl);
         }
      }

      /// <summary>
      /// Converts the element's position to group-relative coordinates. An element at (120, 80) in
      /// a group whose Canvas left and top are (100, 50) ends at (20, 30). Infinite positions count
      /// as 0.
      /// </summary>
      protected void MoveElementToGroup(FrameworkElement element, ItemsControl groupControl)
      {
         var layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
         var elementOffsetX = layoutObjectAdapter.Left;
         var elementOffsetY = layoutObjectAdapter.Top;
         if (double.IsInfinity(elementOffsetX))
         {
            elementOffsetX = 0.0;
         }

         if (double.IsInfinity(elementOffsetY))
         {
            elementOffsetY = 0.0;
         }

         ChangeParent(element, groupControl);
         layoutObjectAdapter.Move(
            elementOffsetX - Canvas.GetLeft(groupControl),
            elementOffsetY - Canvas.GetTop(groupControl),
            false);
      }

      /// <summary>
      /// Reverse of MoveElementToGroup: it re-parents the element to the given container and adds
      /// the old group's corner to the element's position.
      /// </summary>
      private void UnSetElementPosition(
         FrameworkElement element,
         IAddChild screen,
         Point pos)
      {
         ChangeParent(element, screen);

         var layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
         layoutObjectAdapter.Move(
            layoutObjectAdapter.Left + pos.X,
            layoutObjectAdapter.Top + pos.Y,
            false);
      }
#endregion

#region Singleton objects
      /// <summary>
      /// Both services are looked up from the designer host on every access.
      /// </summary>
      private ISnapService SnapService => DesignerHost.GetService<ISnapService>();
      private IElementChangeNotificationService ElementChangeNotificationService => DesignerHost.GetService<IElementChangeNotificationService>();
#endregion

      /// <summary>
      /// Marks this screen, identified by the root component's site name, as the project's startup
      /// screen. Any exception is caught and ignored.
      /// </summary>
      private void SetAsStartupScreen()
      {
         try
         {
            ProjectManager.Project.StartupScreen = DesignerHost.RootComponent.Site.Name;
         }
         catch (System.Exception)
         {
         }
      }

      /// <summary>
      /// Both template commands pass the root component's site name and the designer host to the
      /// helper and differ only in which save they call.
      /// </summary>
      private void SaveAsTemplateScreen()
      {
         var screenTemplateSaveHelper = new ScreenTemplateSaveHelper(DesignerHost.RootComponent.Site.Name, DesignerHost);
         screenTemplateSaveHelper.SaveAsTemplateScreen();
      }

      private void SaveAsProjectTemplateScreen()
      {
         var screenTemplateSaveHelper = new ScreenTemplateSaveHelper(DesignerHost.RootComponent.Site.Name, DesignerHost);
         screenTemplateSaveHelper.SaveAsProjectTemplateScreen();
      }

      /// <summary>
      /// Pass-throughs to the snap service, which each access fetches from the host.
      /// </summary>
      private SnapStyle SnapStyle
      {
         get => SnapService.SnapStyle;
         set => SnapService.SnapStyle = value;
      }

      private GridStyle GridStyle
      {
         get => SnapService.GridStyle;
         set => SnapService.GridStyle = value;
      }

      private Point GridSize
      {
         get => SnapService.GridSize;
         set => SnapService.GridSize = value;
      }

      /// <summary>
      /// Needs at least three selected elements. It sorts them by left edge, keeps the first and
      /// last fixed, and places the inner ones with equal gaps. The undo unit is registered before
      /// any element moves.
      /// </summary>
      private void DistributeHorizontally()
      {
         if (RootDesigner.SelectedElements.Count < 3)
         {
            return;
         }

         var layoutAdapters = LayoutManager
            .GetLayoutObjectAdapters(RootDesigner.SelectedElements.ToList())
            .OrderBy(adapter => adapter.BoundingBox.Left).ToList();

         var firstElement = layoutAdapters[0];
         var lastElement = layoutAdapters[layoutAdapters.Count - 1];
         var wholeSpace = lastElement.Left - firstElement.Right;
         var elementTotalWidth =
            layoutAdapters.Sum(adapter => adapter.Width) - firstElement.Width - lastElement.Width;

         var undoUnit = new UndoMove(TextsIde.ScreenEditor_Distirbute, RootDesigner.SelectedElements, DesignerHost);
         UndoService.RegisterUndoUnit(undoUnit);
         // The result is the negative of the gap, so each Left becomes the previous Right plus the
         // gap. Example with widths of 10, the first at 0..10 and the last at 90..100: wholeSpace
         // is 80, the inner width is 10, and the value is (10-80)/2 = -35, so the middle element
         // starts at 45 with 35 on each side.
         var betweenElementsSpace = (elementTotalWidth - wholeSpace) / (layoutAdapters.Count - 1);
         for (var i = 1; i < layoutAdapters.Count - 1; i += 1)
         {
            layoutAdapters[i].Left = layoutAdapters[i - 1].Right - betweenElementsSpace;
         }
      }

      /// <summary>
      /// Vertical counterpart of DistributeHorizontally, sorting by top edge and using heights.
      /// </summary>
      private void DistributeVertically()
      {
         if (RootDesigner.SelectedElements.Count < 3)
         {
            return;
         }

         var layoutAdapters = LayoutManager
            .GetLayoutObjectAdapters(RootDesigner.SelectedElements.ToList())
            .OrderBy(adapter => adapter.BoundingBox.Top).ToList();

         var firstElement = layoutAdapters[0];
         var lastElement = layoutAdapters[layoutAdapters.Count - 1];
         var wholeSpace = lastElement.Top - firstElement.Bottom;
         var elementTotalHeight =
            layoutAdapters.Sum(adapter => adapter.Height) - firstElement.Height - lastElement.Height;

         var undoUnit = new UndoMove(TextsIde.ScreenEditor_Distirbute, RootDesigner.SelectedElements, DesignerHost);
         UndoService.RegisterUndoUnit(undoUnit);
         var betweenElementsSpace = (elementTotalHeight - wholeSpace) / (layoutAdapters.Count - 1);
         for (var i = 1; i < layoutAdapters.Count - 1; i += 1)
         {
            layoutAdapters[i].Top = layoutAdapters[i - 1].Bottom - betweenElementsSpace;
         }
      }

      /// <summary>
      /// Disabled when the feature security service reports the disabling feature as activated.
      /// </summary>
      private bool CanExecuteSetAsStartupScreen()
      {
         return !featureSecurityServiceIde.Value.IsActivated<DisableSetAsStartupScreenFeature>();
      }

      private bool CanExecuteDistribute()
      {
         return RootDesigner.SelectedElements.Count >= 3;
      }

      /// <summary>
      /// Starts point editing on the primary control designer, if there is one.
      /// </summary>
      private void EditPoints()
      {
         var controlDesigner = screenDesignerView.PrimarySelectedControlDesigner;
         if (controlDesigner == null)
         {
            return;
         }

         controlDesigner.BeginEditPoints();
      }

      /// <summary>
      /// Allowed for at most one selected element, and the primary one must be a Polyline.
      /// </summary>
      private bool CanExecuteEditPoints()
      {
         if (RootDesigner.SelectedElements.Count > 1)
         {
            return false;
         }

         if (!(RootDesigner.PrimarySelectedElement is System.Windows.Shapes.Polyline))
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// The dialog is built first but shown only when the selected element has a binding source.
      /// For extended sources, address incrementation is switched off and reset to 0.
      /// </summary>
      private void CreateSeries()
      {
         var dialog = new CreateSeriesOfObjectsDialog(ServiceContainerCF.GetServiceSafe<ICreateSeriesService>());

         var bindingInfo = GetBindingSource();
         if (bindingInfo == null)
         {
            return;
         }

         if (IsExtended(bindingInfo))
         {
            dialog.IsAddressIncrementationEnabled = false;
            dialog.AddressIncrementation = 0;
         }

         dialog.ShowDialog();
      }

      /// <summary>
      /// Uses the single selected element, or otherwise the global selection's primary item, and
      /// asks its design-time property binder for the binding source of its default property.
      /// Returns null when there is no element, no binder or no source.
      /// </summary>
      private BindingSourceDescription GetBindingSource()
      {
         object relevantElement;
         if (RootDesigner.SelectedElements.Count == 1)
         {
            relevantElement = RootDesigner.SelectedElements.First();
         }
         else
         {
            relevantElement = ((ISelectionService) globalSelectionService).PrimarySelection;
         }

         if (relevantElement == null)
         {
            return null;
         }

         if (!DesignTimePropertyBinderFactory.HasPropertyBinder(relevantElement))
         {
            return null;
         }

         var binder = DesignTimePropertyBinderFactory.GetPropertyBinder(relevantElement);
         if (binder == null)
         {
            return null;
         }

         return binder.GetBindingSourceDescription(relevantElement, relevantElement.GetDefaultProperty());
      }

      /// <summary>
      /// More than two dot-separated parts counts as extended: "A.B" gives 2 (false) and "A.B.C"
      /// gives 3 (true).
      /// </summary>
      private static bool IsExtended(BindingSourceDescription bindingSourceDescription)
      {
         var members = bindingSourceDescription.FullName;
         var memberArray = members.Split('.');
         return memberArray.Count() > 2;
      }

      /// <summary>
      /// Needs exactly one selected element whose binding source, if it has one, is enabled.
      /// </summary>
      private bool CanCreateSeries()
      {
         if (RootDesigner.SelectedElements.Count != 1)
         {
            return false;
         }

         if (!BindingSourceOfSelectedObjectIsBindableAndEnabled())
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// An element without a binding source, or whose source name resolves to no protectable item,
      /// counts as allowed. Otherwise the protectable item service decides.
      /// </summary>
      private bool BindingSourceOfSelectedObjectIsBindableAndEnabled()
      {
         var bindingInfo = GetBindingSource();
         if (bindingInfo == null)
         {
            return true;
         }

         var globalReferenceService = ServiceContainerCF.GetService<IGlobalReferenceService>();

         var container = globalReferenceService.GetObject<IProtectableItem>(bindingInfo.FullName);
         if (container == null)
         {
            return true;
         }

         var service = ServiceContainerCF.GetService<IProtectableItemServiceIde>();
         return service.IsEnabled(container);
      }
 
      /// <summary>
      /// Read from the view on every access.
      /// </summary>
      protected virtual bool IsInfoVisible => screenDesignerView.IsInfoVisible;

      /// <summary>
      /// The global selection service is looked up on first access and retried while null. When it
      /// is unavailable, an empty array is returned.
      /// </summary>
      public ICollection SelectedComponents
      {
         get
         {
            if (globalSelectionService == null)
            {
               globalSelectionService = ServiceContainerCF.GetServiceSafe<IGlobalSelectionService>();
            }

            if (globalSelectionService != null)
            {
               return ((ISelectionService) globalSelectionService).GetSelectedComponents();
            }

            return new object[0];
         }
      }

      /// <summary>
      /// Needs more than one component, not all already inside a group, with every selected
      /// component a FrameworkElement and all sharing one parent.
      /// </summary>
      protected virtual bool CanExecuteGroup()
      {
         var components = SelectedComponents;

         if (components.Count <= 1)
         {
            return false;
         }

         if (AllSelectedElementsHaveParentOfType<IGroup>(components))
         {
            return false;
         }

         return IsselectedAllElementsHaveTheSameParent(components);
      }

      /// <summary>
      /// Disabled when any selected element sits inside a Group; enabled when at least one Group is
      /// selected.
      /// </summary>
      protected virtual bool CanExecuteUngroup()
      {
         if (SelectedComponents.OfType<FrameworkElement>().Any(element => element.Parent is Group))
         {
            return false;
         }

         return SelectedComponents.OfType<Group>().Any();
      }

      protected virtual bool CanExecuteRegroup()
      {
         return false;
      }

      /// <summary>
      /// Each alignment command sets one named property on the selection through the global command
      /// service, labelled for undo. Picture alignment uses the Button image alignment property
      /// names.
      /// </summary>
      protected virtual void TextHorizontalAlignCommand(HorizontalAlignment horizontalAlignment, string undoDescription)
      {
         GlobalCommandService.SetProperty(nameof(System.Windows.Controls.Control.HorizontalContentAlignment), horizontalAlignment, undoDescription);
      }

      protected virtual void TextVerticalAlignCommand(VerticalAlignment verticalAlignment, string undoDescription)
      {
         GlobalCommandService.SetProperty(nameof(System.Windows.Controls.Control.VerticalContentAlignment), verticalAlignment, undoDescription);
      }

      protected virtual void PictureHorizontalAlignCommand(HorizontalAlignment horizontalAlignment, string undoDescription)
      {
         GlobalCommandService.SetProperty(Peldevio.ApplicationFramework.Controls.Button.ImageHorizontalAlignmentProperty.Name, horizontalAlignment, undoDescription);
      }

      protected virtual void PictureVerticalAlignCommand(VerticalAlignment verticalAlignment, string undoDescription)
      {
         GlobalCommandService.SetProperty(Peldevio.ApplicationFramework.Controls.Button.ImageVerticalAlignmentProperty.Name, verticalAlignment, undoDescription);
      }

      /// <summary>
      /// Returns the top-left of the primary selected element's bounding box, or (0, 0) when no
      /// layout adapter is found. It records the start position and also detects whether a drag
      /// moved anything.
      /// </summary>
      private Point CalcBottomMostTopLeftCornerOfElements()
      {
         var p = new Point();

         var bottommostElementLayoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(moveElement);
         if (bottommostElementLayoutAdapter == null)
         {
            return p;
         }

         var r = bottommostElementLayoutAdapter.BoundingBox;

         p = r.TopLeft;

         return p;
      }

      /// <summary>
      /// Part of the undo label: the generic objects text unless there is exactly one element, an
      /// empty string for a null entry, and otherwise the element's Name, which may itself be
      /// empty.
      /// </summary>
      private string GetObjectsName(IList<FrameworkElement> elements)
      {
         if (elements.Count != 1)
         {
            return TextsIde.Common_Objects;
         }

         var fe = elements[0];
         if (fe == null)
         {
            return "";
         }

         return fe.Name;
      }

      /// <summary>
      /// Maps the resize direction to its label and appends the object name. For example, Right
      /// gives the increase-width text, then " - ", then the name.
      /// </summary>
      private string ProcessingDescription(IList<FrameworkElement> elements, Snap.Direction direction)
      {
         var undoActionDescription = "";

         switch (direction)
         {
            case Snap.Direction.Right:
               undoActionDescription = TextsIde.ScreenEditorCommands_IncreaseWidth + " - ";
               break;
            case Snap.Direction.Left:
               undoActionDescription = TextsIde.ScreenEditorCommands_DecreaseWidth + " - ";
               break;
            case Snap.Direction.Down:
               undoActionDescription = TextsIde.ScreenEditorCommands_IncreaseHeight + " - ";
               break;
            case Snap.Direction.Up:
               undoActionDescription = TextsIde.ScreenEditorCommands_DecreaseHeight + " - ";
               break;
         }

         undoActionDescription += GetObjectsName(elements);

         return undoActionDescription;
      }

      /// <summary>
      /// Gate for keyboard move, resize, lock and hide. It refuses during hotspot editing,
      /// refreshes the prepared selection as a side effect, and refuses an empty selection or one
      /// whose first element is a screen.
      /// </summary>
      private bool CanSelectionLockOrHidden()
      {
         if (IsHotSpotInEditMode())
         {
            return false;
         }

         PrepareMoveElements();

         if (moveElements.Count == 0)
         {
            return false;
         }
         if (moveElements[0] is IScreen)
         {
            return false;
         }

         return true;
      }

      private bool IsHotSpotInEditMode()
      {
         var hotSpotService = DesignerHost.GetService<IHotSpotService>();
         if (hotSpotService != null)
         {
            return hotSpotService.IsInEditMode;
         }

        return false;
      }

      /// <summary>
      /// Captures the current selection, the primary element, its start corner, the snap service
      /// and each element's start corner, then computes the snap candidates. With no selection it
      /// stops after setting the two lists, and the rest of the state keeps its previous values.
      /// </summary>
      private void PrepareMoveElements()
      {
         moveElements = RootDesigner.SelectedElements;
         moveElement = RootDesigner.PrimarySelectedElement;
         if (moveElements.Count == 0)
         {
            return;
         }

         moveElementsPosition = CalcBottomMostTopLeftCornerOfElements();

         var positionsAlign = new List<Rect>();
         snapService = DesignerHost.GetService<ISnapService>();
         selectedElements.Clear();
         foreach (var element in moveElements)
         {
            var layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
            positionsAlign.Add(layoutObjectAdapter.BoundingBox);
            // Dictionary.Add throws on a duplicate key, so the selection must not list the same
            // element twice.
            selectedElements.Add(element, layoutObjectAdapter.BoundingBox.TopLeft);
         }

         //選択された elements の位置情報は除去して残りを snapService に渡す
         alreadyAlignBoundingBoxes = GetRemoveList(positionsAlign);
      }

      /// <summary>
      /// Removes one occurrence of each selected box from the view's bounding boxes, compared by
      /// value. If an unselected element has exactly the same bounds as one selected element, one
      /// copy of that box remains as a snap candidate.
      /// </summary>
      private IList<Rect> GetRemoveList(IList<Rect> positionsAlign)
      {
         var selectedBoundingBox = screenDesignerView.GetBoundingBoxes();
         foreach (var rect in positionsAlign)
         {
            if (selectedBoundingBox.Contains(rect))
            {
               selectedBoundingBox.Remove(rect);
            }
         }

         return selectedBoundingBox;
      }

      /// <summary>
      /// Returns false at the first component that is not a FrameworkElement, or at the first
      /// element whose parent differs from the previous one. An empty selection passes.
      /// </summary>
      private bool IsselectedAllElementsHaveTheSameParent(ICollection icollection)
      {
         var parent = default(DependencyObject);

         foreach (var obj in SelectedComponents)
         {
            var element = obj as FrameworkElement;

            if (element == null)
            {
               return false;
            }

            if (parent != null && element.Parent != parent)
            {
               return false;
            }

            parent = element.Parent;
         }

         return true;
      }

      /// <summary>
      /// Components that are not FrameworkElements are skipped. Any element whose parent is not a T
      /// makes the result false.
      /// </summary>
      private bool AllSelectedElementsHaveParentOfType<T>(ICollection icollection)
      {
         foreach (var obj in SelectedComponents)
         {
            var element = obj as FrameworkElement;
            if (element != null && !(element.Parent is T))
            {
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// True only when exactly one item is selected and it is a screen.
      /// </summary>
      private bool IsScreenSelected
      {
         get
         {
            if (SelectionService == null)
            {
               return false;
            }

            if (SelectionService.SelectionCount == 1)
            {
               return SelectionService.PrimarySelection is IScreen;
            }

            return false;
         }
      }

      /// <summary>
      /// The explicit interface members forward to the protected virtual methods, so an override in
      /// a subclass also changes what interface callers get.
      /// </summary>
      bool IScreenEditorCommands.MoveRight()
      {
         return MoveRight();
      }

      bool IScreenEditorCommands.MoveLeft()
      {
         return MoveLeft();
      }

      bool IScreenEditorCommands.Move(Point a, bool b)
      {
         return Move(a, b);
      }

      bool IScreenEditorCommands.MoveUp()
      {
         return MoveUp();
      }

      bool IScreenEditorCommands.MoveDown()
      {
         return MoveDown();
      }

      bool IScreenEditorCommands.IncreaseWidth()
      {
         return IncreaseWidth();
      }

      bool IScreenEditorCommands.DecreaseWidth()
      {
         return DecreaseWidth();
      }

      bool IScreenEditorCommands.IncreaseHeight()
      {
         return IncreaseHeight();
      }

      bool IScreenEditorCommands.DecreaseHeight()
      {
         return DecreaseHeight();
      }

      bool IScreenEditorCommands.InitialMousePosition(Point a)
      {
         return InitialMousePosition(a);
      }

      bool IScreenEditorCommands.FinalizeMove()
      {
         return FinalizeMove();
      }

      bool IScreenEditorCommands.ShowInfo()
      {
         return ShowInfo();
      }

      bool IScreenEditorCommands.Undo()
      {
         return Undo();
      }

      bool IScreenEditorCommands.Redo()
      {
         return Redo();
      }

      bool IScreenEditorCommands.CanExecuteCut()
      {
         return CanExecuteCut();
      }

      bool IScreenEditorCommands.Cut()
      {
         return Cut();
      }

      bool IScreenEditorCommands.Copy()
      {
         return Copy();
      }

      bool IScreenEditorCommands.CanExecutePaste()
      {
         return CanExecutePaste();
      }

      bool IScreenEditorCommands.Paste()
      {
         return Paste();
      }

      bool IScreenEditorCommands.Paste(Point a)
      {
         return Paste(a);
      }

      bool IScreenEditorCommands.SelectNextElementInTabOrder(TabDirection a)
      {
         return SelectNextElementInTabOrder(a);
      }

      bool IScreenEditorCommands.CanExecuteDelete()
      {
         return CanExecuteDelete();
      }

      bool IScreenEditorCommands.Delete()
      {
         return Delete();
      }

      bool IScreenEditorCommands.SelectAll()
      {
         return SelectAll();
      }

      void IScreenEditorCommands.BringToFront()
      {
         BringToFront();
      }

      void IScreenEditorCommands.BringForward()
      {
         BringForward();
      }

      void IScreenEditorCommands.SendToBack()
      {
         SendToBack();
      }

      void IScreenEditorCommands.SendBackward()
      {
         SendBackward();
      }

      bool IScreenEditorCommands.Group()
      {
         return Group();
      }

      bool IScreenEditorCommands.Ungroup()
      {
         return Ungroup();
      }

      void IScreenEditorCommands.Regroup()
      {
         Regroup();
      }

      IGroup IScreenEditorCommands.CreateGroup(Rect a, IList<FrameworkElement> b)
      {
         return CreateGroup(a, b);
      }

      void IScreenEditorCommands.Properties()
      {
         Properties();
      }

      void IScreenEditorCommands.LayoutCommand(LayoutCommands a)
      {
         LayoutCommand(a);
      }

      bool IScreenEditorCommands.CanExecuteGroup()
      {
         return CanExecuteGroup();
      }

      bool IScreenEditorCommands.CanExecuteUngroup()
      {
         return CanExecuteUngroup();
      }

      bool IScreenEditorCommands.CanExecuteRegroup()
      {
         return CanExecuteRegroup();
      }

      bool IScreenEditorCommands.CanExecuteLayout()
      {
         return CanExecuteLayout();
      }

      void IScreenEditorCommands.SetAsStartupScreen()
      {
         SetAsStartupScreen();
      }

      bool IScreenEditorCommands.CanExecuteSetAsStartupScreen()
      {
         return CanExecuteSetAsStartupScreen();
      }

      void IScreenEditorCommands.SaveScreenAsTemplate()
      {
         SaveAsTemplateScreen();
      }

      void IScreenEditorCommands.SaveScreenAsProjectScreenTemplate()
      {
         SaveAsProjectTemplateScreen();
      }

      /// <summary>
      /// Toggles the terminal display around the editor. Nothing happens when there is no editor.
      /// </summary>
      void IScreenEditorCommands.ShowTerminalAround()
      {
         var screenEditor = ScreenEditor;
         if (screenEditor != null)
         {
            if (screenEditor.IsTerminalVisible)
            {
               screenEditor.HideTerminal();
            }
            else
            {
               screenEditor.ShowTerminal();
            }
         }
      }

      bool IScreenEditorCommands.CanExecuteUndo()
      {
         return CanExecuteUndo();
      }

      bool IScreenEditorCommands.CanExecuteRedo()
      {
         return CanExecuteRedo();
      }

      bool IScreenEditorCommands.IsInfoVisible => IsInfoVisible;

      bool IScreenEditorCommands.CanExecuteOrder()
      {
         return CanExecuteOrder();
      }

      void IScreenEditorCommands.SaveVariation()
      {
         SaveVariation();
      }

      bool IScreenEditorCommands.CanExecuteSaveVariation()
      {
         return CanExecuteSaveVariation();
      }

      /// <summary>
      /// Snap settings read and write the host's snap service on every access.
      /// </summary>
      SnapStyle IScreenEditorCommands.SnapStyle
      {
         get => SnapStyle;
         set => SnapStyle = value;
      }

      GridStyle IScreenEditorCommands.GridStyle
      {
         get => GridStyle;
         set => GridStyle = value;
      }

      Point IScreenEditorCommands.GridSize
      {
         get => GridSize;
         set => GridSize = value;
      }

      void IScreenEditorCommands.DistributeHorizontally()
      {
         DistributeHorizontally();
      }

      void IScreenEditorCommands.DistributeVertically()
      {
         DistributeVertically();
      }

      bool IScreenEditorCommands.CanExecuteDistribute()
      {
         return CanExecuteDistribute();
      }

      void IScreenEditorCommands.EditPoints()
      {
         EditPoints();
      }

      bool IScreenEditorCommands.CanExecuteEditPoints()
      {
         return CanExecuteEditPoints();
      }

      void IScreenEditorCommands.CreateSeries()
      {
         CreateSeries();
      }

      bool IScreenEditorCommands.CanCreateSeries()
      {
         return CanCreateSeries();
      }

      bool IScreenEditorCommands.LockSelection()
      {
         return LockSelection();
      }

      bool IScreenEditorCommands.HideSelection()
      {
         return HideSelection();
      }

      void IScreenEditorCommands.TextHorizontalAlignCommand(HorizontalAlignment a, string b)
      {
         TextHorizontalAlignCommand(a, b);
      }

      void IScreenEditorCommands.TextVerticalAlignCommand(VerticalAlignment a, string b)
      {
         TextVerticalAlignCommand(a, b);
      }

      void IScreenEditorCommands.PictureHorizontalAlignCommand(HorizontalAlignment a, string b)
      {
         PictureHorizontalAlignCommand(a, b);
      }

      void IScreenEditorCommands.PictureVerticalAlignCommand(VerticalAlignment a, string b)
      {
         PictureVerticalAlignCommand(a, b);
      }
   }
}
