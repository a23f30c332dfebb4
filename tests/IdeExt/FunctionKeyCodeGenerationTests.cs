using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Component.Api.CodeGeneration;
using Microsoft.CSharp;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.FunctionKey;
using Tests.Extensions;
using Xunit;
using FunctionKeyItem = Peldevio.ApplicationFramework.Controls.FunctionKey.FunctionKey;

namespace Tests.IdeExt
{
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class FunctionKeyCodeGenerationTests
    {
        [Fact]
        public void KeyWithGroupsIsGeneratedIntoTheManagersSecurityExtender_KeyWithoutGroupsIsNot()
        {
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), new ServiceDouble<ISecurityServiceCF>().Service);
            try
            {
                var manager = new FunctionKeyManager();
                var container = new Container();
                var securedKey = new FunctionKeyItem(Keys.F1);
                var openKey = new FunctionKeyItem(Keys.F2);
                container.Add(securedKey, "F1");
                container.Add(openKey, "F2");
                securedKey.SecurityProperties.SecurityGroups = SecurityGroups.Administrators;
                manager.GlobalFunctionKeys.Add(securedKey);
                manager.GlobalFunctionKeys.Add(openKey);

                var type = new CodeTypeDeclaration("FunctionKeys");
                var initializeComponent = new CodeMemberMethod { Name = "InitializeComponent" };
                type.Members.Add(initializeComponent);
                var compileUnit = new ServiceDouble<ICompileUnitGenerator>()
                    .On("get_CodeTypeDeclaration", _ => type)
                    .On("get_CodeObject", _ => manager)
                    .Service;

                var providerType = typeof(FunctionKeyTool).Assembly.GetType("Peldevio.ApplicationFramework.Tools.FunctionKey.FunctionKeyExtenderProvider");
                var provider = (ICodeGeneration)Activator.CreateInstance(providerType, true);
                provider.AddCode(compileUnit, null);

                var code = initializeComponent.Statements.Cast<CodeStatement>().Select(Generate).ToList();
                Assert.Equal("this.SecurityExtender.SetSecurityGroupsRequired(this.F1, SecurityGroups.Administrators);", Assert.Single(code));
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }

        private static string Generate(CodeStatement statement)
        {
            using (var writer = new StringWriter())
            {
                new CSharpCodeProvider().GenerateCodeFromStatement(statement, writer, new CodeGeneratorOptions());
                return writer.ToString().Trim();
            }
        }
    }
}
