using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Expressions;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Tests.CoreParts;
using Xunit;

namespace Tests.Tools1.Generated
{
    /// <summary>
    /// The project's Expressions root as the designer generates it: one public method per expression.
    /// </summary>
    public class Expressions : ExpressionManager
    {
        public VariantValue TimesTen(VariantValue value)
        {
            return new VariantValue(value.Int * 10);
        }
    }

    /// <summary>
    /// The generated Globals' part in this: it is the running project's GlobalsBase.
    /// </summary>
    public class Globals : GlobalsBase
    {
        public Globals(IToolManager toolManager) : base(toolManager)
        {
            Instance = this;
        }
    }
}

namespace Tests.Tools1
{
    [Collection(ServiceContainerCollection.Name)]
    public class LanguageAndExpressionTests
    {
        [Fact]
        public void AScreenGetsTheTextOfItsLanguageForATextIdAndItsDefaultForWhatHasNoText()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(MultiLanguageToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            // With no language chosen the runtime's texts are English; text IDs come from the mapping file beside the program.
            var mappingFile = Path.Combine(PeldevioApplication.StartupPath, "TextIdMapping.en.csv");
            File.WriteAllText(mappingFile, "Key,en\r\n101,Start pump\r\n102,\r\n", Encoding.UTF8);
            try
            {
                var resources = new MultiLanguageResourceManager(typeof(LanguageAndExpressionTests));

                Assert.Equal("Start pump", resources.GetText(101u, "Pump"));
                Assert.Equal("Stop", resources.GetText(999u, "Stop"));
                Assert.Equal("Settings", resources.GetText("LanguageAndExpressionTests.m_Button.Text", "Settings"));
            }
            finally
            {
                File.Delete(mappingFile);
            }
        }

        [Fact]
        public void ABindingShowsTheTagValueThroughTheProjectsExpressionAndUnchangedForAnExpressionThatIsMissing()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool))));
            toolManager.LoadTools();
            toolManager.Start();
            ServiceContainerCF.GetService<IRootComponentServiceSetup>().LoadConfig("Tests.Tools1.Generated", new[] { "Expressions" });
            new Generated.Globals(toolManager);
            var tagValue = new VariantValue((short)4) { Quality = DataQuality.Uncertain };

            var shown = (VariantValue)((IValueConverterCF)new VariantValueConverterCF("TimesTen")).Convert(tagValue, typeof(VariantValue), null, CultureInfo.InvariantCulture);
            var unchanged = (VariantValue)((IValueConverterCF)new VariantValueConverterCF("NoSuchExpression")).Convert(tagValue, typeof(VariantValue), null, CultureInfo.InvariantCulture);

            Assert.Equal(40, shown.Int);
            Assert.Equal(DataQuality.Uncertain, shown.Quality);
            Assert.Equal(4, unchanged.Int);
        }

        [Fact]
        public void AnItemWithoutAReferenceTextKeepsTheTextSetAsItsCurrentValue()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(MultiLanguageToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            IResourceItem item = new ResourceItem("Pump.Text");

            item.CurrentValue = "Start pump";

            Assert.Equal("Start pump", item.ReferenceValue);
            Assert.Equal("Start pump", item.CurrentValue);
        }

        [Fact]
        public void AKeyboardThatNeedsComplexScriptShapingClearsTheDisableValueAndOneThatDoesNotSetsIt()
        {
            var helper = typeof(MultiLanguageServiceCF).Assembly.GetType("Peldevio.ApplicationFramework.Tools.MultiLanguage.UniscribeHelperCF");
            var update = helper.GetMethod("UpdateRegistry", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(UniscribeModes), typeof(int) }, null);
            Func<UniscribeModes, int, Tuple<bool, int>> written = (mode, disableUniscribe) =>
            {
                var response = update.Invoke(null, new object[] { mode, disableUniscribe });
                return Tuple.Create((bool)response.GetType().GetProperty("SetRegistryRequired").GetValue(response), (int)response.GetType().GetProperty("RegistryValue").GetValue(response));
            };

            Assert.Equal(Tuple.Create(true, 0), written(UniscribeModes.NeedsUniscribe, 1));
            Assert.Equal(Tuple.Create(true, 1), written(UniscribeModes.NotNeedsUniscribe, 0));
            Assert.False(written(UniscribeModes.NeedsUniscribe, 0).Item1);
        }
    }
}
