using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// The recipe import dialog's legacy import (an older designer's recipe file, one per runtime
    /// recipe): each line of the file becomes a recipe item, an array line one item per element, and
    /// the file's values become the runtime recipe named after the file. The project item side (the
    /// recipe designer the import adds) names WPF types Mono cannot load, so the converter's parse
    /// and item steps are run here as its folder import runs them.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class LegacyRecipeImportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "LegacyRecipeImportTests" + Guid.NewGuid().ToString("N"));
        private readonly List<string> log = new List<string>();

        public LegacyRecipeImportTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(folder, true);
        }

        private object CreateConverter()
        {
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IGlobalReferenceService), new GlobalReferenceTool());
            INameCreationService names = new NameCreationService();
            ServiceContainerCF.Instance.AddService(typeof(INameCreationService), names);
            var pollGroups = new BindingList<IPollGroup>();
            for (int i = 1; i <= 5; i++)
            {
                pollGroups.Add(new PollGroup { Name = "PollGroup" + i });
            }

            var globalController = new ServiceDouble<IGlobalController>().On("get_PollGroups", args => pollGroups).Service;
            var controllers = new ExtendedBindingList<IDataSourceContainer> { new ServiceDouble<IDataSourceContainer>().Service };
            var opcClient = new ServiceDouble<IOpcClientServiceIde>()
                .On("get_GlobalController", args => globalController)
                .On("get_Controllers", args => controllers).Service;

            Assembly ide = typeof(RecipeConverterBase).Assembly;
            var creator = (IRecipeFileDataCreator)Activator.CreateInstance(
                ide.GetType("Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeFileDataCreator", true),
                new object[] { new LazyWrapper<INameCreationService>(() => names) });
            var arrays = (IRecipeArrayConverterHelper)Activator.CreateInstance(
                ide.GetType("Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays.IxDesignerRecipeArrayConverterHelper", true), true);
            // The converter's base holds the project commands (which name WPF types) for the
            // recipe designer it adds; the parse and item steps don't use them, so the converter is
            // set up here with the fields its constructors set.
            Type converterType = ide.GetType("Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.IxDesignerRecipeConverter", true);
            object converter = FormatterServices.GetUninitializedObject(converterType);
            var result = new RecipeConverterResult();
            Set(typeof(RecipeConverterBase), converter, "m_RecipeConverterResult", result);
            Set(typeof(RecipeConverterBase), converter, "m_NameCreationService", ServiceContainerCF.GetServiceLazy<INameCreationService>());
            Set(typeof(RecipeConverterBase), converter, "m_SupportedFileExtension", RecipeConverterHelper.GetListOfSupportedFileExtensionsForLegacyImport());
            Set(typeof(ImportRecipeConverterBase), converter, "recipeFileDataCreator", new LazyWrapper<IRecipeFileDataCreator>(() => creator));
            Set(converterType, converter, "_OPCGtEnabled", false);
            Set(converterType, converter, "_opcClientService", new LazyWrapper<IOpcClientServiceIde>(() => opcClient));
            Set(converterType, converter, "_nameCreationService", new LazyWrapper<INameCreationService>(() => names));
            Set(converterType, converter, "_pollGroups", pollGroups.ToList());
            Set(converterType, converter, "_recipeArrayConverterHelperLazy", new LazyWrapper<IRecipeArrayConverterHelper>(() => arrays));
            result.OnWriteLogEvent += (message, level) => log.Add(message);
            return converter;
        }

        private static void Set(Type type, object target, string field, object value)
        {
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        private static RecipeParsedResult Parse(object converter, string file)
        {
            return (RecipeParsedResult)typeof(ImportRecipeConverterBase).GetMethod("ParseFile", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(converter, new object[] { file, RecipeConverterFileSeparator.Utailor });
        }

        private string WriteFile(string name, params string[] lines)
        {
            string file = Path.Combine(folder, name + RecipeConverterFileExtensions.UTailor);
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void EachLineBecomesARecipeItemAndTheFileTheRuntimeRecipeOfItsValues()
        {
            object converter = CreateConverter();
            string file = WriteFile("Bread",
                "D100:M,SingleConstant,1200,1",
                "D200,AR,5,3",
                ",,6,",
                ",,7,",
                "END");

            RecipeParsedResult parsed = Parse(converter, file);

            Assert.True(parsed.IsSuccessParsed);
            Assert.Equal("Bread", parsed.FileNameWithoutExtension);
            RecipeFileData[] items = parsed.ListOfParsedRecipeItems;
            Assert.Equal(new[] { "RecipeItem1", "RecipeItem2", "RecipeItem3", "RecipeItem4" }, items.Select(i => i.RecipeItemName).ToArray());
            Assert.Equal("D100", items[0].TagAddress);
            Assert.Equal((int)IndexForPollGroup.Normal, items[0].PollGroup);
            Assert.Equal("Controller1", items[0].ControllerName);
            Assert.Equal(new[] { 0, 1, 2 }, items.Skip(1).Cast<ArrayItemRecipeFileData>().Select(i => i.ArrayIndex).ToArray());
            Assert.Equal(new[] { "D200", "D200", "D200" }, items.Skip(1).Select(i => i.OriginalAddress).ToArray());

            var recipe = new Recipe();
            typeof(ImportRecipeConverterBase).GetMethod("CreateRecipeItem", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(converter, new object[] { recipe, parsed.FileNameWithoutExtension, items });

            Assert.Contains("Bread", recipe.FieldNames);
            Assert.Equal(new object[] { (short)1200, (short)5, (short)6, (short)7 },
                recipe.RecipeItems.Cast<IRecipeItem>().Select(item => item.GetRuntimeData("Bread")).ToArray());
            Assert.Empty(log);
        }

        [Fact]
        public void AFileWithoutItsEndLineOrWithABrokenArrayIsNotImported()
        {
            object converter = CreateConverter();

            Assert.False(Parse(converter, WriteFile("NoEnd", "D100,SingleConstant,1,1")).IsSuccessParsed);
            Assert.Contains(log, message => message.StartsWith("FieldIsNotEND") && message.Contains("NoEnd"));

            log.Clear();
            RecipeParsedResult parsed = Parse(converter, WriteFile("ShortArray", "D100,SingleConstant,1,1", "D200,AR,5,3", ",,6,", "END"));
            Assert.Equal(new[] { "RecipeItem1" }, parsed.ListOfParsedRecipeItems.Select(i => i.RecipeItemName).ToArray());
            Assert.Contains(log, message => message.StartsWith("InvalidRecipeArraySize"));
        }

        [Fact]
        public void AnArrayWhoseFirstTagHasNoAddressIsRefusedNamingItsFile()
        {
            var arrays = (IRecipeArrayConverterHelper)Activator.CreateInstance(typeof(RecipeConverterBase).Assembly.GetType(
                "Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays.IxDesignerRecipeArrayConverterHelper", true), true);
            var first = new ArrayItemRecipeFileData { ArrayIndex = 0, OriginalRecipeValue = "5", RecipeFileName = "Bread" };
            arrays.AddRecipeFileDataArray(new[] { first });

            var (success, errorDescription) = arrays.UpdateRecipeArrayTagAddress(first,
                new ServiceDouble<IDataItem>().Service, new ServiceDouble<IDataSourceContainer>().Service);

            Assert.False(success);
            Assert.Contains("Bread", errorDescription);
        }
    }
}
