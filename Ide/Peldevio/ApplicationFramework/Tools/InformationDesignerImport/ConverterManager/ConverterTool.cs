/*
 * Registers the services that the Information Designer import converters resolve from this tool:
 * the converter API and manager, conversion and naming helpers, a file-open dialog, a global data
 * item script helper and a recipe array converter helper. Each registration hands over a factory,
 * so no instance exists until something asks for that interface.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    [PeldevioTool]
    public class ConverterTool : ToolBaseIde
    {
        /// <summary>
        /// The base services are registered first; each conversion service is created lazily, on
        /// first request.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterServiceLazy<IConverterApiService>(() => new ConverterApiService());
            // The type is qualified through Private because, inside this namespace, a bare
            // ConverterManager would resolve to the namespace rather than the class.
            RegisterServiceLazy<IConverterManager>(() => new ConverterManager.Private.ConverterManager());
            RegisterServiceLazy<IConversionHelperService>(() => new ConversionHelperService());
            RegisterServiceLazy<IOpenFileDialogService>(() => new OpenFileDialogService());
            RegisterServiceLazy<INameCreationHelperService>(() => new NameCreationHelperService());
            RegisterServiceLazy<IGlobalDataItemScriptHelper>(() => new GlobalDataItemScriptHelper());
            // The general-import variant is the one bound to IRecipeArrayConverterHelper, so
            // recipe arrays here are converted by it.
            RegisterServiceLazy<IRecipeArrayConverterHelper>(() => new GeneralImportRecipeArrayConverterHelper());
        }
    }
}
