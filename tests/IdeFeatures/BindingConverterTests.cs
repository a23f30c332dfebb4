using System.Collections;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The designer rebuilds a binding from the property values of its property grid through the
    /// binding converter: with no converter the binding is made from its first three values and the
    /// others are converted to their property's type and set on it.
    /// </summary>
    public sealed class BindingConverterTests
    {
        [Fact]
        public void BindingRebuiltFromPropertyValuesTakesTheOtherValuesConvertedToTheirTypes()
        {
            var values = new Hashtable
            {
                { "PropertyName", "Text" },
                { "DataSource", new[] { "Motor" } },
                { "BindingMember", "Length" },
                { "FormattingEnabled", "True" },
                { "DataSourceUpdateMode", "Never" },
                { "Converter", string.Empty },
            };

            var binding = (DynamicBinding)new BindingConverter().CreateInstance(null, values);

            Assert.True(binding.FormattingEnabled);
            Assert.Equal(DataSourceUpdateMode.Never, binding.DataSourceUpdateMode);
        }

        [Fact]
        public void BindingWithoutAConverterEntryIsRebuiltFromItsFirstThreeValues()
        {
            var values = new Hashtable
            {
                { "PropertyName", "Text" },
                { "DataSource", new[] { "Motor" } },
                { "BindingMember", "Length" },
                { "Converter", null },
            };

            var binding = (DynamicBinding)new BindingConverter().CreateInstance(null, values);

            Assert.Equal("Text", binding.PropertyName);
            Assert.Equal("Length", binding.BindingMemberInfo.BindingMember);
        }
    }
}
