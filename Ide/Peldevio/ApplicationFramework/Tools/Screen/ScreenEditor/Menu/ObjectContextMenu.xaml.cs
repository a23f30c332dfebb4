/*
 * A right-click menu for the screen editor that turns WPF routed commands into calls on an
 * IScreenEditorCommands object. Each handler with CanExecuteRoutedEventArgs asks that object
 * whether an action is available and writes the answer to e.CanExecute, which WPF uses to enable
 * or disable a command-bound menu item. Each handler with ExecutedRoutedEventArgs runs the
 * matching action on the same object. The menu keeps no selection or editor state of its own:
 * every decision and effect comes from the injected commands object.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Controls;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Menu
{
    using ContextMenu = System.Windows.Controls.ContextMenu;

    public partial class ObjectContextMenu : ContextMenu
    {
        /// <summary>
        /// The single target for every handler. It is only assigned by the constructor that takes
        /// it, and every handler dereferences it without a check.
        /// </summary>
        private readonly IScreenEditorCommands _screenEditorCommands;

        /// <summary>
        /// Leaves _screenEditorCommands null, so any handler that runs on a menu built this way
        /// dereferences a null field.
        /// </summary>
        public ObjectContextMenu()
        {
            InitializeComponent();
        }

        public ObjectContextMenu(IScreenEditorCommands screenEditorCommands)
        {
            // The field is assigned before InitializeComponent, so it is already in place while
            // the XAML content is built and wired to these handlers.
            _screenEditorCommands = screenEditorCommands;

            InitializeComponent();
        }

        /// <summary>
        /// WPF can query this often, for example when it re-evaluates command state, so the answer
        /// comes straight from the editor each time instead of being cached here.
        /// </summary>
        private void OnCanExecuteCut(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteCut();
        }

        private void OnCut(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Cut();
            // Marking the event handled stops the executed event from routing on to command
            // bindings higher in the element tree, so the action runs once.
            e.Handled = true;
        }

        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Copy();
            e.Handled = true;
        }

        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Paste();
            e.Handled = true;
        }

        /// <summary>
        /// Delete is the only action in this block with its own availability check here. Copy and
        /// Paste have no can-execute handler in this class.
        /// </summary>
        private void OnCanExecuteDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteDelete();
        }

        private void OnDelete(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Delete();
            e.Handled = true;
        }

        private void OnGroup(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Group();
            e.Handled = true;
        }

        private void OnCanExecuteGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteGroup();
        }

        private void OnUngroup(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Ungroup();
            e.Handled = true;
        }

        private void OnCanExecuteUngroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteUngroup();
        }

        private void OnRegroup(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Regroup();
            e.Handled = true;
        }

        private void OnCanExecuteRegroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteRegroup();
        }

        /// <summary>
        /// The size and alignment handlers all go through one LayoutCommand entry point and differ
        /// only in the LayoutCommands value they pass. For example, OnAlignLeft passes
        /// LayoutCommands.AlignLeft.
        /// </summary>
        private void OnMakeSameSize(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.MakeSameSize);
            e.Handled = true;
        }

        private void OnMakeSameHeight(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.MakeSameHeight);
            e.Handled = true;
        }

        private void OnMakeSameWidth(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.MakeSameWidth);
            e.Handled = true;
        }

        private void OnBringToFront(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.BringToFront();
            e.Handled = true;
        }

        private void OnBringForward(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.BringForward();
            e.Handled = true;
        }

        private void OnSendToBack(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.SendToBack();
            e.Handled = true;
        }

        private void OnSendBackward(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.SendBackward();
        }

        /// <summary>
        /// One availability answer, CanExecuteLayout, is reported for whichever commands bind this
        /// handler.
        /// </summary>
        private void OnCanExecuteLayout(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteLayout();
        }

        private void OnProperties(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.Properties();
            e.Handled = true;
        }

        /// <summary>
        /// Reports CanExecuteOrder, the availability check named for the front/back ordering
        /// actions below.
        /// </summary>
        private void OnOrderCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteOrder();
        }

        /// <summary>
        /// Unlike most executed handlers here, this one leaves e.Handled unset.
        /// </summary>
        private void OnSaveVariation(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.SaveVariation();
        }

        private void OnSaveVariationCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteSaveVariation();
        }

        /// <summary>
        /// Availability for DistributeHorizontally and DistributeVertically comes from this one
        /// check. These two actions call their own methods instead of LayoutCommand.
        /// </summary>
        private void OnDistributeCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteDistribute();
        }

        private void OnEditPointsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanExecuteEditPoints();
        }

        private void OnCreateSeriesCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _screenEditorCommands.CanCreateSeries();
        }

        /// <summary>
        /// The six align handlers map left, center, right, top, middle and bottom to LayoutCommands
        /// values. The horizontal and vertical centers use the AligntHorizontalCenter and
        /// AlignVerticalCenter members.
        /// </summary>
        private void OnAlignLeft(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.AlignLeft);
            e.Handled = true;
        }

        private void OnAlignCenter(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.AligntHorizontalCenter);
            e.Handled = true;
        }

        private void OnAlignRight(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.AlignRight);
            e.Handled = true;
        }

        private void OnAlignTop(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.AlignTop);
            e.Handled = true;
        }

        private void OnAlignMiddle(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.AlignVerticalCenter);
            e.Handled = true;
        }

        private void OnAlignBottom(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LayoutCommand(LayoutCommands.AlignBottom);
            e.Handled = true;
        }

        /// <summary>
        /// Distribution uses dedicated editor methods rather than a LayoutCommands value.
        /// </summary>
        private void OnDistributeHorizontally(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.DistributeHorizontally();
            e.Handled = true;
        }

        private void OnDistributeVertically(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.DistributeVertically();
            e.Handled = true;
        }

        /// <summary>
        /// Paired with OnEditPointsCanExecute, which reports CanExecuteEditPoints.
        /// </summary>
        private void OnEditPoints(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.EditPoints();
            e.Handled = true;
        }

        /// <summary>
        /// Paired with OnCreateSeriesCanExecute, which reports CanCreateSeries.
        /// </summary>
        private void OnCreateSeries(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.CreateSeries();
            e.Handled = true;
        }

        /// <summary>
        /// No can-execute handler for this action appears in this class, and e.Handled is left
        /// unset.
        /// </summary>
        private void OnLockSelection(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.LockSelection();
        }

        /// <summary>
        /// Like OnLockSelection, this forwards the call and leaves e.Handled unset.
        /// </summary>
        private void OnHideSelection(object sender, ExecutedRoutedEventArgs e)
        {
            _screenEditorCommands.HideSelection();
        }
    }
}
