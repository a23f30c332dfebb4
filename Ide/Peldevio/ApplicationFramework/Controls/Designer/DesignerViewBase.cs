using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Core.Api.Service;
using Core.Controls.Api.Attributes;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>
    /// The view of a tool's document, created by its root designer (<see cref="DesignerBase"/>);
    /// derived views build their content in <see cref="InitializeView"/>, once the designer is known.
    /// </summary>
    public class DesignerViewBase : UserControl, IDesignerView, IDesignerViewUI
    {
        private IDesignerBase designer;
        private readonly BindingSource designerBindingSource = new BindingSource();

        #region Properties

        public IDesignerBase Designer
        {
            get { return designer; }
            set
            {
                designer = value;
                if (designer != null)
                {
                    InitializeView();
                }
            }
        }

        protected DesignerBase RootDesigner
        {
            get { return designer as DesignerBase; }
        }

        /// <summary>
        /// The root designer, as <see cref="RootDesigner"/> (the name some views use).
        /// </summary>
        protected DesignerBase DesignerBase
        {
            get { return RootDesigner; }
        }

        protected IPeldevioDesignerHost DesignerHost
        {
            get { return designer != null ? designer.DesignerHost : null; }
        }

        protected virtual bool SupportsSettings
        {
            get { return false; }
        }

        public BitmapSource DesignerBitmap { get; set; }

        /// <summary>
        /// The binding source over the designer's items, which the view's grid binds.
        /// </summary>
        protected BindingSource DesignerBindingSource
        {
            get { return designerBindingSource; }
        }

        #endregion

        #region Methods

        protected virtual void InitializeView()
        {
        }

        /// <summary>
        /// Sets up a new document; false when it could not be set up.
        /// </summary>
        protected virtual bool InitNewDesigner()
        {
            return true;
        }

        protected virtual bool ShowSettings()
        {
            return false;
        }

        /// <summary>
        /// Enables or disables the view's child controls.
        /// </summary>
        protected void EnableControls(bool enable)
        {
            foreach (Control control in Controls)
            {
                control.Enabled = enable;
            }
        }

        /// <summary>
        /// Shows the properties of the document's root component in a dialog with the given title
        /// (the component's name when null).
        /// </summary>
        protected void ShowPropertySettings(string title)
        {
            var root = DesignerHost != null ? DesignerHost.RootComponent : null;
            if (root == null)
            {
                return;
            }

            using (var form = new Form())
            using (var propertyGrid = new System.Windows.Forms.PropertyGrid { Dock = DockStyle.Fill, SelectedObject = root })
            {
                form.Text = title ?? (root.Site != null ? root.Site.Name : string.Empty);
                form.StartPosition = FormStartPosition.CenterParent;
                form.Controls.Add(propertyGrid);
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Opens the online help at the given topic.
        /// </summary>
        protected void ShowContextualHelp(string helpID)
        {
            ServiceContainerCF.GetService<IHelpSystemService>().ShowHelp(helpID);
        }

        /// <summary>
        /// Opens the online help of the given part of the view: the topic the view names in its
        /// <see cref="HelpIDAttribute"/>.
        /// </summary>
        protected void ShowContextualHelp(HelpParts helpPart)
        {
            var helpID = (HelpIDAttribute)Attribute.GetCustomAttribute(GetType(), typeof(HelpIDAttribute));
            if (helpID != null)
            {
                ShowContextualHelp(helpID.HelpID);
            }
        }

        /// <summary>
        /// While connected, a property changed on an item of <see cref="DesignerBindingSource"/> is
        /// reported as a change of the document's root component, so the document is marked changed.
        /// </summary>
        protected void ConnectPropertyChangeForActions(bool connect)
        {
            designerBindingSource.ListChanged -= OnDesignerBindingSourceItemChanged;
            if (connect)
            {
                designerBindingSource.ListChanged += OnDesignerBindingSourceItemChanged;
            }
        }

        /// <summary>
        /// Enables the view's controls while the document's root component is security-active (its
        /// IsSecurityActive property), disables them otherwise; a root without it leaves them enabled.
        /// </summary>
        protected void UpdateSecurityActiveState()
        {
            var root = DesignerHost != null ? DesignerHost.RootComponent : null;
            var property = root != null ? TypeDescriptor.GetProperties(root)["IsSecurityActive"] : null;
            EnableControls(property == null || Equals(property.GetValue(root), true));
        }

        /// <summary>
        /// The last item of the list, null when it is empty.
        /// </summary>
        protected object GetLastItem(IEnumerable items)
        {
            object last = null;
            foreach (var item in items)
            {
                last = item;
            }

            return last;
        }

        private void OnDesignerBindingSourceItemChanged(object sender, ListChangedEventArgs e)
        {
            var root = DesignerHost != null ? DesignerHost.RootComponent : null;
            var changeService = root != null && root.Site != null
                ? root.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService
                : null;
            if (e.ListChangedType == ListChangedType.ItemChanged && changeService != null)
            {
                changeService.OnComponentChanged(root, e.PropertyDescriptor, null, null);
            }
        }

        /// <summary>
        /// Selects the object in the designer (its selection service), e.g. the grid's current row.
        /// </summary>
        protected void SelectObject(object objectToSelect)
        {
            if (designer != null)
            {
                designer.SelectObject(objectToSelect);
            }
        }

        protected virtual void Activate()
        {
        }

        protected virtual void Deactivate()
        {
        }

        protected virtual void Close()
        {
        }

        #endregion

        #region IDesignerViewUI Members

        bool IDesignerViewUI.InitNewDesigner()
        {
            return InitNewDesigner();
        }

        bool IDesignerViewUI.SupportsSettings
        {
            get { return SupportsSettings; }
        }

        bool IDesignerViewUI.ShowSettings()
        {
            return ShowSettings();
        }

        void IDesignerViewUI.Activate()
        {
            Activate();
        }

        void IDesignerViewUI.Deactivate()
        {
            Deactivate();
        }

        void IDesignerViewUI.Close()
        {
            Close();
        }

        #endregion

        /// <summary>Marks the designer's document as changed.</summary>
        protected void SetDirty()
        {
            DesignerHost?.SetDirty();
        }
    }
}
