/*
 * Tool named MultiLanguageTool that builds one MultiLanguageService and registers that same
 * instance under both language-service interfaces, so a lookup by either interface yields the same
 * object.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageTool : ToolBase
    {
        protected override void Init()
        {
            // Set before base.Init so the base initialisation already sees the name.
            base.Name = "MultiLanguageTool";
            base.Init();
        }
        protected override void RegisterServices()
        {
            MultiLanguageService multiLanguageService = new MultiLanguageService();
            base.RegisterServices();
            base.RegisterService<IMultiLanguageServiceCF>(multiLanguageService);
            base.RegisterService<IMultiLanguageService>(multiLanguageService);
        }
    }
    
}
