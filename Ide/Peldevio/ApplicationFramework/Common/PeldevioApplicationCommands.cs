namespace Peldevio.ApplicationFramework.Common
{
    using System.Windows.Input;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// This class adds commands to the framework in order to support events
    /// with the WPF design environment of the framework
    /// </summary>
    public class PeldevioApplicationCommands
    {
        /// <summary>
        /// Places objects into a group with Grid UserControl
        /// </summary>
        public static readonly RoutedUICommand GroupCommand;

        /// <summary>
        /// Disassemble existing groups with Grid UserControl
        /// </summary>
        public static readonly RoutedUICommand UngroupCommand;

        /// <summary>
        /// Reassembles the selected existing grouped objects with Grid UserControl
        /// </summary>
        public static readonly RoutedUICommand RegroupCommand;

        /// <summary>
        /// Brings the selected objects to the front.
        /// </summary>
        public static readonly RoutedUICommand BringToFrontCommand;

        /// <summary>
        /// Brings the selected object forwards one level.
        /// </summary>
        public static readonly RoutedUICommand BringForwardCommand;

        /// <summary>
        /// Sends the selected objects to the back.
        /// </summary>
        public static readonly RoutedUICommand SendToBackCommand;

        /// <summary>
        /// Sends the selected object backwards one level.
        /// </summary>
        public static readonly RoutedUICommand SendBackwardCommand;

        /// <summary>
        /// Makes the selected objects the same size,
        /// based on the last object selected.
        /// </summary>
        public static readonly RoutedUICommand MakeSameSizeCommand;

        /// <summary>
        /// Makes the  selected objects the same width,
        /// based on the last object selected.
        /// </summary>
        public static readonly RoutedUICommand MakeSameWidthCommand;

        /// <summary>
        /// Makes the  selected objects the same height,
        /// based on the last object selected.
        /// </summary>
        public static readonly RoutedUICommand MakeSameHeightCommand;

        /// <summary>
        /// Sets this Screen as startup screen of the project
        /// </summary>
        public static readonly RoutedUICommand SetAsStartupScreenCommand;

        /// <summary>
        /// Save current screen as template User-Screen
        /// </summary>
        public static readonly RoutedUICommand SaveScreenAsTemplateCommand;

        /// <summary>
        /// Save current screen as Project-Screen
        /// </summary>
        public static readonly RoutedUICommand SaveScreenAsProjectScreenTemplateCommand;

        /// <summary>
        /// Show or hide terminal
        /// </summary>
        public static readonly RoutedUICommand ShowTerminalCommand;

        /// <summary>
        /// Show or hide grid
        /// </summary>
        public static readonly RoutedUICommand ShowGridPopupCommand;

        /// <summary>
        /// Show or hide propertygrid
        /// </summary>
        public static readonly RoutedUICommand ShowPropertyGridCommand;

        /// <summary>
        /// Show or hide information window
        /// </summary>
        public static readonly RoutedUICommand ShowInfoCommand;

        /// <summary>
        /// Rename element
        /// </summary>
        public static readonly RoutedUICommand RenameCommand;

        /// <summary>
        /// Saves the variation
        /// </summary>
        public static readonly RoutedUICommand SaveVariationCommand;

        /// <summary>
        /// Alignes the selected elements to the left
        /// </summary>
        public static readonly RoutedUICommand AlignLeftCommand;

        /// <summary>
        /// Alignes the selected elements to the horizontal center
        /// </summary>
        public static readonly RoutedUICommand AligntHorizontalCenterCommand;

        /// <summary>
        /// Alignes the selected elements to the right
        /// </summary>
        public static readonly RoutedUICommand AlignRightCommand;

        /// <summary>
        /// Alignes the selected elements to the top
        /// </summary>
        public static readonly RoutedUICommand AlignTopCommand;

        /// <summary>
        /// Alignes the selected elements to the vertical center
        /// </summary>
        public static readonly RoutedUICommand AlignVerticalCenterCommand;

        /// <summary>
        /// Alignes the selected elements to the bottom
        /// </summary>
        public static readonly RoutedUICommand AlignBottomCommand;

        /// <summary>
        /// Distributes the selected elements horizontally
        /// </summary>
        public static readonly RoutedUICommand DistributeHorizontallyCommand;

        /// <summary>
        /// Distributes the selected elements vertically
        /// </summary>
        public static readonly RoutedUICommand DistributeVerticallyCommand;

        /// <summary>
        /// Creates a series of objects.
        /// </summary>
        public static readonly RoutedUICommand CreateSeriesOfObjectsCommand;

        /// <summary>
        /// Edit Points Commands
        /// </summary>
        public static readonly RoutedUICommand EditPointsCommand;

        /// <summary>
        /// Edit Dynamics Commands
        /// </summary>
        public static readonly RoutedUICommand EditDynamicsCommand;

        /// <summary>
        /// Reset the property.
        /// </summary>
        public static readonly RoutedUICommand ResetPropertyValueCommand;
    
        /// <summary>
        /// Lock Selection
        /// </summary>
        public static readonly RoutedUICommand LockSelectionCommand;

        /// <summary>
        /// Hide Selection
        /// </summary>
        public static readonly RoutedUICommand HideSelectionCommand;

        /// <summary>
        /// Static constructor
        /// </summary>
        static PeldevioApplicationCommands()
        {
            // Each command's name is passed with this class as the owner type. Most names match
            // their field, but a few, such as AlignMiddle, AlignCenter, SaveScreenAsUserTemplate
            // and ShowHidePanelFrame, differ, so any code that looks a command up by name must use
            // the string given here.
            EditPointsCommand = new RoutedUICommand(TextsIde.CommandEditPoints, "EditPoints", typeof(PeldevioApplicationCommands));

            // F2 is bound to Rename through its gesture collection. A new collection is made for
            // every command, so gestures are never shared between commands.
            var inputCollection = new InputGestureCollection();
            inputCollection.Add(new KeyGesture(Key.F2));
            RenameCommand = new RoutedUICommand(TextsIde.CommandRename, "Rename", typeof(PeldevioApplicationCommands), inputCollection);

            // Ctrl+F3 toggles the information window.
            inputCollection = new InputGestureCollection();
            inputCollection.Add(new KeyGesture(Key.F3, ModifierKeys.Control));
            ShowInfoCommand = new RoutedUICommand(TextsIde.CommandShowInfo, "ShowInfo", typeof(PeldevioApplicationCommands), inputCollection);

            // The vertical center command is named AlignMiddle, not AlignVerticalCenter.
            AlignVerticalCenterCommand = new RoutedUICommand(TextsIde.CommandAlignMiddle, "AlignMiddle", typeof(PeldevioApplicationCommands));

            AlignBottomCommand = new RoutedUICommand(TextsIde.CommandAlignBottom, "AlignBottom", typeof(PeldevioApplicationCommands));

            SetAsStartupScreenCommand = new RoutedUICommand(TextsIde.CommandSetAsStartupScreen, "SetAsStartupScreen", typeof(PeldevioApplicationCommands));

            SaveScreenAsTemplateCommand = new RoutedUICommand(TextsIde.CommandSaveScreenAsTemplate, "SaveScreenAsUserTemplate", typeof(PeldevioApplicationCommands));

            ShowGridPopupCommand = new RoutedUICommand(TextsIde.CommandShowGridPopup, "ShowGridPopup", typeof(PeldevioApplicationCommands));

            ShowPropertyGridCommand = new RoutedUICommand(TextsIde.CommandShowPropertygrid, "ShowPropertygrid", typeof(PeldevioApplicationCommands));

            LockSelectionCommand = new RoutedUICommand(TextsIde.CommandLockSelection, "LockSelection", typeof(PeldevioApplicationCommands));
            HideSelectionCommand = new RoutedUICommand(TextsIde.CommandHideSelection, "HideSelection", typeof(PeldevioApplicationCommands));

            UngroupCommand = new RoutedUICommand(TextsIde.CommandUngroup, "Ungroup", typeof(PeldevioApplicationCommands));
            RegroupCommand = new RoutedUICommand(TextsIde.CommandRegroup, "Regroup", typeof(PeldevioApplicationCommands));

            MakeSameHeightCommand = new RoutedUICommand(TextsIde.CommandMakeSameHeight, "MakeSameHeight", typeof(PeldevioApplicationCommands));
            MakeSameWidthCommand = new RoutedUICommand(TextsIde.CommandMakeSameWidth, "MakeSameWidth", typeof(PeldevioApplicationCommands));

            SendToBackCommand = new RoutedUICommand(TextsIde.CommandSendToBack, "SendToBack", typeof(PeldevioApplicationCommands));
            SendBackwardCommand = new RoutedUICommand(TextsIde.CommandSendBackward, "SendBackward", typeof(PeldevioApplicationCommands));

            AlignLeftCommand = new RoutedUICommand(TextsIde.CommandAlignLeft, "AlignLeft", typeof(PeldevioApplicationCommands));
            // The field name is spelled Alignt, while the command name is AlignCenter.
            AligntHorizontalCenterCommand = new RoutedUICommand(TextsIde.CommandAlignCenter, "AlignCenter", typeof(PeldevioApplicationCommands));

            EditDynamicsCommand = new RoutedUICommand(TextsIde.CommandEditDynamics, "EditDynamics", typeof(PeldevioApplicationCommands));
            ResetPropertyValueCommand = new RoutedUICommand(TextsIde.CommandResetPropertyValue, "ResetPropertyValue", typeof(PeldevioApplicationCommands));

            // The terminal command uses the ShowHidePanelFrame text and name.
            ShowTerminalCommand = new RoutedUICommand(TextsIde.CommandShowHidePanelFrame, "ShowHidePanelFrame", typeof(PeldevioApplicationCommands));

            AlignRightCommand = new RoutedUICommand(TextsIde.CommandAlignRight, "AlignRight", typeof(PeldevioApplicationCommands));
            AlignTopCommand = new RoutedUICommand(TextsIde.CommandAlignTop, "AlignTop", typeof(PeldevioApplicationCommands));

            DistributeHorizontallyCommand = new RoutedUICommand(TextsIde.CommandDistributeHorizontally, "DistributeHorizontally", typeof(PeldevioApplicationCommands));
            DistributeVerticallyCommand = new RoutedUICommand(TextsIde.CommandDistributeVertically, "DistributeVertically", typeof(PeldevioApplicationCommands));

            BringToFrontCommand = new RoutedUICommand(TextsIde.CommandBringToFront, "BringToFront", typeof(PeldevioApplicationCommands));
            BringForwardCommand = new RoutedUICommand(TextsIde.CommandBringForward, "BringForward", typeof(PeldevioApplicationCommands));

            SaveScreenAsProjectScreenTemplateCommand = new RoutedUICommand(TextsIde.CommandSaveScreenAsProjectScreenTemplate, "SaveScreenAsProjectScreenTemplate", typeof(PeldevioApplicationCommands));
            SaveVariationCommand = new RoutedUICommand(TextsIde.CommandSaveVariation, "SaveVariation", typeof(PeldevioApplicationCommands));

            GroupCommand = new RoutedUICommand(TextsIde.CommandGroup, "Group", typeof(PeldevioApplicationCommands));
            
            MakeSameSizeCommand = new RoutedUICommand(TextsIde.CommandMakeSameSize, "MakeSameSize", typeof(PeldevioApplicationCommands));

            // The label comes from TextsIde.CreateSeriesOfObjects, which has no Command prefix
            // unlike the other labels.
            CreateSeriesOfObjectsCommand = new RoutedUICommand(TextsIde.CreateSeriesOfObjects, "CreateSeriesOfObjects", typeof(PeldevioApplicationCommands));
        }
    }
}
