using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Xunit;

namespace Tests.IdeSerial
{
    // Converting a project file of an older version through the chain the IDE runs when it opens
    // one: the conversion pipeline over the registered converters (ConvertersProvider).
    public class OlderProjectFileConversionTests
    {
        private const string Conversion = "Peldevio.ApplicationFramework.Tools.Serialization.Conversion.";

        private static Type IdeType(string name) => typeof(IProjectDocument).Assembly.GetType(name, true);

        private static object Lazy(string typeName, object value)
        {
            var type = IdeType(Conversion + typeName);
            var factory = Expression.Lambda(typeof(Func<>).MakeGenericType(type), Expression.Constant(value, type)).Compile();
            return Activator.CreateInstance(typeof(LazyWrapper<>).MakeGenericType(type), factory);
        }

        [Fact]
        public void AProjectFileGetsTheConvertersNewerThanItsLastConversion()
        {
            string obsoleteFeature = Md5Helper.CalculateMd5Hash(Guid.Parse("B82C0525-35D4-4034-BD98-7483803C838F").ToString());
            var xml = XDocument.Parse(
                "<FrontEndProject><Project ConversionKey=\"304\" /><FeatureDependencies>" +
                "<Feature Md5Hash=\"" + obsoleteFeature + "\" /><Feature Md5Hash=\"kept\" /></FeatureDependencies></FrontEndProject>");
            var document = (IProjectDocument)Activator.CreateInstance(
                IdeType("Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectDocument"), xml, Path.Combine(Path.GetTempPath(), "project.neoproj"));
            var pipeline = Activator.CreateInstance(IdeType(Conversion + "Pipeline.ConversionPipeline"),
                Lazy("Pipeline.Interfaces.IConvertersProvider", Activator.CreateInstance(IdeType(Conversion + "Pipeline.ConvertersProvider"))),
                Lazy("Interfaces.IProjectConversionReferenceHelper", null),
                Lazy("Interfaces.IDesignerConversionService", null),
                Lazy("Interfaces.IDocumentIoHelper", null));

            var converted = (bool)IdeType(Conversion + "Pipeline.Interfaces.IConversionPipeline")
                .GetMethod("RunFromProjectDocument").Invoke(pipeline, new object[] { document });

            // Only the step after key 304 runs: it drops the obsolete feature requirement.
            Assert.True(converted);
            Assert.Equal(new[] { "kept" }, xml.Descendants("Feature").Select(f => (string)f.Attribute("Md5Hash")));
        }
    }
}
