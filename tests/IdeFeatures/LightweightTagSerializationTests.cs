using System.ComponentModel.Design.Serialization;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcClient.Converters;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The designer writes a lightweight tag as a call of its seven-value constructor, carrying the
    /// values the tag keeps behind its tag interfaces (update rate, data type, always active,
    /// description).
    /// </summary>
    public sealed class LightweightTagSerializationTests
    {
        [Fact]
        public void TagIsWrittenAsItsConstructorWithItsOwnValues()
        {
            var tag = new LightweightTag("Level", "Tags.Tank_Level", 500, BEDATATYPE.DT_REAL4, true, "Tank level", null);

            var descriptor = (InstanceDescriptor)new LightweightTagTypeConverter().ConvertTo(tag, typeof(InstanceDescriptor));

            Assert.Equal(typeof(LightweightTag), descriptor.MemberInfo.DeclaringType);
            Assert.Equal(new object[] { "Level", "Tags.Tank_Level", 500, BEDATATYPE.DT_REAL4, true, "Tank level", null }, descriptor.Arguments);
        }
    }
}
