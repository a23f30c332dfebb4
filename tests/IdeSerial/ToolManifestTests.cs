using System;
using System.Collections;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Xunit;

namespace Tests.IdeSerial
{
    // The tools manifest the IDE's build writes (its ToolManifestWriter), read back by the runtime's tool reader
    // (XmlToolInfoReader, which reads Modules.cfgtool the same way): FileName is the module, ObjectTypeName the type.
    public class ToolManifestTests
    {
        [Fact]
        public void TheRuntimesToolReaderReadsTheModuleAndTheTypeTheIdeWrote()
        {
            var runtime = typeof(INativeAPI).Assembly;
            var toolType = runtime.GetType("Peldevio.ApplicationFramework.Tools.Leds.LedToolCF", true);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-Tools.xml");
            try
            {
                var writer = Activator.CreateInstance(typeof(IProjectDocument).Assembly.GetType("ToolManifestWriter", true), true);
                writer.GetType().GetMethod("WriteManifest").Invoke(writer, new object[] { path, new[] { toolType } });

                var readerContract = runtime.GetType("IDescriptorReader", true);
                var reader = Activator.CreateInstance(runtime.GetType("XmlToolInfoReader", true), true);
                var tool = ((IEnumerable)readerContract.GetMethod("ParseDescriptors", new[] { typeof(string) }).Invoke(reader, new object[] { path })).Cast<object>().Single();
                var descriptor = runtime.GetType("IDescriptor", true);

                Assert.Equal("Runtime.dll", descriptor.GetProperty("Name").GetValue(tool));
                Assert.Equal(toolType.FullName, descriptor.GetProperty("Value").GetValue(tool));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
