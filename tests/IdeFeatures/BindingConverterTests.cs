using System.Collections;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The designer rebuilds a binding from the property values of its property grid through the
    /// binding converter.
    /// </summary>
    public sealed class BindingConverterTests
    {
        private sealed class Source
        {
            public string Name { get; set; } = "Motor";
        }

        [Fact]
        public void BindingRebuiltFromPropertyValuesKeepsPropertyMemberAndFormat()
        {
            var source = new Source();
            var values = new Hashtable
            {
                { "PropertyName", "Text" },
                { "DataSource", source },
                { "BindingMember", "Name" },
                { "FormattingEnabled", true },
                { "DataSourceUpdateMode", DataSourceUpdateMode.Never },
                { "Converter", string.Empty },
                { "FormatString", "N2" },
            };

            var binding = (DynamicBinding)new BindingConverter().CreateInstance(null, values);

            Assert.Equal("Text", binding.PropertyName);
            Assert.Same(source, binding.DataSource);
            Assert.Equal("Name", binding.BindingMemberInfo.BindingField);
            Assert.Equal(DataSourceUpdateMode.Never, binding.DataSourceUpdateMode);
            Assert.Equal("N2", binding.FormatString);
        }
    }
}
