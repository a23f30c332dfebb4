/*
 * Binds a target's named property to a source string through a value converter, and clears that
 * binding again.
 */
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBindingStrategy
    {
        #region methods
        object BindDataItem(object target, string propertyName, string source, IValueConverter converter);
        void ClearBinding(object target, string propertyName);
        #endregion
    }
}
