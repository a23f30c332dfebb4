/*
 * Forwards left-button mouse input to the screen editor commands to drag elements. A press asks
 * the commands whether a drag may begin, and moves are passed on only while that answer holds. A
 * release always ends the drag and finalizes the move.
 */
using System.Windows;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Input
{
    public class MouseCommandInvoker : IMouseCommandInvoker
    {
        private readonly IScreenEditorCommands commandInvoker;

        private bool isMouseDown;

        public MouseCommandInvoker(IPeldevioDesignerHost designerHost)
        {
            // The command target is resolved from the designer host once, when the object is
            // constructed.
            commandInvoker = designerHost.GetService<IScreenEditorCommands>();
        }

        protected virtual void LeftButtonDown(Point position)
        {
            // The drag state follows the result of InitialMousePosition, so a press that the
            // commands refuse produces no moves.
            isMouseDown = commandInvoker.InitialMousePosition(position);
        }

        protected virtual void LeftButtonUp()
        {
            isMouseDown = false;
            // FinalizeMove runs on every release, even when no drag was started.
            commandInvoker.FinalizeMove();
        }

        protected virtual void ButtonDownMove(Point position)
        {
            if (!isMouseDown)
            {
                return;
            }

            // Reached only while a drag is active, so the flag passed here is always true.
            commandInvoker.Move(position, isMouseDown);
        }

        void IMouseCommandInvoker.LeftButtonDown(Point point)
        {
            LeftButtonDown(point);
        }

        void IMouseCommandInvoker.LeftButtonUp()
        {
            LeftButtonUp();
        }

        void IMouseCommandInvoker.ButtonDownMove(Point point)
        {
            ButtonDownMove(point);
        }
    }
}
