using Peldevio.ApplicationFramework.Common.Ide;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// The IDE inspects control assemblies without running them: types and properties come from a
    /// reflection-only load and are cached per assembly and type.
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
    }
}
