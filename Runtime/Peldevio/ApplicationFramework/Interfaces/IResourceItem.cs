/*
 * Keyed resource with a reference value, a current value and one value per language. It raises
 * property change events, and it sets values by name through SetValue.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IResourceItem : INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        string Key { get; set; }

        object ReferenceValue { get; set; }

        object CurrentValue { get; set; }

        IDictionary<string, object> LanguageValues { get; }

        void SetValue(string name, object value);
        void Update();
    }
}
