/*
 * Validates ILanguageInfo edits so an Index value cannot repeat one already in the list, while
 * every other property passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class LanguageInfoValidator : PropertyValidator<ILanguageInfo>
    {
        internal const string IndexProperty = "Index";

        protected bool IsUniqueIndex(int newValue, IList<ILanguageInfo> items)
        {
            // With indexes {0, 1, 2}, a new value of 1 gives false and 3 gives true; an empty list
            // always gives true.
            return items.Select(item => item.Index).Contains(newValue) == false;
        }

        protected override bool IsValid(ILanguageInfo sender, string propertyName, object propertyValue, IList<ILanguageInfo> items)
        {
            if (propertyName == LanguageInfoValidator.IndexProperty)
            {
                // The cast unboxes, so a property value that is not a boxed int throws
                // InvalidCastException.
                return this.IsUniqueIndex((int)propertyValue, items);
            }

            return true;
        }
    }

}
