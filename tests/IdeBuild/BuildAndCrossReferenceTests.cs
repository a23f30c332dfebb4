using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.CliProcess;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.Expressions;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeBuild
{
    // The build's code generation for a screen whose alias instances give it several names
    // (GlobalsGenerator.GenerateScreenInstanceIndexerCode), and the cross reference's query of the
    // tags the project's expressions name.
    [Collection(ServiceContainerCollection.Name)]
    public class BuildAndCrossReferenceTests : IDisposable
    {
        public BuildAndCrossReferenceTests()
        {
            ServiceContainerCF.Instance.Clear();
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void AScreenWithTwoInstancesGetsAnIndexerWithOneAccessorPerInstance()
        {
            var generatorType = typeof(ScriptTagCrossReferenceFinder).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.Build.Screen.Alias.ScreenInstanceIndexerCodeGenerator", true);
            var indexerType = (CodeTypeDeclaration)generatorType.GetMethod("Generate")
                .Invoke(Activator.CreateInstance(generatorType, true), new object[] { "Pumps", new[] { "Left", "Right" } });

            var writer = new StringWriter();
            CodeDomProvider.CreateProvider("CSharp").GenerateCodeFromType(indexerType, writer, new CodeGeneratorOptions());
            string code = writer.ToString();

            Assert.Contains("public class PumpsIndexer : Peldevio.ApplicationFramework.Common.Runtime.Screen.ScreenIndexer<Pumps>", code);
            Assert.Contains("Peldevio.ApplicationFramework.Interfaces.IScreenAdapter Left", code);
            Assert.Contains("return this[\"Right\"];", code);
            Assert.Contains("EditorBrowsableState.Never", code);
        }

        [Fact]
        public void TheTagsOfEveryExpressionAreReferencedUnderTheExpressionFile()
        {
            var encryptionStrategyFactory = new EncryptionStrategyFactory();
            encryptionStrategyFactory.RegisterEncryptionStrategy(new ServiceDouble<ICSharpSerializationEncryptionStrategy>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IEncryptionStrategyFactory), encryptionStrategyFactory);
            var expressions = new ExpressionManager();
            expressions.Expressions.Add(Expression("TAGS.Pump > 0 ? TAGS.Level : 0"));
            expressions.Expressions.Add(Expression("TAGS.Pump * 2"));
            var finderType = typeof(ScriptTagCrossReferenceFinder).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.CrossReference.Finders.TagsInExpressionsCrossReferenceFinder", true);
            // Mono cannot proxy IProjectManager/IOpcClientServiceIde (WPF signatures) that the default
            // constructor looks up; the finder is given the base's constructor without them (the scan uses neither).
            var finder = (ICrossReferenceFinder)FormatterServices.GetUninitializedObject(finderType);
            typeof(ScriptTagCrossReferenceFinder)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IProjectManager), typeof(ILazy<IEncryptionStrategyFactory>), typeof(IOpcClientServiceIde) }, null)
                .Invoke(finder, new object[] { null, ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(), null });
            var found = new Container();

            finder.FindReferences<object, object>(found, expressions, null);

            Assert.Equal(new[] { "TAGS.Pump", "TAGS.Level", "TAGS.Pump" }, found.Items.ConvertAll(item => item.SourceFullName));
            Assert.All(found.Items, item => Assert.Equal("Expression.cs", item.TargetFullName));
        }

        [Fact]
        public void ACompilerErrorLineGivesItsFileLineColumnAndText()
        {
            var serviceType = typeof(ScriptTagCrossReferenceFinder).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.Build.DotNetRunner.DotNetRunnerService", true);
            var service = Activator.CreateInstance(serviceType, new LazyWrapper<ITargetService>(() => null), new LazyWrapper<IProjectExportSettingsService>(() => null),
                new LazyWrapper<IOutputWindowService>(() => null), new ServiceDouble<IIxEnvironmentService>().On("GetDotNetSdkPath", args => "sdk").Service,
                new ServiceDouble<ICliProcessWrapper>().Service, new ServiceDouble<IFileWrapper>().Service, new ServiceDouble<IDirectoryWrapper>().Service);

            // The position stayed in the file name, and a name with "(" gave no error at all.
            var error = (CompilerError)serviceType.GetMethod("GetCompilerError", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(service, new object[] { "Screens/Screen1.cs(12,7): error CS0103: The name 'x' does not exist in the current context" });

            Assert.NotNull(error);
            Assert.Equal(("Screens/Screen1.cs", 12, 7, "CS0103: The name 'x' does not exist in the current context", false),
                (error.FileName, error.Line, error.Column, error.ErrorText, error.IsWarning));
        }

        private static IExpression Expression(string script)
        {
            return new ServiceDouble<IExpression>().On("get_Script", args => script).Service;
        }

        private sealed class Container : ICrossReferenceContainerSignature
        {
            public List<ICrossReferenceItem> Items { get; } = new List<ICrossReferenceItem>();

            public void AddReference(ICrossReferenceItem item) => Items.Add(item);
        }
    }
}
