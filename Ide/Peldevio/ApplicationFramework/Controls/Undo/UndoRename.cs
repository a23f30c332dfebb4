using System.Windows;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// Undo of renaming a screen element: made before the new name is set; undo gives the element
    /// its old name back. Its redo unit is the rename the other way.
    /// </summary>
    public class UndoRename : UndoUnitBase
    {
        readonly FrameworkElement m_FrameworkElement;

        public UndoRename(string newName, string oldName, string undoDescription, IPeldevioDesignerHost designerHost)
            : base(undoDescription, designerHost)
        {
            NewName = newName;
            OldName = oldName;
            var rootDesigner = ScreenRootDesigner;
            m_FrameworkElement = rootDesigner != null ? rootDesigner.FindElementByName(oldName) ?? rootDesigner.FindElementByName(newName) : null;
        }

        UndoRename(string newName, string oldName, string undoDescription, IPeldevioDesignerHost designerHost, FrameworkElement element)
            : base(undoDescription, designerHost)
        {
            NewName = newName;
            OldName = oldName;
            m_FrameworkElement = element;
        }

        public string NewName { get; private set; }

        public string OldName { get; private set; }

        public FrameworkElement FrameworkElement
        {
            get { return m_FrameworkElement; }
        }

        protected override void DoUndo()
        {
            var rootDesigner = ScreenRootDesigner;
            var element = (rootDesigner != null ? rootDesigner.FindElementByName(NewName) : null) ?? m_FrameworkElement;
            if (element != null)
            {
                element.Name = OldName;
                OnComponentChanged(element);
            }
        }

        protected override IUndoUnit CreateRedoUnit()
        {
            return new UndoRename(OldName, NewName, UndoDescription, DesignerHost, m_FrameworkElement);
        }
    }
}
