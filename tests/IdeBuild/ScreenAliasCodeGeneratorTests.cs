using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeBuild
{
    // The runtime screen's alias members (ScreenAliasInstanceCodeGeneratorCF, called by the CF screen
    // serializer): one notifying property per alias and a GetAliasInstance that raises each change.
    public class ScreenAliasCodeGeneratorTests
    {
        [Fact]
        public void AnAliasOfTheScreenBecomesANotifyingPropertyOfTheRuntimeForm()
        {
            var aliasConfiguration = new AliasConfiguration();
            aliasConfiguration.Definitions.Add(new AliasDefinition { Name = "Speed", DataType = "System.Int32" });
            var screen = new Screen(null) { AliasConfiguration = aliasConfiguration };

            var properties = new System.Collections.Generic.List<string>();
            var methods = new System.Collections.Generic.Dictionary<string, CodeMemberMethod>();
            var helper = new ServiceDouble<ICodeGenerationHelper>()
                .On("AddNotificationPropertyWithBackingField", args => { properties.Add(((Type)args[0]).Name + " " + args[1]); return null; })
                .On("AddMethod", args => methods[(string)args[1]] = new CodeMemberMethod { Name = (string)args[1] });
            var compileUnit = new ServiceDouble<ICompileUnitGenerator>()
                .On("get_CodeObject", args => new Form())
                .On("CreateCodeGenerationHelper", args => helper.Service);
            var rootDesigner = new ServiceDouble<IRootDesigner>().On("get_Component", args => screen);
            var designerHost = new ServiceDouble<IPeldevioDesignerHost>().On("get_RootDesigner", args => rootDesigner.Service);
            var services = new ServiceDouble<IServiceProvider>().On("GetService", args => designerHost.Service);

            var generatorType = typeof(Screen).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.Build.Screen.Alias.ScreenAliasInstanceCodeGeneratorCF", true);
            generatorType.GetMethod("GenerateCode").Invoke(Activator.CreateInstance(generatorType, true),
                new object[] { compileUnit.Service, new ServiceDouble<IDesignerSerializationManager>().Service, services.Service });

            Assert.Equal(new[] { "Int32 Speed" }, properties);
            Assert.Contains("GetAllAliasInstances", methods.Keys);
            var writer = new StringWriter();
            CodeDomProvider.CreateProvider("CSharp").GenerateCodeFromStatement(methods["GetAliasInstance"].Statements[0], writer, new CodeGeneratorOptions());
            Assert.Equal("this.OnNotifyPropertyChanged(\"Speed\");", writer.ToString().Trim());
        }
    }
}
