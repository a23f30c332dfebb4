using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using Core.Component.Api.CodeGeneration;
using Microsoft.CSharp;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeProject
{
    // The build's code for the OPC UA server's tag exposure: the designer loader hands the
    // exposure provider each designer's compile unit, and the provider writes the runtime type
    // that tells which tags the server exposes. (A project item double cannot stand here: its
    // contract names WPF types, so the server's settings are the defaults of a project without
    // its settings item.)
    public class ExposureCodeGenerationTests
    {
        [Fact]
        public void OnlyTheExposureDesignerGetsTheTypeAndWithoutServerSettingsItExposesNoTag()
        {
            var finder = new ServiceDouble<IProjectItemFinder>().On("GetProjectItems", _ => new List<IDesignerProjectItem>()).Service;
            var serverService = new ServiceDouble<IOpcUaServerServiceIde>().On("IsOpcUaServerEnabledInProject", _ => true).Service;
            ICodeGeneration provider = new ExposureExtenderProvider(new Dictionary<IGlobalDataItem, bool>(), new LazyWrapper<ITagChangedNotificationServiceCF>(() => null),
                new LazyWrapper<IProjectItemFinder>(() => finder), new LazyWrapper<IOpcUaServerServiceIde>(() => serverService));

            var screen = new CompileUnitGenerator("Peldevio.ApplicationFramework.Generated", new CodeTypeDeclaration("Screen1"), null);
            provider.AddCode(screen, Host("Screen1"));
            var exposure = new CompileUnitGenerator("Peldevio.ApplicationFramework.Generated", new CodeTypeDeclaration("ExposureExtenderProvider"), null);
            provider.AddCode(exposure, Host("ExposureExtenderProvider"));

            Assert.Single(screen.Namespace.Types);
            string code = Code(exposure.CodeCompileUnit);
            Assert.Contains("class ExposureExtenderProvider : Peldevio.ApplicationFramework.Interfaces.ITagExposure", code);
            Assert.Matches(@"public bool GetIsExposed\(Peldevio\.ApplicationFramework\.Interfaces\.Tag\.IBasicTag tag\)\s*\{\s*return false;\s*\}", code);
        }

        private static IDesignerHost Host(string rootComponentClassName)
        {
            return new ServiceDouble<IDesignerHost>().On("get_RootComponentClassName", _ => rootComponentClassName).Service;
        }

        private static string Code(CodeCompileUnit compileUnit)
        {
            var code = new StringWriter();
            new CSharpCodeProvider().GenerateCodeFromCompileUnit(compileUnit, code, new CodeGeneratorOptions { BracingStyle = "C" });
            return code.ToString();
        }
    }
}
