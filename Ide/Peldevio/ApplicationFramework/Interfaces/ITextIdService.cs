using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract TextIdService implements; the members it implements explicitly.
    /// </summary>
    public interface ITextIdService
    {
        ITextIDResourceItem CreateTextIDResourceItem();
        IEnumerable<ITextIDResourceItem> TextIDResourceItems { get; }
        ITextIDDesignerResourceItem ChangeToTextID(uint textID, string designerName, string objectName, string propertyName);
        IDesignerResourceItem ChangeFromTextID(string designerName, string objectName, string propertyName, object value);
        ITextIDResourceItem CreateTextIDResourceItemIfNotExist(uint textID, string referenceText);
        bool TextIDResourceItemExists(uint textID);
        void ReplaceAllTextIDs();
        object GetBoundTextResource(System.Windows.DependencyObject dependencyObject, string propertyName);
        event System.EventHandler<System.ComponentModel.ListChangedEventArgs> TextIDResourceItemsChanged;
    }
}
