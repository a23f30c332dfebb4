using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract TextIdService implements; the members its callers use.
    /// </summary>
    public interface ITextIdService
    {
        ITextIDResourceItem CreateTextIDResourceItem();
        IEnumerable<ITextIDResourceItem> TextIDResourceItems { get; }
        ITextIDDesignerResourceItem ChangeToTextID(uint textID, string designerName, string objectName, string propertyName);
        IDesignerResourceItem ChangeFromTextID(string designerName, string objectName, string propertyName, object value);
    }
}
