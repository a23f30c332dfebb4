/*
 * Routes the screen editor's application commands to two places: the editor's command service
 * taken from the designer host, and an appearance command object. The commands cover undo/redo,
 * clipboard, font toggles, z-order, grouping, layout, text and picture alignment, and the format
 * painter. CanExecute decides whether each known command is enabled from the current selection or
 * from the editor's own checks. Execute walks a fixed chain of command matches and stops at the
 * first one that reports success. Both methods use the isHandled out flag to tell the caller
 * whether the command belonged to this class. Font toggles go through ChangeFontInfo. Tool
 * activation is passed on to an IScreenToolController looked up from the service provider at call
 * time.
 */
using System;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Commands;
using ApplicationCommands = Peldevio.ApplicationFramework.Common.Commands.ApplicationCommands;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Commands
{
    /// <summary>
    /// Screen-editor specialisation of CommandService; it owns no selection state itself and relies
    /// on the base members IsSelectionAvailable, IsMultipleSelectionAvailable, PrimarySelection and
    /// ServiceProvider.
    /// </summary>
    public class ScreenCommandService : CommandService
    {
        /// <summary>
        /// Resolved once in the constructor from the designer host; undo, redo, paste, grouping,
        /// z-order, layout and alignment commands are all delegated to it.
        /// </summary>
        readonly IScreenEditorCommands _commands;
        /// <summary>
        /// Created per service instance and shared by the AppearanceCommands override, the font
        /// checks in CanExecute and ChangeFontInfo, so they all read and write the same
        /// DefaultFontInfo.
        /// </summary>
        readonly AppearanceCommands _appearanceCommands;

        /// <summary>
        /// The host is passed to the base first, then used both to fetch the editor command service
        /// and to build the appearance commands.
        /// </summary>
        public ScreenCommandService(Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : base(designerHost)
        {
            _commands = designerHost.GetService<IScreenEditorCommands>();
            _appearanceCommands = new AppearanceCommands(designerHost);
        }

        /// <summary>
        /// Hands the base class the same appearance object this class uses directly, rather than a
        /// second instance.
        /// </summary>
        protected override IAppearanceCommands AppearanceCommands
        {
            get
            {
                return _appearanceCommands;
            }
        }

        /// <summary>
        /// Returns whether a command is enabled; isHandled starts true so every matched branch
        /// reports handled, and only the fall-through at the end clears it.
        /// </summary>
        protected override bool CanExecute<T>(ICommand command, T parameter, out bool isHandled)
        {
            isHandled = true;

            // Undo and redo availability comes entirely from the editor command service, not from
            // the selection.
            if (command == ApplicationCommands.Undo)
            {
                return _commands.CanExecuteUndo();
            }
            if (command == ApplicationCommands.Redo)
            {
                return _commands.CanExecuteRedo();
            }
            // Copy, cut and text alignment need a selection whose primary item is not the screen
            // itself; with nothing selected they are disabled.
            if (command == ApplicationCommands.Copy ||
                command == ApplicationCommands.Cut ||
                command == ApplicationCommands.TextHorizontalAlignStretch ||
                command == ApplicationCommands.TextHorizontalAlignLeft ||
                command == ApplicationCommands.TextHorizontalAlignCenter ||
                command == ApplicationCommands.TextHorizontalAlignRight ||
                command == ApplicationCommands.TextVerticalAlignStretch ||
                command == ApplicationCommands.TextVerticalAlignTop ||
                command == ApplicationCommands.TextVerticalAlignCenter ||
                command == ApplicationCommands.TextVerticalAlignBottom)
            {
                if (IsSelectionAvailable)
                {
                    return !(PrimarySelection is IScreen);
                }
                
                return false;
            }

            // Picture alignment is offered only when the primary selection is a WPF Button; any
            // other element type, or no selection, disables it.
            if (command == ApplicationCommands.PictureHorizontalAlignLeft ||
                command == ApplicationCommands.PictureHorizontalAlignCenter ||
                command == ApplicationCommands.PictureHorizontalAlignRight ||
                command == ApplicationCommands.PictureHorizontalAlignStretch ||
                command == ApplicationCommands.PictureVerticalAlignTop ||
                command == ApplicationCommands.PictureVerticalAlignMiddle ||
                command == ApplicationCommands.PictureVerticalAlignBottom ||
                command == ApplicationCommands.PictureVerticalAlignStretch)
            {
                if (IsSelectionAvailable)
                {
                    return PrimarySelection is System.Windows.Controls.Button;
                }

                return false;
            }
            // Paste ignores the selection and asks the editor service, whose result can depend on
            // state outside this class.
            if (command == ApplicationCommands.Paste)
            {
                return _commands.CanExecutePaste();
            }
            // The format painter needs exactly one selected item that is not a group; a
            // multi-selection disables it even if the primary item qualifies.
            if (command == ApplicationCommands.FormatPainter)
            {
                if (IsSelectionAvailable)
                {
                    return (!(PrimarySelection is IGroup) && !IsMultipleSelectionAvailable);
                }

                return false;
            }
            // Z-order commands use the same rule as copy/cut: a selection is required and the
            // screen itself cannot be reordered.
            if (command == ApplicationCommands.BringToFront ||
                command == ApplicationCommands.SendToBack ||
                command == ApplicationCommands.BringForward ||
                command == ApplicationCommands.SendBackward)
            {
                if (IsSelectionAvailable)
                {
                    return !(PrimarySelection is IScreen);
                }

                return false;
            }
            // Font size, bold and italic depend on whether the primary selection has a font
            // appearance; there is no separate IsSelectionAvailable check here, so
            // HasFontAppearance receives PrimarySelection whatever the selection state.
            if (command == ApplicationCommands.IncreaseFontSize ||
                command == ApplicationCommands.DecreaseFontSize ||
                command == ApplicationCommands.ToggleBold ||
                command == ApplicationCommands.ToggleItalic)
            {
                if (_appearanceCommands.HasFontAppearance(PrimarySelection))
                {
                    return !(PrimarySelection is IScreen);
                }

                return false;
            }
            // Underline is judged from the default font info alone, not from the selection; with
            // no default font info it is disabled.
            if (command == ApplicationCommands.ToggleUnderline)
            {
                if (_appearanceCommands.DefaultFontInfo != null)
                {
                    return _appearanceCommands.DefaultFontInfo.IsUnderlineSupported;
                }

                return false;
            }
            // Group, ungroup and regroup availability is decided by the editor service.
            if (command == ApplicationCommands.Group)
            {
                return _commands.CanExecuteGroup();
            }
            if (command == ApplicationCommands.Ungroup)
            {
                return _commands.CanExecuteUngroup();
            }
            if (command == ApplicationCommands.Regroup)
            {
                return _commands.CanExecuteRegroup();
            }
            // Size-matching, alignment and distribution need several selected items; a single
            // selection disables them all.
            if (command == ApplicationCommands.MakeSameWidth ||
                command == ApplicationCommands.MakeSameHeight ||
                command == ApplicationCommands.MakeSameSize ||
                command == ApplicationCommands.AlignLeft ||
                command == ApplicationCommands.AlignCenter ||
                command == ApplicationCommands.AlignRight ||
                command == ApplicationCommands.AlignTop ||
                command == ApplicationCommands.AlignMiddle ||
                command == ApplicationCommands.AlignBottom ||
                command == ApplicationCommands.DistributeHorizontally ||
                command == ApplicationCommands.DistributeVertically)
            {
                return IsMultipleSelectionAvailable;
            }

            // Commands not listed above are reported as not handled, returned together with true.
            isHandled = false;

            return true;
        }

        /// <summary>
        /// Runs the command through a chain of helper calls, each given the incoming command, one
        /// target command and the action to run for it; the first call that returns true ends the
        /// method, so order only matters if two entries match the same command.
        /// </summary>
        protected override void Execute<T>(ICommand command, T parameter, out bool isHandled)
        {
            // The out parameter must be assigned before any return; each helper call below
            // overwrites it, so after an unmatched command it holds the last helper's value.
            isHandled = false;

            if (Execute(command, ApplicationCommands.Undo, () => _commands.Undo(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.Redo, () => _commands.Redo(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.Copy, () => _commands.Copy(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.Cut, () => _commands.Cut(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.Paste, () => _commands.Paste(), out isHandled))
            {
                return;
            }
            // The format painter does not act at once; it activates FormatPainterTool through
            // ActivateTool below, which needs an IScreenToolController service to be registered.
            if (Execute(command, ApplicationCommands.FormatPainter, () => ActivateTool(typeof(Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools.FormatPainterTool)), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.IncreaseFontSize, () => _appearanceCommands.IncreaseFontSize(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.DecreaseFontSize, () => _appearanceCommands.DecreaseFontSize(), out isHandled))
            {
                return;
            }

            // Bold, italic and underline each flip one flag on the default font info through
            // ChangeFontInfo, passing the command's Text as the commit description; the cast means
            // DefaultFontInfo must implement IFontManagerInfo.
            if (Execute(command, ApplicationCommands.ToggleBold, () =>
            {
                ChangeFontInfo(f => ((IFontManagerInfo)f).Bold = !((IFontManagerInfo)f).Bold, ApplicationCommands.ToggleBold.Text);
            }, out isHandled))
            {
                return;
            }

            if (Execute(command, ApplicationCommands.ToggleItalic, () =>
            {
                ChangeFontInfo(f => ((IFontManagerInfo)f).Italic = !((IFontManagerInfo)f).Italic, ApplicationCommands.ToggleItalic.Text);
            }, out isHandled))
            {
                return;
            }

            if (Execute(command, ApplicationCommands.ToggleUnderline, () =>
            {
                ChangeFontInfo(f => ((IFontManagerInfo)f).Underline = !((IFontManagerInfo)f).Underline, ApplicationCommands.ToggleUnderline.Text);
            }, out isHandled))
            {
                return;
            }

            // Z-order and grouping commands are forwarded one-to-one to the editor service methods
            // of the same name.
            if (Execute(command, ApplicationCommands.BringToFront, () => _commands.BringToFront(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.SendToBack, () => _commands.SendToBack(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.BringForward, () => _commands.BringForward(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.SendBackward, () => _commands.SendBackward(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.Group, () => _commands.Group(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.Ungroup, () => _commands.Ungroup(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.Regroup, () => _commands.Regroup(), out isHandled))
            {
                return;
            }
            // Size-matching and alignment all go through LayoutCommand with a LayoutCommands
            // value; distribution uses dedicated editor methods instead.
            if (Execute(command, ApplicationCommands.MakeSameWidth, () => _commands.LayoutCommand(LayoutCommands.MakeSameWidth), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.MakeSameHeight, () => _commands.LayoutCommand(LayoutCommands.MakeSameHeight), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.MakeSameSize, () => _commands.LayoutCommand(LayoutCommands.MakeSameSize), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.AlignLeft, () => _commands.LayoutCommand(LayoutCommands.AlignLeft), out isHandled))
            {
                return;
            }
            // AlignCenter maps to LayoutCommands.AligntHorizontalCenter, and AlignMiddle below
            // maps to AlignVerticalCenter.
            if (Execute(command, ApplicationCommands.AlignCenter, () => _commands.LayoutCommand(LayoutCommands.AligntHorizontalCenter), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.AlignRight, () => _commands.LayoutCommand(LayoutCommands.AlignRight), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.AlignTop, () => _commands.LayoutCommand(LayoutCommands.AlignTop), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.AlignMiddle, () => _commands.LayoutCommand(LayoutCommands.AlignVerticalCenter), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.AlignBottom, () => _commands.LayoutCommand(LayoutCommands.AlignBottom), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.DistributeHorizontally, () => _commands.DistributeHorizontally(), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.DistributeVertically, () => _commands.DistributeVertically(), out isHandled))
            {
                return;
            }
            // Text alignment passes a WPF HorizontalAlignment or VerticalAlignment value together
            // with the command's ToolTipTitle as the second argument.
            if (Execute(command, ApplicationCommands.TextHorizontalAlignLeft,
                () => _commands.TextHorizontalAlignCommand(HorizontalAlignment.Left, ApplicationCommands.TextHorizontalAlignLeft.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.TextHorizontalAlignCenter,
                () => _commands.TextHorizontalAlignCommand(HorizontalAlignment.Center, ApplicationCommands.TextHorizontalAlignCenter.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.TextHorizontalAlignRight,
                () => _commands.TextHorizontalAlignCommand(HorizontalAlignment.Right, ApplicationCommands.TextHorizontalAlignRight.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.TextHorizontalAlignStretch,
                () => _commands.TextHorizontalAlignCommand(HorizontalAlignment.Stretch, ApplicationCommands.TextHorizontalAlignStretch.ToolTipTitle), out isHandled))
            {
                return;
            }

            if (Execute(command, ApplicationCommands.TextVerticalAlignTop,
                () => _commands.TextVerticalAlignCommand(VerticalAlignment.Top, ApplicationCommands.TextVerticalAlignTop.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.TextVerticalAlignCenter,
                () => _commands.TextVerticalAlignCommand(VerticalAlignment.Center, ApplicationCommands.TextVerticalAlignCenter.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.TextVerticalAlignBottom,
                () => _commands.TextVerticalAlignCommand(VerticalAlignment.Bottom, ApplicationCommands.TextVerticalAlignBottom.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.TextVerticalAlignStretch,
                () => _commands.TextVerticalAlignCommand(VerticalAlignment.Stretch, ApplicationCommands.TextVerticalAlignStretch.ToolTipTitle), out isHandled))
            {
                return;
            }

            // Picture alignment follows the same pattern as text alignment but calls the
            // picture-specific editor methods.
            if (Execute(command, ApplicationCommands.PictureHorizontalAlignLeft,
                () => _commands.PictureHorizontalAlignCommand(HorizontalAlignment.Left, ApplicationCommands.PictureHorizontalAlignLeft.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.PictureHorizontalAlignCenter,
                () => _commands.PictureHorizontalAlignCommand(HorizontalAlignment.Center, ApplicationCommands.PictureHorizontalAlignCenter.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.PictureHorizontalAlignRight,
                () => _commands.PictureHorizontalAlignCommand(HorizontalAlignment.Right, ApplicationCommands.PictureHorizontalAlignRight.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.PictureHorizontalAlignStretch,
                () => _commands.PictureHorizontalAlignCommand(HorizontalAlignment.Stretch, ApplicationCommands.PictureHorizontalAlignStretch.ToolTipTitle), out isHandled))
            {
                return;
            }

            if (Execute(command, ApplicationCommands.PictureVerticalAlignTop,
                () => _commands.PictureVerticalAlignCommand(VerticalAlignment.Top, ApplicationCommands.PictureVerticalAlignTop.ToolTipTitle), out isHandled))
            {
                return;
            }
            // PictureVerticalAlignMiddle is sent as VerticalAlignment.Center, because the WPF enum
            // has no Middle member.
            if (Execute(command, ApplicationCommands.PictureVerticalAlignMiddle,
                () => _commands.PictureVerticalAlignCommand(VerticalAlignment.Center, ApplicationCommands.PictureVerticalAlignMiddle.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.PictureVerticalAlignBottom,
                () => _commands.PictureVerticalAlignCommand(VerticalAlignment.Bottom, ApplicationCommands.PictureVerticalAlignBottom.ToolTipTitle), out isHandled))
            {
                return;
            }
            if (Execute(command, ApplicationCommands.PictureVerticalAlignStretch,
                () => _commands.PictureVerticalAlignCommand(VerticalAlignment.Stretch, ApplicationCommands.PictureVerticalAlignStretch.ToolTipTitle), out isHandled))
            {
                return;
            }
        }

        /// <summary>
        /// Applies a change to the default font info and commits it as one appearance change
        /// labelled with the given description.
        /// </summary>
        private void ChangeFontInfo(Action<IFontInfo> action, string description)
        {
            // CanExecute enables ToggleUnderline only when this value is non-null; bold and italic
            // are gated by HasFontAppearance instead.
            IFontInfo fontInfo = _appearanceCommands.DefaultFontInfo;

            action(fontInfo);
            // The object is assigned back through the property after being changed, so the setter
            // sees the new value before the commit reads it.
            _appearanceCommands.DefaultFontInfo = fontInfo;

            // Commit runs last so that it records the font info after the toggle, not before.
            _appearanceCommands.CommitAppearance(description);
        }

        /// <summary>
        /// A null tool type can never be activated; otherwise activation needs at least one
        /// selected item.
        /// </summary>
        protected override bool CanActivateTool(Type type)
        {
            if (type == null)
            {
                return false;
            }

            return IsSelectionAvailable;
        }
        
        /// <summary>
        /// Passes the tool type to the screen tool controller; a null type or a missing controller
        /// makes this a no-op with no error.
        /// </summary>
        protected override void ActivateTool(Type type)
        {
            if (type == null)
            {
                return;
            }

            // The controller is looked up on every call rather than cached, so it only has to be
            // registered by the time a tool is activated.
            IScreenToolController screenToolController = ServiceProvider.GetService(typeof(IScreenToolController)) as IScreenToolController;

            if (screenToolController != null)
            {
                screenToolController.ActivateTool(type);
            }
        }

        /// <summary>
        /// The toolbox-item overload applies the same rule as the Type overload: a null item is
        /// rejected and a selection is required.
        /// </summary>
        protected override bool CanActivateTool(ToolboxItem toolboxItem)
        {
            if (toolboxItem == null)
            {
                return false;
            }

            return IsSelectionAvailable;
        }

        /// <summary>
        /// Mirrors the Type overload but hands the toolbox item itself to the controller; null
        /// input or no controller does nothing.
        /// </summary>
        protected override void ActivateTool(ToolboxItem toolboxItem)
        {
            if (toolboxItem == null)
            {
                return;
            }

            IScreenToolController screenToolController = ServiceProvider.GetService(typeof(IScreenToolController)) as IScreenToolController;

            if (screenToolController != null)
            {
                screenToolController.ActivateTool(toolboxItem);
            }
        }
    }
}
