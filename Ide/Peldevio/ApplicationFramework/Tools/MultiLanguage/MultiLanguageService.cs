/*
 * Language service that, whenever an instance is built, switches the shared text resources to the
 * English culture; everything else is inherited.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageService : MultiLanguageServiceCF, IMultiLanguageService, IMultiLanguageServiceCF
    {
        public MultiLanguageService()
        {
            // Culture is a static setting, so it changes the texts for every reader, not just this
            // instance.
            Resources.Texts.Texts.Culture = MultiLanguageCFExtension.EnglishCulture;
        }
        
    }

}
