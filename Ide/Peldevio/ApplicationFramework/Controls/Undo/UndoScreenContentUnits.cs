using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// Undo of adding elements to a screen: undo removes them through the screen view, which
    /// registers the matching <see cref="UndoDelete"/> (filed as redo while undoing).
    /// </summary>
    public class UndoAdd : UndoUnitBase
    {
        readonly List<FrameworkElement> m_Elements;

        public UndoAdd(string undoDescription, IEnumerable<FrameworkElement> elements, IPeldevioDesignerHost designerHost)
            : base(undoDescription, designerHost)
        {
            m_Elements = elements == null ? new List<FrameworkElement>() : elements.Where(element => element != null).ToList();
        }

        protected override void DoUndo()
        {
            var rootDesigner = ScreenRootDesigner;
            if (rootDesigner == null || rootDesigner.DefaultView == null)
            {
                return;
            }
            var present = m_Elements.Select(Resolve).Where(rootDesigner.ContainsElement).ToList();
            if (present.Count > 0)
            {
                rootDesigner.DefaultView.RemoveElements(present);
            }
        }
    }

    /// <summary>
    /// Undo of deleting elements from a screen. The screen disposes deleted elements, so the unit
    /// keeps them as XAML, made before the deletion; undo adds new elements read from it through
    /// the screen view, which registers the matching <see cref="UndoAdd"/>.
    /// </summary>
    public class UndoDelete : UndoUnitBase
    {
        readonly List<string> m_ElementsXaml;

        public UndoDelete(string undoDescription, IEnumerable<FrameworkElement> elements, IPeldevioDesignerHost designerHost)
            : base(undoDescription, designerHost)
        {
            m_ElementsXaml = elements == null ? new List<string>() : elements.Where(element => element != null).Select(XamlWriter.Save).ToList();
        }

        protected override void DoUndo()
        {
            var rootDesigner = ScreenRootDesigner;
            if (rootDesigner == null || rootDesigner.DefaultView == null || m_ElementsXaml.Count == 0)
            {
                return;
            }
            var elements = m_ElementsXaml.Select(ReadElement).Where(element => element != null).ToList();
            rootDesigner.DefaultView.AddElements(elements);
        }

        static FrameworkElement ReadElement(string xaml)
        {
            using (var reader = XmlReader.Create(new StringReader(xaml)))
            {
                return XamlReader.Load(reader) as FrameworkElement;
            }
        }
    }

    /// <summary>
    /// Undo of editing a screen's XAML: keeps the XAML from before; undo sets it again through
    /// the screen view, which registers the edit it makes (filed as redo while undoing).
    /// </summary>
    public class UndoEditXaml : UndoUnitBase
    {
        readonly string m_Xaml;

        public UndoEditXaml(IPeldevioDesignerHost designerHost)
            : base(string.Empty, designerHost)
        {
            var rootDesigner = ScreenRootDesigner;
            m_Xaml = rootDesigner != null && rootDesigner.DefaultView != null ? rootDesigner.DefaultView.Xaml : null;
        }

        protected override void DoUndo()
        {
            var rootDesigner = ScreenRootDesigner;
            if (m_Xaml != null && rootDesigner != null && rootDesigner.DefaultView != null)
            {
                rootDesigner.DefaultView.Xaml = m_Xaml;
            }
        }
    }
}
