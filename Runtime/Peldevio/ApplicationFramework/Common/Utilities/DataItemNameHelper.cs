using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// static class that consist of name conversion functions about tag.
    /// </summary>
    public static class DataItemNameHelper
    {
        /// <summary>
        /// remove the character string before "." from tag name.
        /// </summary>
        /// <param name="dataItemName">tag name</param>
        /// <returns>tag name</returns>
        public static string TrimControllerName(string dataItemName)
        {
            if (string.IsNullOrEmpty(dataItemName))
                return dataItemName;

            int i = dataItemName.IndexOf(@".");
            if (i < 0)
                return dataItemName;

            int index = i + 1;
            return dataItemName.Substring(index, dataItemName.Length - index);
        }

        public static string GetTagNameWithoutRootPrefix(string tagFullName)
        {
            if (tagFullName == null)
                return null;
            return tagFullName.Replace("[.]", string.Empty);
        }

        public static string GetTagNameWithRootPrefix(string tagName)
        {
            return "[.]" + tagName;
        }
    }
}
