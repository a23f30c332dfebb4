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

            var type = new CodeTypeDeclaration("Screen1");
            var compileUnit = new CompileUnitGenerator("Project1", type, new Form());
            var rootDesigner = new ServiceDouble<IRootDesigner>().On("get_Component", args => screen);
            var designerHost = new ServiceDouble<IPeldevioDesignerHost>().On("get_RootDesigner", args => rootDesigner.Service);
            var services = new ServiceDouble<IServiceProvider>().On("GetService", args => designerHost.Service);

            var generatorType = typeof(Screen).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.Build.Screen.Alias.ScreenAliasInstanceCodeGeneratorCF", true);
            generatorType.GetMethod("GenerateCode").Invoke(Activator.CreateInstance(generatorType, true),
                new object[] { compileUnit, new ServiceDouble<IDesignerSerializationManager>().Service, services.Service });

            var writer = new StringWriter();
            CodeDomProvider.CreateProvider("CSharp").GenerateCodeFromType(type, writer, new CodeGeneratorOptions());
            string code = writer.ToString();
            Assert.Contains("public int Speed", code);
            Assert.Contains("this.FirePropertyChanged(\"Speed\");", code);
            Assert.Contains("GetAllAliasInstances()", code);
            Assert.Contains("this.OnNotifyPropertyChanged(\"Speed\");", code);
        }
    }
}
