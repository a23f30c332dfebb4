/*
 * Gives a lightweight component the two members that Windows Forms data binding needs, a binding
 * context and a bindings collection. Both are created on first access, so an object that is never
 * bound allocates neither. The collection is a DynamicControlBindingsCollection tied to this
 * object. The explicit IBindableComponent members forward to the virtual properties, so overrides
 * apply through either path. Disposing with disposing true first clears bindings through the
 * property binder looked up for this object.
 */
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Data
{
    public class BindableObject : LightComponent, IBindableComponent
    {
        private BindingContext m_BindingContext;
        private DynamicControlBindingsCollection m_DataBindings;

        protected virtual BindingContext BindingContext
        {
            get
            {
                if (m_BindingContext == null)
                    m_BindingContext = new BindingContext();

                return m_BindingContext;
            }
            set { m_BindingContext = value; }
        }
        
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public virtual ControlBindingsCollection DataBindings
        {
            get
            {
                if (m_DataBindings == null)
                    m_DataBindings = new DynamicControlBindingsCollection(this);

                return m_DataBindings;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ClearAllBindings();

            base.Dispose(disposing);
        }

        protected virtual void ClearAllBindings()
        {
            var dataBindable = PropertyBinderFactoryCF.GetPropertyBinder(this);
            // No binder for this object means there is nothing to clear.
            if (dataBindable == null)
                return;

            dataBindable.ClearAllBindings(this);
        }

        #region IBindableComponent
        BindingContext IBindableComponent.BindingContext
        {
            get { return BindingContext; }
            set { BindingContext = value; }
        }

        ControlBindingsCollection IBindableComponent.DataBindings
        {
            get { return DataBindings; }
        }
        #endregion
    }
}
