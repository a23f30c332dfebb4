/*
 * Declares the screen editor's command surface. It covers moving and resizing the selection,
 * clipboard and undo, grouping, z-order, alignment and distribution, series creation,
 * startup-screen and template saving, and grid and snap settings. Many commands come paired with a
 * CanExecute query of the same stem, such as CanExecutePaste for Paste. Layout alignments and size
 * matching are chosen through the LayoutCommands enum rather than one method per operation.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenEditorCommands
    {
        #region Methods

        bool MoveRight();
        bool MoveLeft();
        bool MoveUp();
        bool MoveDown();
        /// <summary>
        /// createUndoUnit controls whether this move records an undo step.
        /// </summary>
        bool Move(Point position, bool createUndoUnit);
        bool IncreaseWidth();
        bool DecreaseWidth();
        bool IncreaseHeight();
        bool DecreaseHeight();
        bool InitialMousePosition(Point position);
        bool FinalizeMove();
        bool Undo();
        bool Redo();
        bool CanExecuteCut();
        bool Cut();
        bool Copy();
        bool CanExecutePaste();
        bool Paste();
        bool Paste(Point newPosition);
        bool CanExecuteUndo();
        bool CanExecuteRedo();
        bool ShowInfo();
        /// <summary>
        /// TabDirection carries -1 for Down and 1 for Up.
        /// </summary>
        bool SelectNextElementInTabOrder(TabDirection tabDirection);
        bool CanExecuteDelete();
        bool Delete();
        bool SelectAll();
        bool LockSelection();
        bool HideSelection();
        void BringToFront();
        void BringForward();
        void SendToBack();
        void SendBackward();
        bool Group();
        /// <summary>
        /// Builds a group from explicit bounds and children, unlike Group, which takes no
        /// arguments.
        /// </summary>
        IGroup CreateGroup(Rect groupBounds, System.Collections.Generic.IList<FrameworkElement> children);
        bool CanExecuteGroup();
        bool Ungroup();
        bool CanExecuteUngroup();
        void Regroup();
        bool CanExecuteRegroup();
        void Properties();
        /// <summary>
        /// Takes any of the nine LayoutCommands values.
        /// </summary>
        void LayoutCommand(LayoutCommands layoutCommands);
        bool CanExecuteLayout();
        void DistributeHorizontally();
        void DistributeVertically();
        bool CanExecuteDistribute();
        void EditPoints();
        bool CanExecuteEditPoints();
        void CreateSeries();
        bool CanCreateSeries();
        void SetAsStartupScreen();
        bool CanExecuteSetAsStartupScreen();
        void SaveScreenAsTemplate();
        void SaveScreenAsProjectScreenTemplate();
        void ShowTerminalAround();

        #endregion

        #region Properties

        /// <summary>
        /// SnapStyle selects None, Line or Grid snapping.
        /// </summary>
        SnapStyle SnapStyle { get; set; }
        GridStyle GridStyle { get; set; }
        Point GridSize { get; set; }

        bool IsInfoVisible { get; }

        #endregion

        void SaveVariation();
        bool CanExecuteSaveVariation();

        bool CanExecuteOrder();

        /// <summary>
        /// Each of these four alignment commands takes the undo description to record with the
        /// change.
        /// </summary>
        void TextHorizontalAlignCommand(System.Windows.HorizontalAlignment horizontalAlignment, string undoDescription);
        void TextVerticalAlignCommand(System.Windows.VerticalAlignment verticalAlignment, string undoDescription);
        void PictureHorizontalAlignCommand(System.Windows.HorizontalAlignment horizontalAlignment, string undoDescription);
        void PictureVerticalAlignCommand(System.Windows.VerticalAlignment verticalAlignment, string undoDescription);
    }

    /// <summary>
    /// Selects the alignment or size-matching operation passed to LayoutCommand; the values are the
    /// implicit 0 to 8 in declaration order.
    /// </summary>
    public enum LayoutCommands
    {
        AlignLeft,
        AligntHorizontalCenter,
        AlignRight,
        AlignTop,
        AlignVerticalCenter,
        AlignBottom,
        MakeSameWidth,
        MakeSameHeight,
        MakeSameSize
    }
}
