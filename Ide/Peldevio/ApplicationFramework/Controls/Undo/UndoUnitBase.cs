using System.ComponentModel.Design;
using System.Windows;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// An undo unit of one designer: it registers with the designer's undo service and tells the
    /// designer about what it restores.
    /// </summary>
    public abstract class UndoUnitBase : UndoUnit
    {
        readonly IPeldevioDesignerHost m_DesignerHost;

        protected UndoUnitBase(string undoDescription, IPeldevioDesignerHost designerHost)
            : base(undoDescription)
        {
            m_DesignerHost = designerHost;
        }

        protected IPeldevioDesignerHost DesignerHost
        {
            get { return m_DesignerHost; }
        }

        protected override IUndoService UndoService
        {
            get
            {
                var undoService = m_DesignerHost != null ? m_DesignerHost.GetService(typeof(IUndoService)) as IUndoService : null;
                return undoService ?? base.UndoService;
            }
        }

        /// <summary>
        /// The screen designer of the host, if the host holds a screen.
        /// </summary>
        protected IScreenRootDesigner ScreenRootDesigner
        {
            get { return m_DesignerHost != null ? m_DesignerHost.RootDesigner as IScreenRootDesigner : null; }
        }

        /// <summary>
        /// The element of the screen the unit's element stands for: an element deleted and brought
        /// back by undo is a new object under the same name.
        /// </summary>
        protected FrameworkElement Resolve(FrameworkElement element)
        {
            var rootDesigner = ScreenRootDesigner;
            if (rootDesigner == null || string.IsNullOrEmpty(element.Name))
            {
                return element;
            }
            return rootDesigner.FindElementByName(element.Name) ?? element;
        }

        /// <summary>
        /// Tells the designer that a component changed, so it is marked dirty and views refresh.
        /// </summary>
        protected void OnComponentChanged(object component)
        {
            var changeService = m_DesignerHost != null ? m_DesignerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService : null;
            if (changeService != null)
            {
                changeService.OnComponentChanged(component, null, null, null);
            }
        }
    }
}
