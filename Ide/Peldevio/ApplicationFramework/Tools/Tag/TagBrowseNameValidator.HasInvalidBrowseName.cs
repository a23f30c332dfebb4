using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Tag
{
    internal sealed partial class TagBrowseNameValidator
    {
        /// <summary>
        /// A test tag is published under its name, so the name is its browse name.
        /// </summary>
        private bool HasInvalidBrowseName(IDataItem dataItem)
        {
            return !HasValidBrowseName(dataItem.Name);
        }
    }
}
