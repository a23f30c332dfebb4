using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.CachedDataItem
{
    /// <summary>
    /// Reads and writes tags by name for users outside the screens, keeping them active while
    /// their lifetime context needs them.
    /// </summary>
    public interface ICachedDataItemService
    {
        VariantValue GetTagValue(string tagName, ILifetimeContext context);

        IDictionary<string, VariantValue> GetTagValues(IEnumerable<string> tagNames, ILifetimeContext context);

        void SetTagValue(string tagName, VariantValue value, ILifetimeContext context);

        void SetTagValues(IDictionary<string, VariantValue> values, ILifetimeContext context);

        IDataItemProxy GetTag(string tagPath, ILifetimeContext context);

        IDictionary<string, IDataItemProxy> GetTags(IEnumerable<string> tagPaths, ILifetimeContext context);

        IEnumerable<string> GetAllTagNames();

        bool Exists(string tagPath);
    }
}
