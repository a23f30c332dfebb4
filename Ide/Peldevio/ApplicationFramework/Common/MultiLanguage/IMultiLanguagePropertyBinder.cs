using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// The contract MultiLanguagePropertyBinder implements; the members its callers use.
    /// </summary>
    public interface IMultiLanguagePropertyBinder
    {
        void Bind(object target, string propertyPath = null, bool clearExistingBindings = false);
        void Bind(DependencyObject target, IDesignerResourceItem resourceItem);
        void ResetTextIDBinding(object target, string propertyName);
        void UpdateResourceItems(DependencyObject dependencyObject, string oldScreenName, string oldElementName);
        void UpdateResourceItems(IBindableComponent component, string oldDesignerName, string oldObjectName);
        void ValidateBinding(DependencyObject target, DependencyProperty dependencyProperty);
        IDesignerResourceItem FindIndexedResourceItem(object target, string propertyName, int index);
        IDesignerResourceItem FindIndexedResourceItem(object target, string indexedPropertyName);
        void RemoveResourceItem(IResourceItem resourceItem);
        MultiBinding CloneMultiBinding(MultiBinding multiBinding);
    }
}
