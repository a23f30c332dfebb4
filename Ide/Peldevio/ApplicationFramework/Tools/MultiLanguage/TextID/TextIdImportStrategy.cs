/*
 * Import strategy for text ID resources. The constructor sets the base so that imports add no
 * languages but do create rows missing from the target. Each new resource item's key is parsed as
 * an unsigned 32-bit text ID, and the item is then added to the server's text ID collection.
 */
using System;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID
{
    public class TextIDImportStrategy : MultiLanguageImportKeyStrategy
    {
        public TextIDImportStrategy(IMultiLanguageServiceIde multiLanguageServiceIde) : base(multiLanguageServiceIde)
        {
            m_AddLanguage = false;
            m_CreateNonExistingRows = true;
        }

        protected override void CreateNewResourceItem(IResourceItem resourceItem)
        {
            var textIdResourceItem = (ITextIDResourceItem) resourceItem;
            try
            {
                // For example, key "42" gives TextID 42, while "abc" raises a FormatException.
                textIdResourceItem.TextID = Convert.ToUInt32(textIdResourceItem.Key);
            }
            catch (FormatException)
            {
                // The exception is rethrown with a localized message that names the failing key.
                throw new FormatException(string.Format(TextsIde.FailedToConvertValueForKeyToInt, textIdResourceItem.Key));
            }
            
            m_MultiLanguageService.MultiLanguageServer.TextIDResourceItems.Add(resourceItem);
        }
    }
}
