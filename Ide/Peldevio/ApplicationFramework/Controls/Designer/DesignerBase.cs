using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;
using INameCreationService = Peldevio.ApplicationFramework.Interfaces.INameCreationService;

namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>
    /// Root designer of a tool's document: creates the tool's designer view and tells it, and the
    /// derived designers, when the document is loaded, saved or its selection changes.
    /// </summary>
    public abstract class DesignerBase : ComponentDesigner, IRootDesigner, IDesignerBase
    {
        private readonly Type designerViewType;
        private IPeldevioDesignerHost designerHost;
        private ISelectionService selectionService;
        private Control designerView;

        /// <summary>
        /// The components selected last.
        /// </summary>
        protected ICollection m_CurrentSelection = new object[0];

        protected DesignerBase(Type designerViewType)
        {
            this.designerViewType = designerViewType;
        }

        #region Properties

        /// <summary>
        /// The document's designer host, once <see cref="GetDesignerHost"/> has fetched it.
        /// </summary>
        public IPeldevioDesignerHost DesignerHost
        {
            get { return designerHost; }
        }

        public ISelectionService SelectionService
        {
            get { return selectionService; }
        }

        protected Control DesignerView
        {
            get { return GetView(ViewTechnology.Default) as Control; }
        }

        protected INameCreationService NameCreationService
        {
            get { return GetNameCreationService(); }
        }

        #endregion

        #region Methods

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            if (GetDesignerHost() != null)
            {
                designerHost.LoadComplete += OnLoadComplete;
                designerHost.LoadViewComplete += OnLoadViewComplete;
                designerHost.DesignerSaved += DesignerSaved;
                designerHost.SavingDesigner += SavingDesigner;
            }

            var componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.ComponentRemoving += ComponentRemoving;
            }

            selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
            if (selectionService != null)
            {
                selectionService.SelectionChanged += OnSelectionChanged;
            }
        }

        protected IPeldevioDesignerHost GetDesignerHost()
        {
            if (designerHost == null)
            {
                designerHost = GetService(typeof(IDesignerHost)) as IPeldevioDesignerHost;
            }

            return designerHost;
        }

        protected INameCreationService GetNameCreationService()
        {
            return ServiceContainerCF.GetService<INameCreationService>();
        }

        /// <summary>
        /// A name for a new object of the given type, unused in the document's container.
        /// </summary>
        protected string CreateName(Type type, string prefix = null)
        {
            return prefix == null ? GetNameCreationService().CreateName(DesignerHost.Container, type) : GetNameCreationService().CreateName(DesignerHost.Container, type, prefix);
        }

        /// <summary>
        /// The full name of the tag that follows the given one; empty when there is none.
        /// </summary>
        protected string GetNextDataConnectionString(string dataConnection)
        {
            IDataItemBase next = ServiceContainerCF.GetService<IOpcClientServiceIde>().GetNextDataItem(dataConnection);
            return next == null ? string.Empty : next.FullName;
        }

        /// <summary>
        /// Makes the actions of the given type available to the document's objects.
        /// </summary>
        protected void AddActionType(Type actionType)
        {
            ServiceContainerCF.GetService<IActionService>().AddActionType(actionType);
        }

        protected virtual object GetView(ViewTechnology technology)
        {
            if (designerView == null)
            {
                designerView = (Control)Activator.CreateInstance(designerViewType);
                var view = designerView as IDesignerView;
                if (view != null)
                {
                    view.Designer = this;
                }
            }

            return designerView;
        }

        public void SelectObject(object objectToSelect)
        {
            SelectObjects(new[] { objectToSelect });
        }

        public void SelectObjects(ICollection selectedObjects)
        {
            if (selectionService != null)
            {
                selectionService.SetSelectedComponents(selectedObjects, SelectionTypes.Replace);
            }
        }

        /// <summary>
        /// Adapts the document to another terminal; returns what changed, empty when nothing did.
        /// </summary>
        public virtual string TerminalChanged(ITerminal oldTerminal, ITerminal newTerminal)
        {
            return string.Empty;
        }

        /// <summary>
        /// A picture of the designer view, of the given size.
        /// </summary>
        public Image CreateThumbnail(int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            var view = DesignerView;
            if (view != null)
            {
                view.DrawToBitmap(bitmap, new Rectangle(0, 0, width, height));
            }

            return bitmap;
        }

        protected virtual void LoadCompleted()
        {
        }

        protected virtual void LoadViewCompleted()
        {
        }

        protected virtual void SelectionChanged()
        {
        }

        protected virtual void DesignerSaved(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called before the document is saved.
        /// </summary>
        protected virtual void SavingDesigner(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called before a component is removed from the document.
        /// </summary>
        protected virtual void ComponentRemoving(object sender, ComponentEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (designerHost != null)
                {
                    designerHost.LoadComplete -= OnLoadComplete;
                    designerHost.LoadViewComplete -= OnLoadViewComplete;
                    designerHost.DesignerSaved -= DesignerSaved;
                    designerHost.SavingDesigner -= SavingDesigner;
                }

                var componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (componentChangeService != null)
                {
                    componentChangeService.ComponentRemoving -= ComponentRemoving;
                }

                if (selectionService != null)
                {
                    selectionService.SelectionChanged -= OnSelectionChanged;
                }

                if (designerView != null)
                {
                    designerView.Dispose();
                    designerView = null;
                }
            }

            base.Dispose(disposing);
        }

        private void OnLoadComplete(object sender, EventArgs e)
        {
            LoadCompleted();
        }

        private void OnLoadViewComplete(object sender, EventArgs e)
        {
            LoadViewCompleted();
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            m_CurrentSelection = selectionService.GetSelectedComponents();
            SelectionChanged();
        }

        #endregion

        #region IRootDesigner Members

        ViewTechnology[] IRootDesigner.SupportedTechnologies
        {
            get { return new[] { ViewTechnology.Default }; }
        }

        object IRootDesigner.GetView(ViewTechnology technology)
        {
            return GetView(technology);
        }

        #endregion

        /// <summary>Tells the component change service that a member of the component is about to change.</summary>
        protected void FireComponentChanging(object component, string memberName)
        {
            var componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            componentChangeService?.OnComponentChanging(component, TypeDescriptor.GetProperties(component)[memberName]);
        }

        /// <summary>Tells the component change service that a member of the component has changed.</summary>
        protected void FireComponentChanged(object component, string memberName, object oldValue, object newValue)
        {
            var componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            componentChangeService?.OnComponentChanged(component, TypeDescriptor.GetProperties(component)[memberName], oldValue, newValue);
        }

        /// <summary>Whether no component of the document's container has the name yet.</summary>
        protected bool IsUniqueName(string name)
        {
            return GetNameCreationService().IsUniqueName(GetDesignerHost().Container, name);
        }
    }
}
