using System;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Xunit;

namespace Tests.Tags
{
    public class VariantValueTests
    {
        [Fact]
        public void NumbersAreEqualWhateverTheirTypeAndQualityCountsOnlyInEqualsWithQuality()
        {
            Assert.True(new VariantValue(0).Equals(0.0));
            Assert.True(new VariantValue((short)5).Equals(new VariantValue(5UL)));
            Assert.True(new VariantValue(true).Equals(1));
            Assert.False(new VariantValue("5").Equals(5));
            Assert.False(new VariantValue(5).Equals(null));
            Assert.Equal(new VariantValue(2.0).GetHashCode(), new VariantValue(2).GetHashCode());

            var bad = new VariantValue(7, DataQuality.Bad);
            Assert.True(bad.Equals(new VariantValue(7)));
            Assert.False(bad.EqualsWithQuality(new VariantValue(7)));
            Assert.True(bad.EqualsWithQuality(new VariantValue(7.0, DataQuality.Bad)));
            Assert.True(new VariantValue(7).EqualsWithQuality(7));
        }

        [Fact]
        public void ConversionsFollowVariantRulesAndGiveZeroForWhatDoesNotConvert()
        {
            var date = new DateTime(2024, 1, 2, 12, 0, 0);
            Assert.Equal(date.ToOADate(), new VariantValue(date).Double);
            Assert.Equal(date, new VariantValue(date.ToOADate()).DateTime);
            Assert.True(new VariantValue(date).Bool);
            Assert.False(new VariantValue(DateTime.FromOADate(0)).Bool);
            Assert.True(new VariantValue("True").Bool);
            Assert.Equal(4, new VariantValue(3.7).Int);
            Assert.Equal(0, new VariantValue("not a number").Int);
            Assert.Equal(0u, new VariantValue(-1).UInt);
            Assert.Equal(1.0, new VariantValue(true).Double);
            Assert.True(new VariantValue((byte)1).IsInteger);
            Assert.False(new VariantValue(1.5f).IsInteger);
            Assert.True(new VariantValue(1.5f).IsNumeric);
            Assert.False(new VariantValue("1").IsNumeric);
        }

        [Fact]
        public void OperatorsPromoteLikeCSharpAndMergeTheWorseQuality()
        {
            VariantValue sum = new VariantValue((short)30000) + new VariantValue((short)30000);
            Assert.Equal(60000, sum.Value);

            var merged = new VariantValue(2, DataQuality.Good) * new VariantValue(3.5, DataQuality.Bad);
            Assert.Equal(7.0, merged.Value);
            Assert.Equal(DataQuality.Bad, merged.Quality);

            Assert.Equal(-5, (-new VariantValue((ushort)5)).Value);
            Assert.Equal("L5", (new VariantValue("L") + 5).Value);
            Assert.True(new VariantValue(1) < new VariantValue(2.5));
            Assert.Throws<DivideByZeroException>(() => new VariantValue(1) / new VariantValue(0));
        }

        [Fact]
        public void TheDataTypesOfTheGeneratedProjectConvertToTheirClrTypes()
        {
            // The controller items are BE_T_UNSIGNEDINT16, the tags (BEDATATYPE)2 and their global type (BEDATATYPE)0.
            Assert.IsType<ushort>(BEDATATYPEConverter.ConvertValueByBEDATATYPE(255, BEDATATYPE.BE_T_UNSIGNEDINT16));
            Assert.IsType<short>(BEDATATYPEConverter.ConvertValueByBEDATATYPE(255, (BEDATATYPE)2));
            Assert.IsType<short>(BEDATATYPEConverter.ConvertValueByBEDATATYPE(255, (BEDATATYPE)0));
            Assert.Equal((ushort)0, BEDATATYPEConverter.ConvertValueByBEDATATYPE(-1, BEDATATYPE.BE_T_UNSIGNEDINT16));
            Assert.Equal(typeof(bool), BEDATATYPEConverter.ConvertFromBEDATATYPE(BEDATATYPE.VT_BOOL));
        }
    }
}
