using System.ComponentModel.Design.Serialization;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The designer writes a tag into the project's code as the constructor call its type converter
    /// describes; the runtime builds the tag by running that call. The tag the runtime gets back holds
    /// every setting the designer's tag had.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class TagSerializationTests
    {
        [Fact]
        public void TheRuntimeBuildsTheTagTheDesignerWrote()
        {
            var designed = new GlobalDataItem("Tank_Level", BEDATATYPE.DT_REAL4, 2, 1.5, 0.25, 3, true, "", AccessRights.Read,
                "Slow", true, true, BEDATATYPE.DT_REAL8, "Level in the tank", 4, "Tank_Level * 2", "Tank_Level / 2");

            var descriptor = (InstanceDescriptor)new GlobalDataItemTypeConverter().ConvertTo(null, null, designed, typeof(InstanceDescriptor));
            var built = (GlobalDataItem)descriptor.Invoke();

            Assert.Equal(("Tank_Level", BEDATATYPE.DT_REAL4, (short)2, 1.5, 0.25, (short)3, true), (built.Name, built.DataType, built.Size, built.Offset, built.Gain, built.IndexRegisterNumber, built.LogToAuditTrail));
            Assert.Equal((AccessRights.Read, "Slow", true, true, BEDATATYPE.DT_REAL8, "Level in the tank", (short)4), (built.AccessRight, built.PollGroupName, built.AlwaysActive, built.NonVolatile, built.GlobalDataType, built.Description, built.ArraySize));
            Assert.Equal(("Tank_Level * 2", "Tank_Level / 2"), (built.ReadExpression, built.WriteExpression));
        }
    }
}
