using System.Reflection;
using Core.Api.Service;
using Core.Api.Service.Setup;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// The older designer's import asks the service container for its recipe array helper and its
    /// data item script helper (ControllerConverterManager); the import's converter tool registers both.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ConverterToolServicesTests
    {
        [Fact]
        public void TheConverterToolAnswersTheImportsRecipeArrayAndScriptHelpers()
        {
            ServiceContainerCF.Instance.Clear();
            // The IDE allows lazy services once its tools are up (LazyLoadControlTool).
            var setup = (IServiceContainerSetup)ServiceContainerCF.Instance;
            setup.AllowResolvingLazyRegisteredServices = true;
            try
            {
                var tool = new ConverterTool();
                ((ITool)tool).Owner = ServiceContainerCF.Instance;
                typeof(ConverterTool).GetMethod("RegisterServices", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tool, null);

                var recipeArrays = ServiceContainerCF.GetServiceLazy<IRecipeArrayConverterHelper>().Value;
                var element = new ArrayItemRecipeFileData { ArrayIndex = 0 };
                var importedDouble = new ServiceDouble<IImportDataItemLight>();
                var imported = importedDouble.Service;
                importedDouble.On("Equals", args => ReferenceEquals(args[0], imported)).On("GetHashCode", args => 1);
                recipeArrays.AddRecipeFileDataArray(new[] { element, new ArrayItemRecipeFileData { ArrayIndex = 1 } });
                Assert.False(recipeArrays.IsArrayItem(imported));
                recipeArrays.MapArrayItemToRecipeFileData(imported, element);
                Assert.True(recipeArrays.IsArrayItem(imported));

                // The tool's own converter manager holds the import's WPF log view model, which Mono
                // cannot create; the script helper only reads its log.
                ServiceContainerCF.Instance.RemoveService(typeof(IConverterManager));
                ServiceContainerCF.Instance.AddService(typeof(IConverterManager), new ServiceDouble<IConverterManager>().Service);
                var scriptHelperType = typeof(ConverterTool).Assembly.GetType(
                    "Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers.IGlobalDataItemScriptHelper");
                Assert.NotNull(ServiceContainerCF.Instance.GetService(scriptHelperType));
            }
            finally
            {
                setup.AllowResolvingLazyRegisteredServices = false;
            }
        }
    }
}
