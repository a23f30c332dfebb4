using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.Interfaces;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// The IDE inspects control assemblies without running them: types and properties come from a
    /// reflection-only load and are cached per assembly and type. Keyboard layout files say which
    /// layouts run on a 64-bit system.
    /// </summary>
    public sealed class ReflectionOnlyHelperTests
    {
        [Fact]
        public void GetProperty_ReadsTheReflectionOnlyTypeAndCachesTheProperty()
        {
            var assemblyPath = typeof(log4net.Core.Level).Assembly.Location;

            var type = ReflectionOnlyHelper.GetType("log4net.Core.Level", assemblyPath);
            var property = ReflectionOnlyHelper.GetProperty("log4net.Core.Level", assemblyPath, "Name");

            Assert.True(type.Assembly.ReflectionOnly);
            Assert.Equal("Name", property.Name);
            Assert.Same(property, ReflectionOnlyHelper.GetProperty("log4net.Core.Level", assemblyPath, "Name"));
        }

        [Fact]
        public void ParseFile_ReadsSupports64BitOs()
        {
            XNamespace ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            var file = Path.Combine(Path.GetTempPath(), "ide-screen-layout-64.xml");
            new XDocument(new XElement(ns + "Keyboard", new XAttribute("Supports64BitOs", "True"))).Save(file);

            IKeyboardLayoutInfo layout = KeyboardLayoutInfo.ParseFile(file);

            Assert.True(layout.Supports64BitOs);
            Assert.False(layout.Ce6Only);
        }
    }
}
